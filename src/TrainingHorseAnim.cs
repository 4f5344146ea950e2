/*
 * Plays a looping frame animation by stepping the UIStateToggleBtn on this object through states 0
 * to 25 at 45 states per second.
 */
using UnityEngine;

public class TrainingHorseAnim : MonoBehaviour {

		private const int	AnimNum = 26;
		public	UIStateToggleBtn	icon_;
		private	int				animIndex_;
		private	float			animTime_;

		// Use this for initialization
		void Start () {
				icon_		=	gameObject.GetComponent<UIStateToggleBtn>();
				animIndex_	=	0;
				animTime_	=	0.0f;
		}

		// Update is called once per frame
		void Update () {
				// At 60 fps this adds 0.75 per frame, so one 26-state loop takes about 0.58 s.
				animTime_	+=	45.0f * Time.deltaTime;
				animIndex_	=	(int)animTime_;
				if ( animIndex_ >= AnimNum ) {
						animIndex_	=	0;
						animTime_	=	0.0f;
				}
				icon_.SetState( animIndex_);
		}

		public void setMaterial(Material material) {
				// The current texture is copied over first, so the swapped-in material still shows
				// the same image.
				material.mainTexture	=	gameObject.GetComponent<Renderer>().sharedMaterial.mainTexture;
				gameObject.GetComponent<Renderer>().sharedMaterial	=	material;
		}
}
