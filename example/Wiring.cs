// Helpers for the scene builders: what the Unity editor and its inspector do when a scene file is made.
// They make GameObjects, set serialized fields (public or private [SerializeField]) by name, and fill the
// fields nobody needs to point anywhere in particular with a plain new object, as Unity never leaves a
// serialized list, array, string or [Serializable] object null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Wiring
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (!active) go.SetActive(false);
        return go;
    }

    public static GameObject Go(string name, Transform parent, float x, float y)
    {
        GameObject go = Go(name, parent);
        go.transform.position = new Vector3(x, y, 0f);
        return go;
    }

    // A UI object (with a RectTransform).
    public static GameObject Ui(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        if (!active) go.SetActive(false);
        return go;
    }

    // A new GameObject holding a T.
    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component =>
        (T)Make(typeof(T), name, parent, active);

    public static TMP_Text Text(string name, Transform parent, string text = "", bool active = true)
    {
        var t = Add<TextMeshProUGUI>(name, parent, active);
        t.text = text;
        return t;
    }

    // A text whose key is looked up in the localization data. UI texts use their authored text as the
    // key (LocalizedText.Start), so it is written there as well.
    public static LocalizedText LText(string name, Transform parent, string key = "", bool active = true,
        LocalizedText.type type = LocalizedText.type.UI)
    {
        TMP_Text t = Text(name, parent, type == LocalizedText.type.UI ? key : "", active);
        var l = t.gameObject.AddComponent<LocalizedText>();
        l.key = key;
        l.text = t;
        l.textType = type;
        return l;
    }

    public static AudioSource Sound(string name, Transform parent)
    {
        var s = Add<AudioSource>(name, parent);
        s.clip = Clip(name);
        return s;
    }

    public static AudioClip Clip(string name) => AudioClip.Create(name, 44100, 1, 44100, false);

    // An array of n new GameObjects (or components) under parent.
    public static T[] Many<T>(string name, int n, Transform parent, bool active = true) where T : UnityEngine.Object
    {
        var a = new T[n];
        for (int i = 0; i < n; i++) a[i] = (T)Make(typeof(T), name + i, parent, active);
        return a;
    }

    public static AbnormalData Units(params GameObject[] prefabs)
    {
        var d = ScriptableObject.CreateInstance<AbnormalData>();
        d.name = "Abnormal Data";
        Set(d, "abnormals", prefabs);
        return d;
    }

    // Sets a field or property by name, as the inspector would; private [SerializeField] fields too.
    public static void Set(object target, string member, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(member, Fields);
            if (f != null)
            {
                f.SetValue(target, value);
                return;
            }
            PropertyInfo p = t.GetProperty(member, Fields);
            if (p != null && p.CanWrite)
            {
                p.SetValue(target, value);
                return;
            }
        }
        throw new MissingMemberException(target.GetType().Name, member);
    }

    public static object Get(object target, string member)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(member, Fields);
            if (f != null) return f.GetValue(target);
        }
        throw new MissingMemberException(target.GetType().Name, member);
    }

    // Gives every still-null serialized field of c a plain new object: strings "", arrays and lists
    // empty, [Serializable] objects new, GameObjects and engine components new objects under `under`
    // (default: c's own GameObject). Null elements of arrays are filled the same way. Fields of the
    // game's own behaviour types are left alone (they must point at the right object), except
    // LocalizedText and FadeActivate, which are plain parts. `keep` names fields to leave null.
    public static void Fill(Component c, Transform under = null, params string[] keep)
    {
        FillObject(c, under ?? c.transform, keep, 0);
    }

    static void FillObject(object o, Transform under, string[] keep, int depth)
    {
        if (depth > 4) return;
        for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Fields))
            {
                if (!Serialized(f) || Array.IndexOf(keep, f.Name) >= 0) continue;
                object v = f.GetValue(o);
                if (v == null || (v is UnityEngine.Object u && u == null))
                {
                    v = New(f.FieldType, f.Name, under, keep, depth);
                    if (v != null) f.SetValue(o, v);
                }
                else if (v is Array a)
                {
                    Type e = f.FieldType.GetElementType();
                    for (int i = 0; i < a.Length; i++)
                    {
                        object item = a.GetValue(i);
                        if (item == null || (item is UnityEngine.Object ui && ui == null))
                            a.SetValue(New(e, f.Name + i, under, keep, depth), i);
                        else if (Plain(e)) FillObject(item, under, keep, depth + 1);
                    }
                }
                else if (Plain(f.FieldType)) FillObject(v, under, keep, depth + 1);
            }
        }
    }

    // Unity's rule: public or [SerializeField], not static, const, readonly or [NonSerialized], and of a
    // type it serializes (no dictionaries or other generic containers but List<T>).
    static bool Serialized(FieldInfo f)
    {
        if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) return false;
        if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
        Type t = f.FieldType;
        if (t.IsGenericType && t.GetGenericTypeDefinition() != typeof(List<>)) return false;
        return !typeof(Delegate).IsAssignableFrom(t);
    }

    // A [Serializable] plain class of the game (IDs, LogBox, DoorsPos, ...).
    static bool Plain(Type t) =>
        t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(UnityEngine.Object).IsAssignableFrom(t) && t != typeof(string)
        && !t.IsArray && !t.IsGenericType && t.Assembly == typeof(GameManager).Assembly;

    static object New(Type t, string name, Transform under, string[] keep, int depth)
    {
        if (t == typeof(string)) return "";
        if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
        if (Plain(t))
        {
            object o = t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
            FillObject(o, under, keep, depth + 1);
            return o;
        }
        if (!typeof(UnityEngine.Object).IsAssignableFrom(t)) return null;
        if (t.Assembly == typeof(GameManager).Assembly && t != typeof(LocalizedText) && t != typeof(FadeActivate)
            && !typeof(ScriptableObject).IsAssignableFrom(t)) return null;
        // Placeholder texts start hidden: one with no key would show "not found".
        if (t == typeof(LocalizedText)) return LText(name, under, "", false);
        // Plain GameObjects (panels, marks, overlays) start hidden; the code shows them.
        return Make(t, name, under, t != typeof(GameObject));
    }

    // A new object of type t: a GameObject, a component on a new GameObject, or an asset.
    public static UnityEngine.Object Make(Type t, string name, Transform parent, bool active)
    {
        if (t == typeof(GameObject)) return Go(name, parent, active);
        if (t == typeof(Transform)) return Go(name, parent, active).transform;
        if (t == typeof(RectTransform)) return Ui(name, parent, active).transform;
        if (t == typeof(AudioClip)) return Clip(name);
        if (typeof(ScriptableObject).IsAssignableFrom(t))
        {
            var so = (ScriptableObject)Activator.CreateInstance(t, true);
            so.name = name;
            FillObject(so, parent, new string[0], 0);
            return so;
        }
        if (!typeof(Component).IsAssignableFrom(t))
        {
            var asset = (UnityEngine.Object)Activator.CreateInstance(t, true);
            asset.name = name;
            return asset;
        }
        if (t == typeof(TMP_Text)) t = typeof(TextMeshProUGUI);
        else if (t == typeof(Renderer)) t = typeof(SpriteRenderer);
        else if (t == typeof(Graphic) || t == typeof(MaskableGraphic)) t = typeof(Image);
        bool ui = typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom(t);
        GameObject go = ui ? Ui(name, parent, active) : Go(name, parent, active);
        Component c = go.AddComponent(t);
        if (c is AudioSource s) s.clip = Clip(name);
        if (c is ScrollRect r) r.content = Ui("Content", go.transform).GetComponent<RectTransform>();
        if (c is FadeActivate fade) Fill(fade);
        return c;
    }
}
