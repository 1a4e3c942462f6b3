/*
 * Each command stands for what a player does on the screen:
 *   click PATH            a Button, or a component taking pointer clicks (UIKey, UISelectItem, ...)
 *   call OBJECT.METHOD [ARG]  a button bound in the scene to a method (UIController's), or
 *                         a message sent to it by name as SendMessage does (any access)
 *   type PATH TEXT        writes into an InputField
 *   key NAME              presses a key (Escape, B, ...)
 *   drag PATH DY          drags a scroll list by DY (positive pulls the content down)
 *   wait SECONDS          lets the game run
 *   show                  prints every active Text with its path (the renderer's stand-in)
 * PATH is an object path such as Canvas_Main_New/Panel_Main/btnContinue, or its last parts;
 * PATH#N picks the N-th shown object of that name (Key(Clone)#3 is the third key).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
    public const float FrameTime = 1f / 60f;

    /// <summary>Runs one command line; returns how many seconds the host should let pass.</summary>
    public static float Execute(string line, TextWriter output)
    {
        string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            return 0;
        }
        string arg = parts.Length > 1 ? parts[1] : string.Empty;
        string rest = parts.Length > 2 ? parts[2] : string.Empty;
        try
        {
            switch (parts[0])
            {
                case "click":
                    Click(Find(arg));
                    break;
                case "call":
                    Call(arg, rest);
                    break;
                case "type":
                    Find(arg).GetComponent<InputField>().text = rest;
                    break;
                case "key":
                    EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                    break;
                case "drag":
                    Drag(Find(arg), float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "wait":
                    return float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture);
                case "show":
                    foreach (string text in Screen())
                    {
                        output.WriteLine(text);
                    }
                    break;
                default:
                    output.WriteLine("unknown command: " + parts[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            output.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException.Message : e.Message));
        }
        return 0;
    }

    public static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>Every active Text as "path: text", in scene order.</summary>
    public static List<string> Screen()
    {
        var list = new List<string>();
        foreach (GameObject root in EngineHost.RootObjects())
        {
            if (!root.activeInHierarchy)
            {
                continue;
            }
            foreach (Text text in root.GetComponentsInChildren<Text>())
            {
                if (!string.IsNullOrEmpty(text.text))
                {
                    list.Add(PathOf(text.transform) + ": " + text.text.Replace("\n", "\\n") + Tint(text.transform.parent));
                }
            }
        }
        return list;
    }

    /// <summary>" [r,g,b]" when the image behind a text is tinted (selected, red for an error), else "".</summary>
    static string Tint(Transform parent)
    {
        Image image = parent == null ? null : parent.GetComponent<Image>();
        if (image == null || image.color == Color.white)
        {
            return string.Empty;
        }
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, " [{0:0.##},{1:0.##},{2:0.##}]", image.color.r, image.color.g, image.color.b);
    }

    /// <summary>The object at PATH; an active one is preferred when several end with it.</summary>
    public static GameObject Find(string path)
    {
        int nth = 0;
        int hash = path.LastIndexOf('#');
        if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth))
        {
            path = path.Substring(0, hash);
        }
        var all = new List<Transform>();
        foreach (GameObject root in EngineHost.RootObjects())
        {
            all.AddRange(root.GetComponentsInChildren<Transform>(true));
        }
        var found = all.Where(t => PathOf(t) == path || PathOf(t).EndsWith("/" + path)).ToList();
        Transform best = nth > 0 ? found.Where(t => t.gameObject.activeInHierarchy).ElementAtOrDefault(nth - 1) : found.FirstOrDefault(t => t.gameObject.activeInHierarchy) ?? found.FirstOrDefault();
        if (best == null)
        {
            throw new ArgumentException("no object " + path);
        }
        return best.gameObject;
    }

    public static void Click(GameObject target)
    {
        if (!target.activeInHierarchy)
        {
            throw new InvalidOperationException(target.name + " is not on the screen");
        }
        Button button = target.GetComponent<Button>();
        if (button != null)
        {
            if (button.interactable)
            {
                button.onClick.Invoke();
            }
            return;
        }
        foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>())
        {
            handler.OnPointerClick(new PointerEventData(null));
        }
    }

    public static void Drag(GameObject target, float dy)
    {
        var data = new PointerEventData(null) { delta = new Vector2(0, -dy) };
        foreach (IBeginDragHandler h in target.GetComponents<IBeginDragHandler>())
        {
            h.OnBeginDrag(data);
        }
        foreach (IDragHandler h in target.GetComponents<IDragHandler>())
        {
            h.OnDrag(data);
        }
        foreach (IEndDragHandler h in target.GetComponents<IEndDragHandler>())
        {
            h.OnEndDrag(data);
        }
    }

    /// <summary>OBJECT.METHOD with at most one argument, as a scene's button binding or SendMessage calls it.</summary>
    public static void Call(string target, string arg)
    {
        int dot = target.LastIndexOf('.');
        GameObject go = Find(target.Substring(0, dot));
        string name = target.Substring(dot + 1);
        foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (arg == string.Empty ? 0 : 1));
            if (m != null)
            {
                object[] args = m.GetParameters().Select(p => Convert.ChangeType(arg, p.ParameterType, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                m.Invoke(c, args);
                return;
            }
        }
        throw new ArgumentException("no method " + target);
    }
}
