using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh copy of the example's scene, one frame in; the engine stand-in is
/// global state, so nothing runs in parallel.
/// </summary>
public abstract class SceneTest
{
    protected Scene scene;

    protected SceneTest()
    {
        PlayerPrefs.DeleteAll();
        Restart();
    }

    protected void Restart()
    {
        Host.Reset();
        UnityEngine.Random.InitState(1);
        scene = Scene.Load();
        Host.Frame();
    }

    protected static float Property(Material material, string name)
    {
        return material.GetFloat(Shader.PropertyToID(name));
    }
}
