/*
 * Darkens or brightens the map by recoloring each renderer's first material. The targets are the
 * "ground" child of this object's first child, its children tagged MapUnitForest, and
 * MapUnitForest-tagged objects under MapManagerScript's root. Dark uses 0.27 grey for the ground
 * and Gray for forests. Bright uses 0.94 grey and white.
 */
using UnityEngine;

// プレイヤーが出現するエリアへアタッチする
public class TraGroundManager : MonoBehaviour {
	private const string MapUnitForestTag = "MapUnitForest";
	public static readonly Color Gray = new Color(0.3f, 0.3f, 0.3f, 1.0f);

    // 暗くする
    public void Dark()
	{
		// Expects the first child to hold a "ground" child with a Renderer, along with the forest
		// tiles.
		Transform rootTransform = this.transform.GetChild(0);
		if (null != rootTransform)
		{
			// GroundTexture
			Transform groundTransform = rootTransform.FindChild("ground");
			Renderer renderer = groundTransform.gameObject.GetComponent<Renderer>();
			// Renderer.materials gives this renderer its own material copies, so only this object
			// is recolored.
			renderer.materials[0].color = new Color(0.27f, 0.27f, 0.27f, 1.0f);
			
			for (int index = 0; index < rootTransform.childCount; index++)
			{
				Transform child = rootTransform.GetChild(index) as Transform;
				if (child.tag == MapUnitForestTag)
				{
					renderer = child.GetComponent<Renderer>();
					renderer.materials[0].color = Gray;
				}
			}
		}

		// Forest tiles under the map manager's root live outside this hierarchy, so they are
		// recolored separately.
		int childCount = MapManagerScript.getRootChildCount();
		for (int index = 0; index < childCount; index++)
		{
			Transform child = MapManagerScript.getRootChild(index);
			if (child.tag == MapUnitForestTag)
			{
				Renderer renderer = child.GetComponent<Renderer>();
				renderer.materials[0].color = Gray;
			}
		}
    }


    // 明るくする
    public void Bright()
	{
		Transform rootTransform = this.transform.GetChild(0);
		if (null != rootTransform)
		{
			// GroundTexture
			Transform groundTransform = rootTransform.FindChild("ground");
			Renderer renderer = groundTransform.gameObject.GetComponent<Renderer>();
			// Mirrors Dark with the bright values, and forests go back to white.
			renderer.materials[0].color = new Color(0.94f, 0.94f, 0.94f, 1.0f);
			
			for (int index = 0; index < rootTransform.childCount; index++)
			{
				Transform child = rootTransform.GetChild(index) as Transform;
				if (child.tag == MapUnitForestTag)
				{
					renderer = child.GetComponent<Renderer>();
					renderer.materials[0].color = Color.white;
				}
			}
		}

		int childCount = MapManagerScript.getRootChildCount();
		for (int index = 0; index < childCount; index++)
		{
			Transform child = MapManagerScript.getRootChild(index);
			if (child.tag == MapUnitForestTag)
			{
				Renderer renderer = child.GetComponent<Renderer>();
				renderer.materials[0].color = Color.white;
			}
		}
    }
}
