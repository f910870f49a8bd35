/*
 * Every frame, pushes the two inspector thresholds to global shader values, so edits apply live to
 * every material that reads them.
 */
using UnityEngine;

public class Dlevel9LaternDissolve : MonoBehaviour {

	public float LaternThreshold = 0.5f;
	public float LightThreshold = 0.5f;
	void Start () {
		
	}

	void Update () {
		Shader.SetGlobalFloat("_Dlv9LaternDissolveThreshold", LaternThreshold);
		Shader.SetGlobalFloat("_Dlv9LightDissolveThreshold", LightThreshold);
	}
}
