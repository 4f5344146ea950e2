/*
 * Contracts for EZ GUI sprites: aggregators that gather source textures and frames into a packed
 * material, and animatables linked in a list and stepped by elapsed time. Meshes hold a sprite's
 * vertices, UVs and colours and can be hidden. Packables expose their animation states, anchor and
 * colour.
 */
using UnityEngine;

public interface ISpriteAggregator {
	void Aggregate(PathFromGUIDDelegate guid2Path, LoadAssetDelegate load, GUIDFromPathDelegate path2Guid);
	Texture2D[] SourceTextures { get; }
	CSpriteFrame[] SpriteFrames { get; }
	/// <summary>
	/// Returns the packed material and reports any problem through errString.
	/// </summary>
	Material GetPackedMaterial(out string errString);
	CSpriteFrame DefaultFrame { get; }
	void SetUVs(Rect uvs);
	GameObject gameObject { get; }
	bool DoNotTrimImages { get; }
}

public interface ISpriteAnimatable {
	/// <summary>
	/// Takes the elapsed time and returns a flag from each step.
	/// </summary>
	bool StepAnim(float time);
	ISpriteAnimatable prev { get; set; }
	ISpriteAnimatable next { get; set; }
}

public interface ISpriteMesh {
	SpriteRoot sprite { get; set; }
	Texture texture { get; }
	Material material { get; }
	Vector3[] vertices { get; }
	Vector2[] uvs { get; }
	Vector2[] uvs2 { get; }
	bool UseUV2 { get; set; }
	void Init();
	void UpdateVerts();
	void UpdateUVs();
	void UpdateColors(Color color);
	void Hide(bool tf);
	bool IsHidden();
}

public interface ISpritePackable {
	GameObject gameObject { get; }
	TextureAnim[] States { get; set; }
	SpriteRoot.ANCHOR_METHOD Anchor { get; }
	Color Color { get; set; }
	bool SupportsArbitraryAnimations { get; }
}
