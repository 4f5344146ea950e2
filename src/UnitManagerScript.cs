/*
 * An empty component with no start-up or per-frame behaviour.
 */
using UnityEngine;

/*
 * ユニット
 */
public class UnitManagerScript : MonoBehaviour {
	void Start () {
	}
	void Update () {
	}
}
