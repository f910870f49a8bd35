using UnityEngine;

public class DLevel05ColorChange : MonoBehaviour {
	public float ColorChangeVal;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		SetColorChangeVal(ColorChangeVal);
	}

	private void SetColorChangeVal(float val)
	{
		// The value is clamped to the range -2 to 2 before it reaches the shader.
		float tVal = Mathf.Clamp(val, -2, 2);
		Shader.SetGlobalFloat("_ColorChangeValue", tVal);
	}
}
