/*
 * Writes lists of lines to text files (randamGartavik hands it the drawn winners of a lottery).
 * textOutputList writes one line per entry to <name>.txt in the persistent data folder and
 * replaces a file of that name.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class FileOutput
{
	public void textOutputList(List<string> lines, string name)
	{
		string path = Path.Combine(Application.persistentDataPath, name + ".txt");
		File.WriteAllLines(path, lines);
		Debug.Log("FileOutput: " + path);
	}
}
