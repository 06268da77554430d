// Helpers for the scene and prefab builders: they make the objects a scene would hold, as the
// editor would have laid them out (a RectTransform on each, components wired by field).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Every factory here goes through Node, so each object gets its name, parent and active state
/// before any component is added; nothing here sets sizes, anchors or colours.
/// </summary>
public static class Ui
{
    /// <summary>A scene's Canvas, with the EventSystem beside it.</summary>
    public static GameObject Canvas()
    {
        // The EventSystem is a root object of its own, not a child of the canvas, and is not
        // returned.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        return canvas;
    }

    public static GameObject Node(string in_name, Transform in_parent, bool in_active = true)
    {
        GameObject node = new GameObject(in_name);
        if (in_parent != null)
        {
            // With worldPositionStays false the new child keeps its local position, rotation and
            // scale instead of being adjusted to keep its world pose.
            node.transform.SetParent(in_parent, false);
        }
        // Add calls Node with the default, so only direct callers of Node make inactive objects.
        node.SetActive(in_active);
        return node;
    }

    public static T Add<T>(string in_name, Transform in_parent) where T : Component
    {
        return Node(in_name, in_parent).AddComponent<T>();
    }

    public static Text Label(string in_name, Transform in_parent, string in_text = "")
    {
        Text text = Add<Text>(in_name, in_parent);
        text.text = in_text;
        return text;
    }

    public static Button Button(string in_name, Transform in_parent, UnityAction in_onClick = null)
    {
        Button button = Add<Button>(in_name, in_parent);
        if (in_onClick != null)
        {
            button.onClick.AddListener(in_onClick);
        }
        return button;
    }

    public static Toggle Toggle(string in_name, Transform in_parent, UnityAction<bool> in_onChanged = null)
    {
        Toggle toggle = Add<Toggle>(in_name, in_parent);
        if (in_onChanged != null)
        {
            toggle.onValueChanged.AddListener(in_onChanged);
        }
        return toggle;
    }

    /// <summary>Toggles of which one is on: turning one on turns the others off.</summary>
    public static void Group(params Toggle[] in_toggles)
    {
        // Each toggle gets one listener that acts only when it turns on. Turning the others off
        // raises their listeners with false, and those return at once, so the chain stops after
        // one level. Example: with A, B and C, and B on, turning A on sets B off and leaves C,
        // already off, raising nothing. Turning the only toggle that is on off leaves none on.
        foreach (Toggle toggle in in_toggles)
        {
            Toggle self = toggle;
            self.onValueChanged.AddListener(on =>
            {
                if (!on)
                {
                    return;
                }
                foreach (Toggle other in in_toggles)
                {
                    if (other != self)
                    {
                        other.isOn = false;
                    }
                }
            });
        }
    }

    public static RawImage Image(string in_name, Transform in_parent)
    {
        return Add<RawImage>(in_name, in_parent);
    }

    public static InputField Input(string in_name, Transform in_parent)
    {
        InputField field = Add<InputField>(in_name, in_parent);
        field.textComponent = Label("Text", field.transform);
        return field;
    }

    public static Dropdown Dropdown(string in_name, Transform in_parent, string in_caption)
    {
        Dropdown dropdown = Add<Dropdown>(in_name, in_parent);
        dropdown.captionText = Label("Label", dropdown.transform, in_caption);
        return dropdown;
    }
}
