using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for the game: registers the Start and Main scenes, loads Start, runs
/// frames at a fixed step and delivers a player's taps, drags and gestures, a command at a time.
/// Each input command runs its own frames and one more; "wait" lets time pass.
/// </summary>
public class Player
{
    private readonly PointerEventData pointer = new PointerEventData(null);

    public Player(string dataPath, int width, int height, int apiLevel)
    {
        Engine.Reset();
        Application.persistentDataPath = dataPath;
        Directory.CreateDirectory(dataPath);
        Screen.width = width;
        Screen.height = height;
        AndroidJavaObject.ApiLevel = apiLevel;
        Engine.Scenes["Start"] = Scenes.BuildStart;
        Engine.Scenes["Main"] = Scenes.BuildMain;
        Engine.Load("Start");
        Engine.Frame();
    }

    /// <summary>
    /// Plays one command line; false after "quit". A path is names from a scene root joined by "/",
    /// or #N for the Nth child.
    /// </summary>
    public bool Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "click": Click(Find(words, 0)); break;
            case "down":
                bool fingered = words.Length > 2 && int.TryParse(words[^1], out _);
                Down(Find(words, fingered ? 1 : 0), fingered ? int.Parse(words[^1]) : 0);
                break;
            case "drag": Drag(Find(words, 2), new Vector2(Number(words[^2]), Number(words[^1]))); break;
            case "up": Deliver<IPointerUpHandler>(Find(words, 0), h => h.OnPointerUp(pointer)); break;
            case "enter": Over<IPointerEnterHandler>(Find(words, 0), h => h.OnPointerEnter(pointer)); break;
            case "exit": Over<IPointerExitHandler>(Find(words, 0), h => h.OnPointerExit(pointer)); break;
            case "pinch": Fingers(Number(words[1]), 0); break;
            case "twist": Fingers(0, Number(words[1])); break;
            case "scroll": Scroll(Find(words, 1).GetComponent<ScrollRect>(), Number(words[^1])); break;
            case "wait": Wait(Number(words[1])); break;
            case "show": Show(Find(words, 0), 0); break;
            case "quit": return false;
            default: throw new ArgumentException("unknown command " + words[0]);
        }
        return true;
    }

    /// <summary>
    /// Runs the frames of that many seconds.
    /// </summary>
    private static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Engine.Step); i++) Engine.Frame();
    }

    /// <summary>
    /// The object at a path of names from a scene root joined by "/", or #N for the Nth child;
    /// inactive objects are found too.
    /// </summary>
    public static GameObject Find(string path)
    {
        GameObject g = null;
        foreach (string name in path.Split('/'))
        {
            IEnumerable<GameObject> level = g == null ? Engine.RootObjects
                : Enumerable.Range(0, g.transform.childCount).Select(i => g.transform.GetChild(i).gameObject);
            g = name.StartsWith("#") ? level.ElementAtOrDefault(int.Parse(name.Substring(1))) : level.FirstOrDefault(o => o.name == name);
            if (g == null) throw new ArgumentException("no object at " + path);
        }
        return g;
    }

    /// <summary>
    /// The object at the path made of the words after the command, less the last numbers.
    /// </summary>
    private static GameObject Find(string[] words, int numbers) => Find(string.Join(" ", words.Skip(1).Take(words.Length - 1 - numbers)));

    private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>
    /// A frame with the mouse pressed at the object's centre, then a frame in which its Toggle
    /// flips or its Button fires, if it is still shown and interactable.
    /// </summary>
    private static void Click(GameObject g)
    {
        if (!Shown(g)) throw new ArgumentException(g.name + " is not on the screen");
        Press(ScreenPoint(g));
        Engine.Frame(() =>
        {
            if (!g.activeInHierarchy) return;
            Selectable s = g.GetComponent<Selectable>();
            if (s is Toggle toggle && toggle.interactable) toggle.isOn = !toggle.isOn;
            else if (s is Button button && button.interactable) button.onClick.Invoke();
        });
        Engine.Frame();
    }

    private static void Press(Vector2 at, Action input = null)
    {
        Input.mousePosition = at;
        Input.MouseDown = true;
        Engine.Frame(input);
        Input.MouseDown = false;
    }

    /// <summary>
    /// Whether the object is active and its centre lies on the screen, where a finger can reach it.
    /// </summary>
    private static bool Shown(GameObject g)
    {
        Vector2 p = ScreenPoint(g);
        return g.activeInHierarchy && p.x >= 0 && p.y >= 0 && p.x <= Screen.width && p.y <= Screen.height;
    }

    /// <summary>
    /// A UI object's rect centre, or where the camera shows a scene object.
    /// </summary>
    private static Vector2 ScreenPoint(GameObject g) => g.transform is RectTransform rt
        ? rt.ToWorld(rt.ChildOrigin) : Camera.main.WorldToScreenPoint(g.transform.position);

    /// <summary>
    /// A finger pressed on a figure or sticker; it reaches the object only through the camera's
    /// Physics2DRaycaster, while it is on, and the object's collider.
    /// </summary>
    private void Down(GameObject g, int finger)
    {
        pointer.pointerId = finger;
        pointer.position = pointer.pressPosition = ScreenPoint(g);
        pointer.delta = new Vector2(0, 0);
        if (Camera.main.GetComponent<Physics2DRaycaster>().isActiveAndEnabled && g.GetComponent<BoxCollider2D>() != null && Shown(g))
        {
            Press(pointer.position, () => Send<IPointerDownHandler>(g, h => h.OnPointerDown(pointer)));
            Engine.Frame();
        }
        else
        {
            Debug.Log("missed: " + g.name);
        }
    }

    private void Drag(GameObject g, Vector2 delta)
    {
        pointer.delta = delta;
        pointer.position += delta;
        Deliver<IDragHandler>(g, h => h.OnDrag(pointer));
    }

    /// <summary>
    /// The held finger moving onto or off a UI object shown on the screen.
    /// </summary>
    private static void Over<T>(GameObject g, Action<T> call)
    {
        if (Shown(g)) Deliver(g, call);
        else Debug.Log("missed: " + g.name);
    }

    private static void Deliver<T>(GameObject g, Action<T> call)
    {
        Engine.Frame(() => Send(g, call));
        Engine.Frame();
    }

    private static void Send<T>(GameObject g, Action<T> call)
    {
        if (g.activeInHierarchy) g.components.OfType<T>().ToList().ForEach(call);
    }

    /// <summary>
    /// Two fingers about the screen's centre over ten frames: their distance changes by pinch
    /// pixels (negative: together) and their line turns by twist degrees; then they lift.
    /// </summary>
    private static void Fingers(float pinch, float twist)
    {
        var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        float start = 100 + Math.Max(0, -pinch / 2);
        for (int i = 0; i <= 10; i++)
        {
            float half = start + pinch * i / 20, angle = twist * i / 10 * MathF.PI / 180;
            var offset = new Vector2(half * MathF.Cos(angle), half * MathF.Sin(angle));
            TouchPhase phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved;
            Input.touches = new[]
            {
                new Touch { position = centre - offset, phase = phase },
                new Touch { position = centre + offset, phase = phase },
            };
            Engine.Frame();
        }
        Input.touches = new Touch[0];
        Engine.Frame();
    }

    private static void Scroll(ScrollRect scroll, float dy)
    {
        Engine.Frame(() =>
        {
            scroll.content.anchoredPosition += new Vector2(0, dy);
            scroll.onValueChanged.Invoke(scroll.content.anchoredPosition);
        });
        Engine.Frame();
    }

    /// <summary>
    /// Prints the object's subtree, a line an object: name, active, position, scale, z rotation and
    /// each component's state.
    /// </summary>
    private static void Show(GameObject g, int depth)
    {
        Transform t = g.transform;
        var parts = new List<string>
        {
            $"{new string(' ', 2 * depth)}{g.name}{(g.activeSelf ? "" : " (inactive)")} pos {t.position} scale {t.localScale} rot {t.localEulerAngles.z.ToString("F1", CultureInfo.InvariantCulture)}"
        };
        parts.AddRange(g.components.Skip(1).Select(Describe));
        Console.WriteLine(string.Join(" | ", parts));
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i).gameObject, depth + 1);
    }

    private static string Describe(Component c) => c switch
    {
        SpriteRenderer s => $"SpriteRenderer sprite={Name(s.sprite)} color={s.color} layer={s.sortingLayerName} order={s.sortingOrder}",
        SortingGroup s => $"SortingGroup order={s.sortingOrder}",
        Toggle t => $"Toggle {(t.isOn ? "on" : "off")}",
        Button b => $"Button {(b.interactable ? "interactable" : "not interactable")}",
        Image i => $"Image sprite={Name(i.sprite)}",
        Behaviour b => c.GetType().Name + (b.enabled ? "" : " disabled"),
        _ => c.GetType().Name,
    };

    private static string Name(Sprite s) => s == null ? "none" : s.name != "" ? s.name : $"{s.rect.width}x{s.rect.height}";
}
