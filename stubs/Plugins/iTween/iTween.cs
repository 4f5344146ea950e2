// Stands in for the iTween animation plug-in: iTween. Each call adds an iTween component to the object,
// which moves its position, scale, rotation or a plain value over "time" seconds of the frame loop after
// "delay", eased by "easetype" (linear, easeInExpo; easeOutExpo when not given), repeating for
// "looptype" loop or pingPong. "onupdate" is sent the value of ValueTo each frame, "oncomplete" is sent at
// the end. A new tween of a kind replaces the one of that kind already on the object.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	string mType;
	Hashtable mArgs;
	float mTime;
	float mDelay;
	float mElapsed;
	string mLoop;
	string mEase;
	bool mLocal;
	bool mStarted;
	Vector3 mFrom;
	Vector3 mTo;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, "move", args);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, "scale", args);
	}

	/// <summary>
	/// Sets the given scale at once and scales back to the scale the object had.
	/// </summary>
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Vector3 original = target.transform.localScale;
		target.transform.localScale = Pick(Lower(args), "scale", original);
		Hashtable back = Lower(args);
		back["x"] = original.x;
		back["y"] = original.y;
		back["z"] = original.z;
		Launch(target, "scale", back);
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, "rotate", args);
	}

	public static void RotateAdd(GameObject target, Hashtable args)
	{
		Launch(target, "rotateadd", args);
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, "value", args);
	}

	/// <summary>
	/// Stops the tweens of that kind (move, scale, rotate, value) on the object.
	/// </summary>
	public static void Stop(GameObject target, string type)
	{
		string kind = type.ToLowerInvariant();
		foreach (iTween t in target.GetComponents<iTween>())
		{
			if (t.mType.StartsWith(kind))
			{
				t.enabled = false;
				Destroy(t);
			}
		}
	}

	static void Launch(GameObject target, string type, Hashtable args)
	{
		string kind = type == "rotateadd" ? "rotate" : type;
		Stop(target, kind);
		iTween t = target.AddComponent<iTween>();
		t.mType = type;
		t.mArgs = Lower(args);
		t.mTime = Number(t.mArgs["time"], 1f);
		t.mDelay = Number(t.mArgs["delay"], 0f);
		t.mLoop = t.mArgs["looptype"] != null ? t.mArgs["looptype"].ToString().ToLowerInvariant() : "none";
		t.mEase = t.mArgs["easetype"] != null ? t.mArgs["easetype"].ToString().ToLowerInvariant() : "easeoutexpo";
		t.mLocal = t.mArgs["islocal"] is bool && (bool)t.mArgs["islocal"];
	}

	static Hashtable Lower(Hashtable args)
	{
		Hashtable table = new Hashtable();
		foreach (DictionaryEntry e in args)
		{
			table[e.Key.ToString().ToLowerInvariant()] = e.Value;
		}
		return table;
	}

	static float Number(object value, float fallback)
	{
		return value != null ? Convert.ToSingle(value) : fallback;
	}

	/// <summary>
	/// The Vector3 under key, else from with x, y and z replaced where given.
	/// </summary>
	static Vector3 Pick(Hashtable args, string key, Vector3 from)
	{
		if (args[key] is Vector3)
		{
			return (Vector3)args[key];
		}
		return new Vector3(Number(args["x"], from.x), Number(args["y"], from.y), Number(args["z"], from.z));
	}

	void Begin()
	{
		Transform t = transform;
		switch (mType)
		{
			case "move":
				mFrom = mLocal ? t.localPosition : t.position;
				mTo = Pick(mArgs, "position", mFrom);
				break;
			case "scale":
				mFrom = t.localScale;
				mTo = Pick(mArgs, "scale", mFrom);
				break;
			case "rotate":
				mFrom = mLocal ? t.localEulerAngles : t.eulerAngles;
				mTo = Pick(mArgs, "rotation", mFrom);
				break;
			case "rotateadd":
				mFrom = mLocal ? t.localEulerAngles : t.eulerAngles;
				mTo = mFrom + Pick(mArgs, "amount", Vector3.zero);
				break;
			case "value":
				mFrom = new Vector3(Number(mArgs["from"], 0f), 0f, 0f);
				mTo = new Vector3(Number(mArgs["to"], 0f), 0f, 0f);
				break;
		}
	}

	void Apply(float e)
	{
		Vector3 v = mFrom + (mTo - mFrom) * e;
		Transform t = transform;
		switch (mType)
		{
			case "move":
				if (mLocal)
				{
					t.localPosition = v;
				}
				else
				{
					t.position = v;
				}
				break;
			case "scale":
				t.localScale = v;
				break;
			case "rotate":
			case "rotateadd":
				if (mLocal)
				{
					t.localEulerAngles = v;
				}
				else
				{
					t.eulerAngles = v;
				}
				break;
			case "value":
				if (mArgs["onupdate"] != null)
				{
					gameObject.SendMessage(mArgs["onupdate"].ToString(), v.x);
				}
				break;
		}
	}

	float Ease(float t)
	{
		switch (mEase)
		{
			case "linear":
				return t;
			case "easeinexpo":
				return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			default:
				return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		}
	}

	void Update()
	{
		mElapsed += Time.deltaTime;
		if (mElapsed < mDelay)
		{
			return;
		}
		if (!mStarted)
		{
			mStarted = true;
			Begin();
		}
		float run = mElapsed - mDelay;
		float p = mTime > 0f ? run / mTime : 1f;
		if (p < 1f)
		{
			Apply(Ease(p));
			return;
		}
		if (mLoop == "loop")
		{
			Apply(Ease(1f));
			mElapsed = mDelay + (mTime > 0f ? run % mTime : 0f);
			return;
		}
		if (mLoop == "pingpong")
		{
			Apply(Ease(1f));
			Vector3 swap = mFrom;
			mFrom = mTo;
			mTo = swap;
			mElapsed = mDelay + (mTime > 0f ? run % mTime : 0f);
			return;
		}
		Apply(Ease(1f));
		enabled = false;
		Destroy(this);
		if (mArgs["oncomplete"] != null)
		{
			gameObject.SendMessage(mArgs["oncomplete"].ToString(), null);
		}
	}
}
