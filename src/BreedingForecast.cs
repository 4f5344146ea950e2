/*
 * Shows the predicted breeding odds as three split percentage pairs with matching progress bars:
 * sex, trans and special fur. set with two parents counts how many have a special fur colour and
 * then shows the defaults. set with selected items takes item-based chances from BreedingParam
 * instead. Both paths end in the private set, which adds a fur bonus from the parents and hands
 * each value to a PercentText that counts its text toward the new number frame by frame in Update.
 */
using UnityEngine;

using DOCM = DOCMParam;

public class BreedingForecast : MonoBehaviour {

	/// <summary>
	/// Keeps a left and right text pair that sums to 100, and animates the right value from its
	/// last shown value to the target over about 30 updates.
	/// </summary>
	class PercentText {

		public const float DefaultTime = 30.0f;
		public const float InvAnimTime = 1.0f / 30.0f;

		private SpriteText left_;
		private SpriteText right_;
		
		private int prevValue_;
		private int value_;
		private float fvalue_;
		private float unit_;

		public PercentText( SpriteText left, SpriteText right ) {
			left_ = left;
			right_ = right;

			value_ = 0;
			fvalue_ = 0.0f;
			prevValue_ = 0;
			unit_ = 0.0f;
			updateProgress();
		}

		public int Value {
			set {
				value_ = Mathf.Clamp( value, 0, 100 );
				fvalue_ = prevValue_;
				// The per-frame step covers the whole gap in 30 updates; for example, going from
				// 20 to 50 moves 1 per frame.
				unit_ = InvAnimTime * (value_ - prevValue_);
			}
			get { return value_; }
		}

		public void set( int value ) {
			value_ = Mathf.Clamp( value, 0, 100 );
			prevValue_ = value;
			fvalue_ = value_;
			unit_ = 0.0f;
			updateProgress();
		}

		public void update() {
			if ( prevValue_ != value_ ) {
				fvalue_ += unit_;
				if ( unit_ > 0.0f ) {
					// Clamping toward the target keeps the last step from overshooting it.
					prevValue_ = Mathf.Clamp( (int)fvalue_, 0, value_ );
				} else if ( unit_ < 0.0f ) {
					prevValue_ = Mathf.Clamp( (int)fvalue_, value_, 100 );
				}
				updateProgress();
			}
		}

		private void updateProgress() {
			left_.Text = string.Format( "{0}%", 100 - prevValue_ );
			right_.Text = string.Format( "{0}%", prevValue_ );
		}
	}

	public SpriteText title_;
	public SpriteText labelMaleS_;
	public SpriteText labelFemaleS_;
	public SpriteText labelFather_;
	public SpriteText labelMother_;
	public SpriteText labelSpecial_;
	public SpriteText labelNormal_;
	public SpriteText labelSex_;
	public SpriteText labelTrans_;
	public SpriteText labelFur_;

	public SpriteText percentSexF_;
	public SpriteText percentSexM_;
	public SpriteText percentTransF_;
	public SpriteText percentTransM_;
	public SpriteText percentFurS_;
	public SpriteText percentFurN_;
	
	public BreedingProgressBar progressSex_;
	public BreedingProgressBar progressTrans_;
	public BreedingProgressBar progressFur_;

	private BreedingParam breedingParam_;
	
	private const int DefaultValue = 50;

	private PercentText[] percentTexts_;

	private int parentSpecialCount_;

	void Awake() {
		breedingParam_ = new BreedingParam();

		percentTexts_ = new PercentText[3];
		percentTexts_[0] = new PercentText( percentSexF_, percentSexM_ );
		percentTexts_[1] = new PercentText( percentTransM_, percentTransF_ );
		percentTexts_[2] = new PercentText( percentFurN_, percentFurS_ );
	}
	
	void Update() {
		foreach ( PercentText pt in percentTexts_ ) {
			pt.update();
		}
	}

	public void set( _NetTask.HorseData sir, _NetTask.HorseData dam ) {
		parentSpecialCount_ = 0;
		if ( DOCMStringUtil.isFurColorSpecial( (DOCM.FURCOLOR_TYPE)sir.mFurColor ) ) {
			parentSpecialCount_++;
		}
		if ( DOCMStringUtil.isFurColorSpecial(  (DOCM.FURCOLOR_TYPE)dam.mFurColor ) ) {
			parentSpecialCount_++;	
		}

		set( DefaultValue, DefaultValue, 0 );
	}

	public void set( _NetTask.OBJECT_TYPE[] items, int numSelected ) {

		if ( items != null ) {
			BreedingParam.BreedingChance bc = breedingParam_.GetBreedingItemChance( items, numSelected );
			int sex = bc.maleChance;
			int trans = bc.sireTypeChance;;
			int fur = bc.spFurChance;

			set( sex, trans, fur );

		} else {
			set( DefaultValue, DefaultValue, 0 );
		}
	}

	private void set( int perSex, int perTrans, int perFur ) {
		// The fur floor is 5 when neither parent has special fur, otherwise 15 per such parent.
		// For example, one special parent with an item chance of 20 gives clamp(35, 15, 100) = 35.
		int parent = parentSpecialCount_ <= 0 ? 5 : parentSpecialCount_ * 15;
		perFur = Mathf.Clamp( perFur + parent, parent, 100 );

		percentTexts_[0].Value = perSex;
		percentTexts_[1].Value = perTrans;
		percentTexts_[2].Value = perFur;

		// The bars take a fraction from 0 to 1, so each percentage is scaled by one hundredth.
		const float inv = 0.01f;
		progressSex_.Value = inv * perSex;
		progressTrans_.Value = inv * perTrans;
		progressFur_.Value = inv * perFur;
	}
}
