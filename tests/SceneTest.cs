using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in holds static state: one test at a time, each on a newly built scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the example's scene, not yet woken, with no saved progress.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        PlayerPrefs.DeleteAll();
        Scene.Build();
    }

    protected static void Start()
    {
        Engine.Wake();
        Engine.Frame();
    }

    /// <summary>Starts the scene unless it runs already, clicks Start and returns the new ball.</summary>
    protected static GameObject StartRun()
    {
        if (Engine.Loading) Start();
        Get<StartBox>("StartBox").StartButton_OnClick();
        Engine.Frame();
        return Obj("Ball(Clone)");
    }

    protected static GameObject Obj(string name)
    {
        return Scene.Find(name);
    }

    protected static T Get<T>(string name)
    {
        return Obj(name).GetComponent<T>();
    }

    protected static T Asset<T>(string name) where T : Object
    {
        return (T)Scene.Assets[name];
    }

    protected static string Text(string name)
    {
        return Get<Text>(name).text;
    }

    protected static int Count(string name)
    {
        return Engine.Objects.Count(go => go.name == name);
    }

    protected static void Key(KeyCode key)
    {
        Input.Press(key);
        Engine.Frame();
        Input.Release(key);
        Engine.Frame();
    }

    /// <summary>An object with that tag and a collider, to touch the scene's objects with.</summary>
    protected static GameObject Tagged(string tag)
    {
        var go = new GameObject(tag) { tag = tag };
        go.AddComponent<BoxCollider2D>();
        return go;
    }
}
