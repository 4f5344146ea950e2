// Stands in for the Unity engine: UnityEngine.UI.Text, a UI text: its string kept.
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		public string text;
	}
}
