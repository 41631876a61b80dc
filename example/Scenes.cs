using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's content: registers the scenes that the game loads by name and the prefabs that it
/// loads by path, each built in code as the editor would have wired it. Art is blank placeholders.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene("MainMenu", MenuScene.Build);
        EngineHost.RegisterScene("GameLoader", LevelScene.Build);
        EngineHost.RegisterScene("GameEndless", EndlessScene.Build);
        LevelScene.RegisterPrefabs();
    }

    /// <summary>A plain object, under parent when one is given.</summary>
    public static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent;
        }
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>A UI object (with a RectTransform), under parent when one is given.</summary>
    public static GameObject Ui(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            go.transform.parent = parent;
        }
        return go;
    }

    /// <summary>A UI object with a component of type T.</summary>
    public static T Ui<T>(string name, Transform parent) where T : Component
    {
        return Ui(name, parent).AddComponent<T>();
    }

    /// <summary>A UI page: a CanvasGroup on its own object.</summary>
    public static CanvasGroup Page(string name, Transform parent)
    {
        return Ui<CanvasGroup>(name, parent);
    }

    /// <summary>A UI button whose click the host delivers to the handler's object.</summary>
    public static Image Button(string name, Transform parent)
    {
        return Ui<Image>(name, parent);
    }

    public static AudioSource Sound(string name, Transform parent)
    {
        return Obj(name, parent).AddComponent<AudioSource>();
    }

    /// <summary>An object on a layer with a collider of type T.</summary>
    public static T Solid<T>(string name, Transform parent, int layer, float x = 0f, float y = 0f, float z = 0f) where T : Collider
    {
        GameObject go = Obj(name, parent, x, y, z);
        go.layer = layer;
        go.AddComponent<MeshRenderer>();
        return go.AddComponent<T>();
    }

    /// <summary>A list of points under parent at the given (y, z) pairs.</summary>
    public static Transform[] Points(string name, Transform parent, params float[] yz)
    {
        Transform[] points = new Transform[yz.Length / 2];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = Obj(name + i, parent, 0f, yz[2 * i], yz[2 * i + 1]).transform;
        }
        return points;
    }
}
