// The player's session: registers the scenes and prefabs, runs the frame loop, carries out the
// console commands and prints the screen. Tests drive the same class in-process.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Drives the engine step by step from text commands: each command changes input or calls a
/// handler, then time passes and the screen is printed.
/// </summary>
public class Session
{
    /// <summary>
    /// One simulated second is 30 engine steps; Pass converts seconds with this.
    /// </summary>
    const int FRAMES_PER_SECOND = 30;
    readonly TextWriter _out;

    /// <summary>
    /// Set by the quit command or when a step leaves Application.quitRequested true; once set, no
    /// further steps run.
    /// </summary>
    public bool ended { get; private set; }

    public Session(string in_dataFolder, TextWriter in_out)
    {
        _out = in_out;
        // A null folder keeps the existing persistentDataPath.
        Application.persistentDataPath = in_dataFolder ?? Application.persistentDataPath;
        Directory.CreateDirectory(Application.persistentDataPath);
        // Engine log lines are printed with rich-text tags removed by Plain.
        Engine.log = line => _out.WriteLine(Plain(line));
        // Scenes and prefabs are registered before Start can load any scene.
        SceneRegistry.Register();
        Prefabs.Register();
    }

    public void Start(string in_scene)
    {
        // After the load, one second (30 steps) runs before the first screen is printed.
        UnityEngine.SceneManagement.SceneManager.LoadScene(in_scene);
        Pass(1f);
        _out.Write(Screen());
    }

    /// <summary>Carries out one command line, lets a second pass (or the time asked) and prints the screen.</summary>
    public void Run(string in_line)
    {
        // The first word is the verb and the trimmed remainder its argument: press Load Game gives
        // verb press and rest Load Game.
        string line = in_line.Trim();
        string verb = line.Split(' ')[0];
        string rest = line.Substring(verb.Length).Trim();
        float seconds = 1f;
        switch (verb)
        {
            // A blank line does nothing and prints nothing.
            case "":
                return;
            case "quit":
                ended = true;
                return;
            case "click":
                // A click clears the selection, holds the mouse at the screen centre for one step
                // and releases it on the next.
                Select(null);
                Frame(new Vector3(UnityEngine.Screen.width * 0.5f, UnityEngine.Screen.height * 0.5f, 0f), true);
                Frame(new Vector3(UnityEngine.Screen.width * 0.5f, UnityEngine.Screen.height * 0.5f, 0f), false);
                // The two click steps count toward the second: 1 - 2/30 is about 0.933, which Pass
                // rounds to 28 steps, 30 in all.
                seconds -= 2f / FRAMES_PER_SECOND;
                break;
            case "press":
                Press(rest);
                break;
            case "type":
                Type(Left(rest), Right(rest));
                break;
            case "choose":
                Choose(Left(rest), Right(rest));
                break;
            case "key":
                // key always presses Escape; any argument is ignored.
                Input.PressKey(KeyCode.Escape);
                break;
            case "drag":
                Drag(rest);
                break;
            case "wait":
                // Parsed with the invariant culture, so wait 0.5 means half a second, 15 steps.
                seconds = float.Parse(rest, CultureInfo.InvariantCulture);
                break;
            default:
                // Unknown verbs print a message and return before any time passes or the screen is
                // printed.
                _out.WriteLine("unknown command: " + line);
                return;
        }
        Pass(seconds);
        _out.Write(Screen());
    }

    /// <summary>
    /// For name=value input: Name Entry=Sam gives Name Entry here and Sam from Right; without '='
    /// the whole text is the name and the value is empty. Only the first '=' splits, so a value may
    /// contain more.
    /// </summary>
    static string Left(string in_rest)
    {
        int at = in_rest.IndexOf('=');
        return (at < 0 ? in_rest : in_rest.Substring(0, at)).Trim();
    }

    static string Right(string in_rest)
    {
        int at = in_rest.IndexOf('=');
        return at < 0 ? string.Empty : in_rest.Substring(at + 1).Trim();
    }

    void Frame(Vector3 in_mouse, bool in_held)
    {
        // The mouse state is set before the step so that step sees it.
        Input.SetMouse(in_mouse, in_held);
        Step();
    }

    void Step()
    {
        // Steps stop once ended is set, and after each step a quit request from the engine ends
        // the session.
        if (!ended)
        {
            Engine.Step();
            ended = Application.quitRequested;
        }
    }

    void Pass(float in_seconds)
    {
        // Seconds become whole steps by rounding: 0.5 gives 15, while 0.01 gives 0, so no step
        // runs.
        int frames = (int)Math.Round(in_seconds * FRAMES_PER_SECOND);
        for (int i = 0; i < frames && !ended; i++)
        {
            Step();
        }
    }

    static void Select(GameObject in_object)
    {
        // Skipped when the scene has no EventSystem.
        if (EventSystem.current != null)
        {
            EventSystem.current.SetSelectedGameObject(in_object);
        }
    }

    /// <summary>The newest active object of that name, or else (when asked) the newest button whose label shows it.</summary>
    GameObject Named(string in_name, bool in_orLabel = false)
    {
        // A name match wins over a label match; the label search runs only when asked and only
        // when no object has that name.
        GameObject found = Newest(go => go.name == in_name);
        if (found == null && in_orLabel)
        {
            found = Newest(go =>
            {
                Text label = go.GetComponentInChildren<Text>();
                // A label match needs a Button on the object and a Text under it whose plain text
                // equals the name.
                return go.GetComponent<Button>() != null && label != null && Plain(label.text) == in_name;
            });
        }
        if (found == null)
        {
            // On no match a message is printed and null returned; every caller then stops without
            // acting.
            _out.WriteLine("nothing named '" + in_name + "' is on screen");
        }
        return found;
    }

    static GameObject Newest(Func<GameObject, bool> in_match)
    {
        GameObject found = null;
        int newest = -1;
        // Every root is searched and the match with the greatest instance ID is kept; objects that
        // Visit skips are never considered.
        foreach (GameObject root in Engine.Roots())
        {
            Visit(root.transform, 0, (go, depth) =>
            {
                int order = go.GetInstanceID();
                if (in_match(go) && order > newest)
                {
                    found = go;
                    newest = order;
                }
            });
        }
        return found;
    }

    void Press(string in_name)
    {
        // Press accepts a label too, so press Continue finds the button by its text when no object
        // bears that name.
        GameObject target = Named(in_name, true);
        if (target == null)
        {
            return;
        }
        // The target is selected before its handlers run.
        Select(target);
        Engine.Guard(() =>
        {
            Selectable selectable = target.GetComponent<Selectable>();
            // A non-interactable selectable gets a message, and none of its handlers run.
            if (selectable != null && !selectable.interactable)
            {
                _out.WriteLine(in_name + " is not interactable");
                return;
            }
            Button button = target.GetComponent<Button>();
            if (button != null)
            {
                // Button, toggle and pointer-click handlers are each tried on the same object, so
                // one press can trigger more than one of them.
                button.onClick.Invoke();
            }
            Toggle toggle = target.GetComponent<Toggle>();
            if (toggle != null)
            {
                // Toggles flip rather than turn on.
                toggle.isOn = !toggle.isOn;
            }
            foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>())
            {
                handler.OnPointerClick(new PointerEventData(EventSystem.current));
            }
        });
    }

    void Type(string in_name, string in_text)
    {
        // Type looks only by object name and needs an InputField there; otherwise nothing happens
        // beyond Named's message.
        GameObject target = Named(in_name);
        InputField field = target == null ? null : target.GetComponent<InputField>();
        if (field == null)
        {
            return;
        }
        Select(target);
        Engine.Guard(() =>
        {
            // The field is cleared, then each character goes through onValidateInput with the text
            // so far and its position; a returned '\0' drops that character. onEndEdit runs once,
            // with the final text.
            field.text = string.Empty;
            foreach (char typed in in_text)
            {
                char accepted = field.onValidateInput != null ? field.onValidateInput(field.text, field.text.Length, typed) : typed;
                if (accepted != '\0')
                {
                    field.text += accepted;
                }
            }
            field.onEndEdit.Invoke(field.text);
        });
    }

    void Choose(string in_name, string in_option)
    {
        GameObject target = Named(in_name);
        Dropdown dropdown = target == null ? null : target.GetComponent<Dropdown>();
        if (dropdown != null)
        {
            // Only the caption text changes; the dropdown's value and options stay as they are,
            // and an option not in the list is accepted.
            dropdown.captionText.text = in_option;
        }
    }

    void Drag(string in_points)
    {
        // Each point is one held step, then one more step releases at the last point: 100,200
        // 150,250 makes three steps. With no points the release happens at 0,0.
        Select(null);
        Vector3 last = Vector3.zero;
        foreach (string point in in_points.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] xy = point.Split(',');
            last = new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0f);
            Frame(last, true);
        }
        Frame(last, false);
    }

    static void Visit(Transform in_transform, int in_depth, Action<GameObject, int> in_visit)
    {
        // An inactive or zero-scale object hides its whole subtree, so Named and Screen skip it
        // and its children.
        if (!in_transform.gameObject.activeInHierarchy || in_transform.localScale == Vector3.zero)
        {
            return;
        }
        in_visit(in_transform.gameObject, in_depth);
        foreach (Transform child in in_transform)
        {
            Visit(child, in_depth + 1, in_visit);
        }
    }

    /// <summary>Rich-text tags removed, and text inside a fully transparent colour left out.</summary>
    static string Plain(string in_text)
    {
        // First removes each colour span whose 8-digit hex ends in alpha 00, contents included:
        // <color=#FF000000>x</color>y becomes y, and the lazy match stops at the first </color>.
        // Then b, i, color and size tags are removed, keeping their text.
        string visible = Regex.Replace(in_text ?? string.Empty, "<color=#[0-9a-fA-F]{6}00>.*?</color>", string.Empty, RegexOptions.Singleline);
        return Regex.Replace(visible, "</?(b|i|color|size)(=[^>]*)?>", string.Empty, RegexOptions.IgnoreCase);
    }

    /// <summary>What is on screen: each active object that shows something, then the OnGUI labels.</summary>
    public string Screen()
    {
        StringBuilder screen = new StringBuilder();
        // The header line holds the active scene's name and Time.time to two decimals.
        screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "== {0}  t={1:0.00} ==",
            UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, Time.time));
        // Text components shown through an InputField or Dropdown are recorded so the Text case
        // below skips them; this holds when the field's object is visited before its text.
        HashSet<Text> owned = new HashSet<Text>();
        foreach (GameObject root in Engine.Roots())
        {
            Visit(root.transform, 0, (go, depth) =>
            {
                // Two spaces per level, capped at depth 8 (16 spaces).
                string indent = new string(' ', 2 * Math.Min(depth, 8));
                // Each component that Show describes gives its own line, so one object can print
                // several.
                foreach (Component component in go.GetComponents<Component>())
                {
                    string shown = Show(component, owned);
                    if (shown != null)
                    {
                        screen.AppendLine(indent + go.name + ": " + shown);
                    }
                }
            });
        }
        // Labels drawn through GUI are printed after all objects.
        foreach (string label in GUI.labels)
        {
            screen.AppendLine("gui: " + label);
        }
        return screen.ToString();
    }

    static string Show(Component in_component, HashSet<Text> in_owned)
    {
        // InputField and Dropdown come first so their captions are marked as owned before any Text
        // is checked; anything unmatched returns null and prints nothing.
        switch (in_component)
        {
            case InputField field:
                in_owned.Add(field.textComponent);
                return "[" + field.text + "]";
            case Dropdown dropdown:
                in_owned.Add(dropdown.captionText);
                return "<" + dropdown.captionText.text + ">";
            case Text text:
                // Text is flattened, carriage returns removed and newlines shown as " / "; a Text
                // that is owned, fully transparent or blank after Plain is skipped.
                string plain = Plain(text.text).Replace("\r", string.Empty).Replace("\n", " / ");
                return in_owned.Contains(text) || text.color.a <= 0f || plain.Trim().Length == 0 ? null : plain;
            case Button button:
                return button.interactable ? "(button)" : "(button, disabled)";
            case Toggle toggle:
                return toggle.isOn ? "(on)" : "(off)";
            case RawImage image:
                // An image is shown by its texture's name, and skipped without a texture or when
                // fully transparent.
                return image.texture == null || image.color.a <= 0f ? null : "image " + image.texture.name;
            case AudioSource source:
                List<string> sounds = new List<string>();
                // An AudioSource lists its playing clip and each one-shot still sounding, all at
                // the source's volume; a silent source prints nothing.
                if (source.isPlaying)
                {
                    sounds.Add(string.Format(CultureInfo.InvariantCulture, "plays {0} at volume {1:0.00}", source.clip.name, source.volume));
                }
                foreach (AudioClip shot in source.SoundingOneShots())
                {
                    sounds.Add(string.Format(CultureInfo.InvariantCulture, "plays {0} once at volume {1:0.00}", shot.name, source.volume));
                }
                return sounds.Count == 0 ? null : string.Join(", ", sounds);
        }
        return null;
    }
}
