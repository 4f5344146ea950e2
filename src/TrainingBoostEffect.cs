/*
 * Spawns a pool of star sprites around a movable point and keeps respawning them. setNum fixes the
 * pool size and the spawn interval, Start builds that many stars as children from starPrefab_, and
 * Update releases one new star per interval while recycling every released star at the current
 * position_ once its life runs out. stop destroys every star sprite and zeroes the counters so
 * later Updates do nothing.
 */
using UnityEngine;

public class TrainingBoostEffect : MonoBehaviour
{
	public const int MaxNum = 30;

	public GameObject spritePrefab_;
	public GameObject starPrefab_;

	public Vector3 position_;
	
	private int num_;

	private float count_;
	private float birthTime_;

	private Star[] star_;

	private int current_;

	/// <summary>
	/// Each star owns one sprite: reset places and shows it, and update animates it, then hides it
	/// and returns true when its random lifetime expires so the owner can reset it.
	/// </summary>
	private class Star
	{
		private enum State
		{
			Delay = 0,
			Update,
		}

		private const float MaxRadius = 2f;
		private const float MinLifeTime = 0.8f;
		private const float MaxLifeTime = 1.2f;
		private const float MinScale = 1.1f;
		private const float MaxScale = 1.9f;

		private const float MinYSpeed = -0.2f;
		private const float MaxYSpeed = 0.8f;
		private const float MinYVelocity = 0.01f;
		private const float MaxYVelocity = 0.05f;


		private float count_;
		private float invTime_;

		private float yspeed_;
		private float yvelocity_;

		private GameObject sprite_;

		private Vector3 position_;
		private Vector3 scale_;
		private Vector3 maxScale_;
		private Quaternion rotation_;
		private Quaternion rotation2_;

		public void set(GameObject sprite)
		{
			sprite_ = sprite;
			sprite_.SetActive(false);
		}

		public void reset(Vector3 position)
		{
			// The offset lies in the xy plane within radius 2 of the given position, because z is
			// zeroed before the position is added.
			position_ = UnityEngine.Random.insideUnitSphere * 2f;
			position_.z = 0f;
			count_ = UnityEngine.Random.Range(MinLifeTime, MaxLifeTime);
			invTime_ = 1f / count_;
			position_ += position;
			sprite_.transform.localPosition = position_;
			float scale = UnityEngine.Random.Range(MinScale, MaxScale);
			maxScale_ = new Vector3(scale, scale, 1f);
			scale_ = Vector3.zero;
			sprite_.transform.localScale = scale_;

			yspeed_ = UnityEngine.Random.Range(MinYSpeed, MaxYSpeed);
			yvelocity_ = UnityEngine.Random.Range(MinYVelocity, MaxYVelocity);

			sprite_.transform.localRotation = Quaternion.identity;
			rotation_ = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(1f, 5f));

			sprite_.SetActive(true);
		}

		public bool update()
		{
			count_ -= Time.deltaTime;
			if (count_ < 0f)
			{
				sprite_.SetActive(false);
				return true;
			}

			// Speed and acceleration are added once per frame, not scaled by deltaTime, so the
			// rise depends on frame rate.
			position_.y += yspeed_;
			yspeed_ += yvelocity_;

			sprite_.transform.localPosition = position_;
			// Scale grows from zero at birth to maxScale_ at death, and the cosine factor, which
			// ranges from 0.4 to 1.2, makes it pulse.
			scale_ = maxScale_ * (1f - (count_ * invTime_));
			scale_ *= (Mathf.Cos(count_ * 6.7f * Mathf.PI) + 2f) * 0.4f;
			sprite_.transform.localScale = scale_;
			sprite_.transform.localRotation *= rotation_;

			return false;
		}

		public bool active()
		{
			return sprite_.activeSelf;
		}

		public void destroy()
		{
			Object.Destroy(sprite_);
		}
	}

	void Awake()
	{
		position_ = Vector3.zero;
	
		num_ = 0;
		current_ = 0;
		birthTime_ = 0f;
		count_ = 0f;
	}

	// Use this for initialization
	void Start()
	{
		// num_ must be set through setNum before Start runs, since Awake clears it to zero.
		star_ = new Star[num_];

		for (int i = 0; i < num_; i++)
		{
			GameObject sprite = create();
			star_[i] = new Star();
			star_[i].set(sprite);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if (current_ < num_)
		{
			count_ += Time.deltaTime;
			// count_ starts equal to birthTime_, so the first star appears on the first frame.
			if (count_ >= birthTime_)
			{
				count_ = 0f;
				star_[current_].reset(position_);
				++current_;
			}
		}

		for (int i = 0; i < current_; i++)
		{
			if (star_[i].update() == true)
			{
				star_[i].reset(position_);
			}
		}
	}

	public void stop()
	{
		foreach (Star star in star_)
		{
			star.destroy();
		}
		star_ = null;

		current_ = 0;
		num_ = 0;
	}

	public void setNum(int num)
	{
		num_ = num;
		// Spreads the births over two seconds; with 10 stars, one appears every 0.2 s.
		birthTime_ = (num_ > 0) ? 2f / num_ : 0f;
		count_ = birthTime_;
	}

	GameObject create()
	{
		GameObject star = Instantiate(starPrefab_) as GameObject;
		star.transform.parent = transform;
		return star;
	}
}
