/*
 * Model viewer in which touch drags rotate the attached camera, and W, A, S and D move it along
 * its own axes. OnGUI draws seven selector rows for the cap and the body and sleeve colours and
 * patterns. Any change writes that value into the matching field of jockeyTextureChange_ and calls
 * callStart again. Start calls callStart once so the initial state is applied.
 */
using UnityEngine;

/// <summary>
/// モデル確認用
/// </summary>
public class modelTest : MonoBehaviour {
	private Camera camera_;
	private CustomInput input_;
	private Quaternion rotation_;
	private Quaternion initRotation_;

	public JockeyTextureChange2 jockeyTextureChange_;

	private const int Margin = 20;
	private const int WidgetWidth = 50;
	private const int LabelWidth = 100;
	private const int WidgetHeight = 20;

	/// <summary>
	/// Inclusive upper bounds for the selectors; stepping past one end wraps to the other.
	/// </summary>
	private const int MaxCapIndex = 7;
	private const int MaxBodyColor = 31;
	private const int MaxBodyPattern = 63;
	private const int MaxSleeveColor = 31;
	private const int MaxSleevePattern = 63;

	/// <summary>
	/// Degrees of rotation per unit of touch delta, and distance moved per frame for each key held.
	/// </summary>
	private static readonly float RotationRatio = 4f;
	private static readonly float MoveRatio = 2f;

	private int capIndex_;
	private int bodyColorIndexA_;
	private int bodyColorIndexB_;
	private int bodyPattern_;
	private int sleeveColorA_;
	private int sleeveColorB_;
	private int sleevePattern_;

	void Start () {
		camera_ = GetComponent<Camera>();
		rotation_ = Quaternion.identity;
		initRotation_ = camera_.transform.localRotation;
		input_ = new CustomInput();
		jockeyTextureChange_.callStart();
	}

	void Update () {
		input_.update();
		// The vertical drag turns the camera about its right axis and the horizontal drag turns it
		// about its up axis, with the sign flipped; each rotation is premultiplied onto the local
		// rotation. For example, a delta of (2, 1) is scaled to (8, 4), giving 4 degrees about
		// right and -8 about up.
		if (input_.getTouchPhase(0) == TouchPhase.Moved) {
			Vector2 delta = input_.getDeltaPosition(0);
			delta *= RotationRatio;
			Quaternion rot = Quaternion.AngleAxis(delta.y, camera_.transform.right.normalized);
			camera_.transform.localRotation = rot * camera_.transform.localRotation;
			rot = Quaternion.AngleAxis(-delta.x, camera_.transform.up.normalized);
			camera_.transform.localRotation = rot * camera_.transform.localRotation;
		}

		// Movement is a fixed step per frame, not scaled by frame time, so speed follows the frame
		// rate.
		if (Input.GetKey(KeyCode.W)) {
			camera_.transform.localPosition += camera_.transform.forward.normalized * MoveRatio;
		}
		if (Input.GetKey(KeyCode.S)) {
			camera_.transform.localPosition += camera_.transform.forward.normalized * -MoveRatio;
		}
		if (Input.GetKey(KeyCode.A)) {
			camera_.transform.localPosition += camera_.transform.right.normalized * -MoveRatio;
		}
		if (Input.GetKey(KeyCode.D)) {
			camera_.transform.localPosition += camera_.transform.right.normalized * MoveRatio;
		}
	}

	/// <summary>
	/// Sends a value one step past either end to the other end: with bounds 0 and 7, -1 gives 7 and
	/// 8 gives 0. Values further out also land on the opposite bound.
	/// </summary>
	private static int wrap(int v, int minVal, int maxVal) {
		if (v < minVal) {
			return maxVal;
		}
		if (maxVal < v) {
			return minVal;
		}
		return v;
	}

	/// <summary>
	/// 「<」ラベル「>」の一行を表示し、変更があればtrueを返す
	/// </summary>
	private bool selectorRow(int y, string format, ref int value, int maxVal) {
		bool changed = false;
		// With the constants, "<" sits at x 20, the label at x 90 and ">" at x 210.
		int x = Margin;
		if (GUI.Button(new Rect(x, y, WidgetWidth, WidgetHeight), "<")) {
			value = wrap(value - 1, 0, maxVal);
			changed = true;
		}
		x += WidgetWidth + Margin;
		GUI.Label(new Rect(x, y, LabelWidth, WidgetHeight), string.Format(format, value));
		x += LabelWidth + Margin;
		if (GUI.Button(new Rect(x, y, WidgetWidth, WidgetHeight), ">")) {
			value = wrap(value + 1, 0, maxVal);
			changed = true;
		}
		return changed;
	}

	void OnGUI() {
		// Rows start at y 20 and are spaced 40 apart; each change updates one field on the jockey
		// and reapplies it through callStart.
		int y = Margin;

		if (selectorRow(y, "cap: {0}", ref capIndex_, MaxCapIndex)) {
			jockeyTextureChange_.m_capIndex = capIndex_;
			jockeyTextureChange_.callStart();
		}
		y += WidgetHeight + Margin;

		if (selectorRow(y, "body color A: {0}", ref bodyColorIndexA_, MaxBodyColor)) {
			jockeyTextureChange_.m_bodyColorIndexA = bodyColorIndexA_;
			jockeyTextureChange_.callStart();
		}
		y += WidgetHeight + Margin;

		if (selectorRow(y, "body color B: {0}", ref bodyColorIndexB_, MaxBodyColor)) {
			jockeyTextureChange_.m_bodyColorIndexB = bodyColorIndexB_;
			jockeyTextureChange_.callStart();
		}
		y += WidgetHeight + Margin;

		if (selectorRow(y, "body pattern: {0}", ref bodyPattern_, MaxBodyPattern)) {
			jockeyTextureChange_.m_bodyPatternIndex = bodyPattern_;
			jockeyTextureChange_.callStart();
		}
		y += WidgetHeight + Margin;

		if (selectorRow(y, "sleeve color A: {0}", ref sleeveColorA_, MaxSleeveColor)) {
			jockeyTextureChange_.m_sleeveColorIndexA = sleeveColorA_;
			jockeyTextureChange_.callStart();
		}
		y += WidgetHeight + Margin;

		if (selectorRow(y, "sleeve color B: {0}", ref sleeveColorB_, MaxSleeveColor)) {
			jockeyTextureChange_.m_sleeveColorIndexB = sleeveColorB_;
			jockeyTextureChange_.callStart();
		}
		y += WidgetHeight + Margin;

		if (selectorRow(y, "sleeve pattern: {0}", ref sleevePattern_, MaxSleevePattern)) {
			jockeyTextureChange_.m_sleevePatternIndex = sleevePattern_;
			jockeyTextureChange_.callStart();
		}
	}
}
