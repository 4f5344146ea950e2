/*
 * Reports whether an item type is set in both the father and the mother lists: checkEqual scans
 * each list and returns true only when object_type appears in both.
 */
using UnityEngine;
using System.Collections.Generic;

public class itemNumCheck : MonoBehaviour {
	
	public List<ushort> fatherList = new List<ushort>();
	
	public List<ushort> motherList = new List<ushort>();
	
	// Use this for initialization
	void Start () {
	
	}
	
	public void addSetNum()
	{
	}
	
	public bool checkEqual(ushort object_type)
	{
		bool father = false;
		bool mother = false;
		//同じものをセットしているかどうか
		foreach(ushort id in fatherList)
		{
			if(id == object_type)
			{
				father = true;
			}
		}
		
		foreach(ushort id in motherList)
		{
			if(id == object_type)
			{
				// A mother match counts only after a father match, so a type found in motherList
				// alone returns false.
				if(father)
				{
					mother = true;
				}
			}
		}
		
		
		
		return mother;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
