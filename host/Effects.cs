// The effect components that need more than a blank object, placed where their code belongs (the
// level is inferred from what it shows where the code names none): the scan planes' prefabs at
// the map, and in the base levels the view-distance dissolve, the clouds of the rain level and the
// rising architecture of the last level. Each hands its values to the renderer stand-in.
using UnityEngine;

public static partial class Scenes
{
    // The scan planes the AR session places under the map: the base one's tiles follow its size,
    // the DLC one scales its fish and paint.
    static void PlanePrefabs(LevelSelectManager map)
    {
        map._planePrefab = Engine.NewPrefab("SaomiaoPlane");
        map._planePrefab.AddComponent<AnchorPlane>();
        map._planePrefab.AddComponent<AdaptiveSaomiao>()._tilingObjs.Add(Add<MeshRenderer>("Tiling", map._planePrefab.transform).gameObject);
        map._dlcPlanePrefab = Engine.NewPrefab("DlcSaomiaoPlane");
        DLCSaomiaoScaler scaler = map._dlcPlanePrefab.AddComponent<DLCSaomiaoScaler>();
        scaler.FishPS = Add<ParticleSystem>("Fish", map._dlcPlanePrefab.transform);
        scaler.PaintGO = Obj("Paint", map._dlcPlanePrefab.transform);
    }

    // Every base level dissolves with the view distance, with its sweep's edge and a dissolving
    // object; level 3 (rain) has its clouds; level 12 raises its architecture by height.
    static void LevelEffects(int level, Transform content)
    {
        GlobalDissolve global = Add<GlobalDissolve>("GlobalDissolve", content);
        global.DissolveEffect = Obj("GlobalDissolve/Edge", content);
        global.ViewDistance = 8f;
        Dissolving("dissolve", content).gameObject.AddComponent<DissolveEffect>();
        if (level == 3)
        {
            CloudController clouds = Add<CloudController>("clouds", content);
            clouds.Cloud = Add<ParticleSystem>("clouds/Cloud", content);
            clouds.Speed = 0.2f;
            clouds.Width = 2f;
        }
        if (level == 12)
        {
            Dissolving("rise/tower", content).gameObject.AddComponent<HeightDissolveEffect>();
            Dissolving("rise/steps/1", content);
            Obj("rise/steps", content).AddComponent<SceneHeightDissolveEffect>();
        }
    }

    // A renderer whose material has the dissolve shader's threshold.
    static MeshRenderer Dissolving(string path, Transform parent)
    {
        MeshRenderer renderer = Add<MeshRenderer>(path, parent);
        renderer.sharedMaterial = new Material(Shader.Find("Custom/Dissolve"));
        renderer.sharedMaterial.SetFloat("_DissolveThreshold", 0f);
        return renderer;
    }
}
