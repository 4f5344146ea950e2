// Stands in for the EZ GUI plug-in: LoadAssetDelegate, the editor's loader of an asset by path and type.
public delegate UnityEngine.Object LoadAssetDelegate(string path, System.Type type);
