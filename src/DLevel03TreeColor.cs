using UnityEngine;

public class DLevel03TreeColor : MonoBehaviour {
	public Color Dlv3TreeColor;

	private Color _oldColor;

	// Use this for initialization
	void Start () {
		// Caches the color so the global shader color is set only when it changes.
		_oldColor = Dlv3TreeColor;
		Shader.SetGlobalColor("_Lv3TreeColor", _oldColor);
	}
	
	// Update is called once per frame
	void Update () {
		if (_oldColor != Dlv3TreeColor)
		{
			_oldColor = Dlv3TreeColor;
			Shader.SetGlobalColor("_Lv3TreeColor", _oldColor);
		}
	}
}
