/*
 * Loads a picture from a URL (banners, passport bases) into a sprite: reload starts the download
 * of path_, and when it arrives the texture is set on sprite_. A failed download, or no sprite,
 * leaves things as they were. A new reload drops a download still running.
 */
using System.Collections;
using UnityEngine;

public class WebTexture : MonoBehaviour
{
	public SimpleSprite	sprite_;
	public string		path_;

	public void reload()
	{
		StopAllCoroutines();
		StartCoroutine(load(path_));
	}

	private IEnumerator load(string path)
	{
		WWW www = new WWW(path);
		yield return www;

		if (!string.IsNullOrEmpty(www.error) || null == sprite_) {
			yield break;
		}
		ObjectUtil.setTextureToSprite(sprite_, www.texture);
	}
}
