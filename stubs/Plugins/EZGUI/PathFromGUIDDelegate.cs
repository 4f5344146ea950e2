// Stands in for the EZ GUI plug-in: PathFromGUIDDelegate, the editor's look-up of an asset's path from its GUID.
public delegate string PathFromGUIDDelegate(string guid);
