/*
 * Wires a button press to one draw that fills three prize tiers in order. Each value is redrawn
 * while it already appears in any earlier tier, so every value across the tiers is distinct. The
 * winners are then logged and collected into one list of lines handed to FileOutput, with each
 * tier after its label.
 */
using UnityEngine;

using System.Collections.Generic;

public class randamGartavik : MonoBehaviour {

	/// <summary>
	/// Inclusive lower bound, while max_Num is exclusive because System.Random.Next excludes its
	/// upper argument, so min 1 and max 101 yield 1 to 100.
	/// </summary>
	public int min_Num;

	public int max_Num;

	/// <summary>
	/// Winners per tier; the redraw loops end only if Num_1st+Num_2nd+Num_3rd is at most max_Num -
	/// min_Num.
	/// </summary>
	public int Num_1st;
	public int Num_2nd;
	public int Num_3rd;

	public UIButton button;

	void Start () {
		// Registers the draw as the button's handler; button must be assigned before Start runs.
		button.SetValueChangedDelegate(OnClickCalcNumber);
	}

	private void OnClickCalcNumber(IUIObject obj){
		print("aaa");
		System.Random rand = new System.Random ();
		List<int> nums1 = new List<int> ();
		for (int i = 0; i < Num_1st; i++) {
			// With nothing drawn yet no duplicate is possible, so the first value skips the check.
			if (nums1.Count != 0) {
				int num = rand.Next (min_Num, max_Num);
				while (checknum (nums1, num)) {
					num = rand.Next (min_Num, max_Num);
				}
				nums1.Add (num);
			} else {
				nums1.Add (rand.Next (min_Num, max_Num));
			}
		}
		List<int> nums2 = new List<int> ();
		for (int i = 0; i < Num_2nd; i++) {
			// Second-prize candidates are also checked against first-prize winners, so one value
			// cannot win twice.
			if (nums1.Count + nums2.Count != 0) {
				int num = rand.Next (min_Num, max_Num);
				while (checknum (nums1,nums2,num)) {
					num = rand.Next (min_Num, max_Num);
				}
				nums2.Add (num);
			} else {
				nums2.Add (rand.Next (min_Num, max_Num));
			}
		}
		List<int> nums3 = new List<int> ();
		for (int i = 0; i < Num_3rd; i++) {
			if (nums1.Count + nums2.Count + nums3.Count != 0) {
				int num = rand.Next (min_Num, max_Num);
				while (checknum (nums1,nums2,nums3,num)) {
					num = rand.Next (min_Num, max_Num);
				}
				nums3.Add (num);
			} else {
				nums3.Add (rand.Next (min_Num, max_Num));
			}
		}
		List<string> output = new List<string> ();
		output.Add ("1st:");
		for (int i = 0; i < nums1.Count; i++) {
			print ("1st:"+nums1 [i]);
			output.Add (nums1 [i].ToString ());
		}
		output.Add ("2nd:");
		for (int i = 0; i < nums2.Count; i++) {
			print ("2nd:"+nums2 [i]);
			output.Add (nums2 [i].ToString ());
		}
		output.Add ("3rd:");
		for (int i = 0; i < nums3.Count; i++) {
			print ("3rd:"+nums3 [i]);
			output.Add (nums3 [i].ToString ());
		}

		FileOutput file = new FileOutput ();
		file.textOutputList (output, "lottery");
	}

	/// <summary>
	/// Scans every element without stopping early and reports whether number occurred.
	/// </summary>
	private bool checknum(List<int> list,int number){
		bool result = false;
			foreach (int i in list) {
				if (number == i) {
					result = true;
				}
			}
		return result;
	}

	private bool checknum(List<int> list1,List<int> list2,int number){
		bool result = false;
		foreach (int i in list1) {
			if (number == i) {
				result = true;
			}
		}
		foreach (int j in list2) {
			if (number == j) {
				result = true;
			}
		}
		return result;
	}

	private bool checknum(List<int> list1,List<int> list2,List<int> list3,int number){
		bool result = false;
		foreach (int i in list1) {
			if (number == i) {
				result = true;
			}
		}
		foreach (int j in list2) {
			if (number == j) {
				result = true;
			}
		}
		foreach (int k in list3) {
			if (number == k) {
				result = true;
			}
		}
		return result;
	}


	void Update () {
		
	}
}
