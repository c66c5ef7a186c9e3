using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The engine's part for a test: a fresh engine, and a component whose public object fields are filled with new
/// child objects of the field's type, named after the field, as the scene would hold them.
/// </summary>
public static class Scene
{
    /// <summary>Resets the engine with new empty folders, then builds T on a new active object.</summary>
    public static T New<T>(string name = null) where T : Component
    {
        Reset();
        return Build<T>(name ?? typeof(T).Name);
    }

    /// <summary>A fresh engine with new empty folders.</summary>
    public static void Reset()
    {
        FrameDriver.Reset();
        string root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        FrameDriver.PersistentDataPath = Directory.CreateDirectory(Path.Combine(root, "persistent")).FullName;
        FrameDriver.StreamingAssetsPath = Directory.CreateDirectory(Path.Combine(root, "streaming")).FullName;
        FrameDriver.DataPath = Directory.CreateDirectory(Path.Combine(root, "data")).FullName;
    }

    /// <summary>Builds T on a new object under parent with its fields filled; Awake runs at once.</summary>
    public static T Build<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        if (parent != null)
            go.transform.SetParent(parent, false);
        T c = go.AddComponent<T>();
        Fill(c);
        go.SetActive(true);
        return c;
    }

    /// <summary>Fills each public field of an object or component type (and arrays of them) that is still empty.</summary>
    public static void Fill(Component c)
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = f.FieldType;
            if (t.IsArray && Fillable(t.GetElementType()))
            {
                Array a = (Array)f.GetValue(c);
                for (int i = 0; a != null && i < a.Length; i++)
                    if (a.GetValue(i) == null)
                        a.SetValue(Child(c.transform, f.Name + i, t.GetElementType()), i);
            }
            else if (Fillable(t) && (f.GetValue(c) as UnityEngine.Object) == null)
                f.SetValue(c, Child(c.transform, f.Name, t));
        }
    }

    static bool Fillable(Type t)
    {
        return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
    }

    static object Child(Transform parent, string name, Type t)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        if (t == typeof(GameObject))
            return go;
        if (typeof(Transform).IsAssignableFrom(t))
            return go.transform;
        return go.AddComponent(t);
    }

    /// <summary>Drags obj with pointer events from its position to the target world point over the frames given.</summary>
    public static void Drag(GameObject obj, Vector3 to, int frames = 10)
    {
        Vector3 from = obj.transform.position;
        PointerEventData e = new PointerEventData(null) { position = from, pressEventCamera = Camera.main };
        ExecuteEvents.Execute(obj, e, ExecuteEvents.beginDragHandler);
        for (int i = 1; i <= frames; i++)
        {
            Vector2 p = Vector3.Lerp(from, to, i / (float)frames);
            e.delta = p - e.position;
            e.position = p;
            e.dragging = true;
            ExecuteEvents.Execute(obj, e, ExecuteEvents.dragHandler);
            FrameDriver.Step();
        }
        ExecuteEvents.Execute(obj, e, ExecuteEvents.endDragHandler);
        FrameDriver.Step();
    }
}
