// Home and AR scan: the AR session stand-in's plane reaches the game's own anchor manager;
// the scene's singletons (the AR camera, the anchor, sign-in's LoginManager) are their scene
// objects even when read before their Awake, as another object's Awake may read them.
using System.IO;
using UnityEngine;
using Xunit;

public class DeviceTests : World
{
    [Fact]
    public void SessionPlaneBecomesTheGamesPlaneObject()
    {
        Engine.Build(() =>
        {
            new GameObject("ArInstance").AddComponent<ArInstance>();
            MiniAncor anchor = new GameObject("MiniAncor").AddComponent<MiniAncor>();
            GameObject camera = new GameObject("Main Camera");
            camera.AddComponent<Camera>();
            CameraController controller = camera.AddComponent<CameraController>();
            LoginManager login = new GameObject("LoginManager").AddComponent<LoginManager>();
            login.BgMask = login.gameObject.AddComponent<UnityEngine.UI.Image>();
            Assert.Same(anchor, MiniAncor.Instance);
            Assert.Same(controller, CameraController.Instance);
            Assert.Same(login, LoginManager.Instance);
        });
        Frames(4);
        Assert.NotNull(GameObject.Find("LoginManager"));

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
