// Job 2 (home and AR scan): the AR session stand-in's plane reaches the game's own anchor manager.
using System.IO;
using UnityEngine;
using Xunit;

public class DeviceTests : World
{
    [Fact]
    public void SessionPlaneBecomesTheGamesPlaneObject()
    {
        Engine.Build(() => new GameObject("ArInstance").AddComponent<ArInstance>());
        Frames(4);

        Assert.True(MiniAncor.Instance.FindAnchor());
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "config.txt")));
        GameObject plane = ArInstanceFirstPlane();
        Assert.Equal(new Vector3(0f, -1.5f, 0f), plane.transform.position);
        Assert.NotNull(plane.GetComponent<DontDestroyOnLoad>());
    }

    static GameObject ArInstanceFirstPlane()
    {
        System.Collections.Generic.List<GameObject> planes;
        ArInstance.Inst.GetPlanePrefabList(out planes);
        Assert.Single(planes);
        return planes[0];
    }
}
