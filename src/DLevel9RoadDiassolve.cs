/*
 * Every frame, copies this object's position, its negated right axis and five inspector values
 * into the road's dissolve material, so the dissolve follows the transform as it moves or rotates.
 */
using UnityEngine;

public class DLevel9RoadDiassolve : MonoBehaviour {

	public float DissolveThreshold;
	public float ViewDistance;
	public float FadeInDist;
	public float OffsetScaler;
	public float RimWidth;
	public MeshRenderer DissolveMr;

	private Material DissolveMat;

	// Use this for initialization
	void Start () {
		// Reading .material gives this renderer its own material instance, so the values below
		// affect only this road.
		DissolveMat = DissolveMr.material;
	}

	void Update () {
		// Updates are skipped when no material was obtained in Start.
		if (DissolveMat == null) {
			return;
		}
		DissolveMat.SetVector("_RoadDissolveVec", -transform.right.normalized);
		DissolveMat.SetVector("_RoadAnchorPos", transform.position);
		DissolveMat.SetFloat("_RoadDissolveThreshold", DissolveThreshold);
		DissolveMat.SetFloat("_RoadViewDistance", ViewDistance);
		DissolveMat.SetFloat("_RoadFadeInDistance", FadeInDist);
		DissolveMat.SetFloat("_RoadOffsetScaler", OffsetScaler);
		DissolveMat.SetFloat("_RoadRimWidth", RimWidth);
	}
}
