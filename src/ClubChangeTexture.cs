/*
 * Loads course textures by a path built from a course index and applies them to the first material
 * of this object's renderer: Load sets one image, and LoadEx sets a color map and an alpha map.
 */
using System.Text;
using UnityEngine;
using DG.Tweening;

public class ClubChangeTexture : MonoBehaviour
{
	public uint courseIndex_ = 5;
	
	void Start()
	{
	}
	
	public void Load(uint index)
	{
		courseIndex_ = index;

		StringBuilder builder = GameStatic.TempStrBuilder;
		// The shared builder is cleared first, so index 5 gives RaceCourseImages/5.
		builder.Length = 0;
		builder.AppendFormat("RaceCourseImages/{0}", courseIndex_);
		Texture2D tex = AssetBundleManager.ResourcesLoad(builder.ToString()) as Texture2D;
		if (tex != null) {
			GetComponent<Renderer>().materials[0].mainTexture = tex;
		}
	}
	
	public void LoadEx(uint index, uint trackID)
	{
		courseIndex_ = index;
		string suffix = string.Empty;
		if (trackID == 194)
		{
			suffix = "a"; //支笏湖１Ａ
		}

		StringBuilder builder = GameStatic.TempStrBuilder;
		builder.Length = 0;
		// With index 5 and track 194, this gives RaceCourseMaps/5a_color.
		builder.AppendFormat("RaceCourseMaps/{0}{1}_color", courseIndex_, suffix);
		Texture2D tex = AssetBundleManager.ResourcesLoad(builder.ToString()) as Texture2D;
		builder.Length = 0;
		builder.AppendFormat("RaceCourseMaps/{0}{1}_alpha", courseIndex_, suffix);
		Texture2D tex2 = AssetBundleManager.ResourcesLoad(builder.ToString()) as Texture2D;
		
		// Both textures must load, otherwise the material is left unchanged.
		if (tex != null && tex2 != null) {
			GetComponent<Renderer>().materials[0].mainTexture = tex;
			GetComponent<Renderer>().materials[0].SetTexture("_A", tex2);
		}
	}

	void Update ()
	{
	}
}
