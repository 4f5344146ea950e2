/*
 * Fills one recipe row from a MixHorseReceipe. setMixHorse stores the recipe, picks the even or
 * odd material from the parity of mGroup so consecutive groups alternate, and writes the horse,
 * sire and dam names into the labels.
 */
using UnityEngine;

public class MixHorsePrefab : MonoBehaviour {

	public Material evenNumberMat;
	public Material oddNumberMat;
	public Material choiceMat;
	
	public SpriteText horseNameText;
	public SpriteText fatherHorseText;
	public SpriteText motherHorseText;
	
	public _NetTask.MixHorseReceipe horse;
	
	// Use this for initialization
	void Start () {
	
	}
	
	public void setMixHorse(_NetTask.MixHorseReceipe Horse)
	{
		horse = Horse;
		
		// For example, mGroup 4 gets evenNumberMat and mGroup 5 gets oddNumberMat.
		if(horse.mGroup % 2 == 0)
		{
			GetComponent<Renderer>().material = evenNumberMat;
		}else
		{
			GetComponent<Renderer>().material = oddNumberMat;
		}
		horseNameText.text = horse.mOriginalHorse.mName;
		fatherHorseText.text = "父:"+horse.mOriginalHorse.mSireName;
		motherHorseText.text = "母:"+horse.mOriginalHorse.mDamName;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
