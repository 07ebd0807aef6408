// Small helpers the scene builders use to make GameObjects the way a designer lays them out in
// the editor: named objects under a parent, UI widgets, buttons wired to their handlers, and
// Unity's defaults for serialized fields a designer leaves empty.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class SceneKit
{
    /// <summary>A new GameObject under parent (a root when null); inactive when active is false.</summary>
    public static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        if (!active)
            go.SetActive(false);
        return go;
    }

    /// <summary>A new child object holding a component of type T.</summary>
    public static T Add<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    public static Text NewText(GameObject parent, string name, string text = "", bool active = true)
    {
        Text t = Add<Text>(parent, name, active);
        t.text = text;
        return t;
    }

    public static Image NewImage(GameObject parent, string name, bool active = true)
    {
        Image i = Add<Image>(parent, name, active);
        i.sprite = Sprite(name);
        return i;
    }

    /// <summary>A button (Image + Button), with a child Text "&lt;name&gt;Text" when a label is given.</summary>
    public static Button NewButton(GameObject parent, string name, string label = null, bool active = true)
    {
        GameObject go = Obj(name, parent, active);
        go.AddComponent<Image>().sprite = Sprite(name);
        Button b = go.AddComponent<Button>();
        if (label != null)
            NewText(go, name + "Text", label);
        return b;
    }

    /// <summary>Wires a handler as a designer does in the inspector (a persistent call; Instantiate
    /// points it at the copy). A GameObject target takes its own methods (SetActive).</summary>
    public static Button On(this Button b, UnityEngine.Object target, string method, object argument = null)
    {
        b.onClick.AddPersistentListener(target, method, argument);
        return b;
    }

    /// <summary>A placeholder sprite (nothing is drawn) of the given size.</summary>
    public static Sprite Sprite(string name, int size = 100)
    {
        Texture2D tex = new Texture2D(size, size);
        tex.name = name;
        Sprite s = UnityEngine.Sprite.Create(tex, new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    public static Sprite[] Sprites(string prefix, int count)
    {
        Sprite[] list = new Sprite[count];
        for (int i = 0; i < count; i++)
            list[i] = Sprite(prefix + i);
        return list;
    }

    /// <summary>
    /// What the editor leaves in serialized fields nobody set: "" for strings, empty arrays and
    /// lists, an instance of a [Serializable] plain class; and, for the still-empty public
    /// references (GameObject, Transform, Text, Image, Button... and sprites), a blank placeholder
    /// named after the field, made a child of the component's object. References to the game's
    /// own scripts are not made up: those are wired by hand.
    /// </summary>
    public static T Fill<T>(T c) where T : Component
    {
        for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object) && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                    continue;
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    continue;
                Type ft = f.FieldType;
                object v = f.GetValue(c);
                if (typeof(UnityEngine.Object).IsAssignableFrom(ft))
                {
                    if (f.IsDefined(typeof(HideInInspector), false) || (v as UnityEngine.Object) != null)
                        continue;
                    UnityEngine.Object placeholder = Placeholder(ft, f.Name, c.gameObject);
                    if (placeholder != null)
                        f.SetValue(c, placeholder);
                    continue;
                }
                if (v != null)
                    continue;
                if (ft == typeof(string))
                    f.SetValue(c, string.Empty);
                else if (ft.IsArray)
                    f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(c, Activator.CreateInstance(ft));
                else if (ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false)
                         && !(ft.Namespace ?? "").StartsWith("System") && ft.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(c, Activator.CreateInstance(ft));
            }
        }
        return c;
    }

    static UnityEngine.Object Placeholder(Type type, string name, GameObject parent)
    {
        if (type == typeof(GameObject))
            return Obj(name, parent);
        if (typeof(Transform).IsAssignableFrom(type))
            return Obj(name, parent).transform;
        if (type == typeof(UnityEngine.Sprite))
            return Sprite(name);
        if (type == typeof(Texture2D))
        {
            Texture2D tex = new Texture2D(64, 64);
            tex.name = name;
            return tex;
        }
        // Only the engine's own components (UI, Animation, CanvasGroup...) are made up.
        if (typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(GameObject).Assembly && !type.IsAbstract)
        {
            GameObject go = Obj(name, parent);
            Component comp = go.AddComponent(type);
            if (comp is Image img)
                img.sprite = Sprite(name);
            return comp;
        }
        return null;
    }
}

/// <summary>
/// The particle effect prefabs' own lifetime: a spawned effect removes itself after it has played
/// (what a particle system set to destroy on stop does in the editor).
/// </summary>
public class FxLifetime : MonoBehaviour
{
    public float lifetime = 0.5f;

    void Start()
    {
        Destroy(gameObject, lifetime);
    }
}

/// <summary>
/// A see-through image laid over a part of a screen: while it is shown, that part takes no presses
/// (what a raycast-target Image on top does in the editor).
/// </summary>
public class ClickBlocker : MonoBehaviour
{
    public CanvasGroup covered;

    void OnEnable()
    {
        covered.blocksRaycasts = false;
    }

    void OnDisable()
    {
        covered.blocksRaycasts = true;
    }
}
