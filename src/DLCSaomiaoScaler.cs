/*
 * Drives a fish particle system and a paint object from this object's own local scale each frame.
 * Start caches the particle modules and the shape box size once. Update then rewrites the box
 * width, emission rate, lifetime and animation cycle count from the absolute x and z scale.
 */
using UnityEngine;

public class DLCSaomiaoScaler : MonoBehaviour
{
	public ParticleSystem FishPS;
	public GameObject PaintGO;

	public float DefaultFishBoxWidth = 0.82f;
	public float DefaultFishEmissionRate = 2f;
	public float DefaultFishLifeTime = 5f;
	public float DefaultFishCycle = 3f;

	private ParticleSystem.MainModule _fishMainModule;
	private ParticleSystem.ShapeModule _fishShapeModule;
	private ParticleSystem.EmissionModule _fishEmissionModule;
	private ParticleSystem.TextureSheetAnimationModule _fishTexSheetModule;
	private Vector3 _fishShapBoxSize;

	// Use this for initialization
	void Start ()
	{
		_fishMainModule = FishPS.main;
		_fishShapeModule = FishPS.shape;
		_fishTexSheetModule = FishPS.textureSheetAnimation;

		// A copy of the shape scale; only its x is rewritten later, so y and z keep the values
		// read at Start.
		_fishShapBoxSize = _fishShapeModule.scale;
		_fishEmissionModule = FishPS.emission;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// 材质粒子大小以最小轴为准 且 为了保证美观 保证位置和y轴不缩小
		float minSize = Mathf.Min(transform.localScale.x, transform.localScale.z);
		PaintGO.transform.localScale = new Vector3(minSize, 1, minSize);

		// 鱼粒子有两个轴向上的变化，compX表示横向宽度变化，comp是深度变化
		// 鱼粒子发射控制范围以x轴向为宽度
		// 鱼粒子密度以x轴向为宽度
		// 鱼粒子生命周期以z轴为纵深
		// 鱼粒子动画周期以z轴为变化幅度

		float compX = Mathf.Abs(transform.localScale.x);
		float comp = Mathf.Abs(transform.localScale.z);
		_fishShapBoxSize.x = DefaultFishBoxWidth*compX;
		_fishShapeModule.scale = _fishShapBoxSize;
		// Emission never drops below half the default: compX 0 gives 2 × 0.5 = 1, and compX 2
		// gives 2 × 1.5 = 3.
		_fishEmissionModule.rateOverTime = DefaultFishEmissionRate*(0.5f*compX + 0.5f);
		_fishMainModule.startLifetime = DefaultFishLifeTime*comp;
		_fishTexSheetModule.cycleCount = Mathf.CeilToInt(DefaultFishCycle*comp);
	}
}
