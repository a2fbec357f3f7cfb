// The start's building blocks: objects put together in code with blank placeholder art, as the
// scenes of the game would hold them. No level design: only what the scripts look up.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class SceneKit
{
    /// <summary>The layer of floors and walls; the masks the scripts are given name it.</summary>
    public const int FloorLayer = 8;
    public static LayerMask FloorMask { get { LayerMask m = 1 << FloorLayer; return m; } }

    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static T Add<T>(GameObject go, Action<T> init = null) where T : Component
    {
        T c = go.AddComponent<T>();
        if (init != null) init(c);
        return c;
    }

    /// <summary>A blank placeholder sprite of that size on the object.</summary>
    public static SpriteRenderer Sprite(GameObject go, float width = 1, float height = 1)
    {
        SpriteRenderer r = go.AddComponent<SpriteRenderer>();
        r.sprite = UnityEngine.Sprite.Create(go.name, width, height);
        return r;
    }

    public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = false)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>A blank placeholder sound of that length.</summary>
    public static AudioClip Clip(string name, float length = 0.5f)
    {
        return AudioClip.Create(name, length);
    }

    /// <summary>Takes the object out of the scene: a prefab, copied by Instantiate.</summary>
    public static GameObject Prefab(GameObject go)
    {
        Host.Prefab(go);
        return go;
    }

    /// <summary>A solid block on the floor layer.</summary>
    public static GameObject Solid(string name, float x, float y, float width, float height, Transform parent = null)
    {
        GameObject go = Obj(name, parent, x, y);
        go.layer = FloorLayer;
        Box(go, width, height);
        return go;
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        Text t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent)
    {
        return Obj(name, parent).AddComponent<Image>();
    }

    public static Button Button(string name, Transform parent, UnityAction onClick = null)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }
}
