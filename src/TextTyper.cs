/*
 * Types a string into a UI Text one character every 7 ms, driven by Update. The untyped rest stays
 * in the text inside a fully transparent color tag. SetString starts typing, JumpToEnd finishes it
 * at once, and Clear empties it. IsComplete reports when no typing is under way. An optional
 * typing sound loops while typing and is registered with the mute controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextTyper : MonoBehaviour
{
    [Header ("Debug")]
    public static bool debug;

    [Header ("References")]
    public AudioClip typingSFX;

    private const float MILLISECONDS_PER_CHARACTER = 7.0f;

    /// <summary>
    /// Defaults to this object's Text, and SetDisplay can point it at another one.
    /// </summary>
    private UnityEngine.UI.Text _display;
    private string _string;
    private float _beganTypingTime;
    private bool _jumpToEnd;
    /// <summary>
    /// Starts complete, so a typer that was never given a string reports IsComplete.
    /// </summary>
    private string _state = STATE_COMPLETE;
    private AudioSource _sound;

    private const string STATE_TYPING   = "typing";
    private const string STATE_COMPLETE = "complete";

    /// ///////////////////////////////////////////////////////////////////////////

    void Start ()
    {
        _display = GetComponent <Text> ();

        // The looping source is created only when a clip is assigned, and OnDestroy unregisters it
        // under the same condition.
        if (null != typingSFX)
        {
            _sound = gameObject.AddComponent <AudioSource> ();
            _sound.loop = true;
            _sound.clip = typingSFX;
            AppGlobal.instance.muteController.AddSoundSource (_sound);
        }

        // Text set in the editor is taken over and typed out at start, with the typing sound.
        if (null != _display && !string.IsNullOrEmpty (_display.text))
        {
            SetString (_display.text);
            _display.text = string.Empty;
        }
    }

    void OnDestroy ()
    {
        if (null != typingSFX)
        {
            AppGlobal.instance.muteController.RemoveSoundSource (_sound);
        }
    }

    public void SetString (string in_string)
    {
        // The string is passed through StringLocalizer.GetString before it is typed.
        _string          = StringLocalizer.GetString (in_string);
        _beganTypingTime = Time.time;
        _state           = STATE_TYPING;
        _jumpToEnd       = false;

        if (null != _sound)
        {
            _sound.Play ();
        }
    }

    /// <summary>
    /// Sets a different display to alter; useful for phone and text display.
    /// </summary>
    public void SetDisplay (Text in_display)
    {
        _display = in_display;
    }

    public void JumpToEnd ()
    {
        if (debug)
        {
            Debug.Log ("JumpToEnd\n_string: " + _string + " text display: " + _display.text + " display: " + _display.name + " of " + _display.transform.parent.name + " state: " + _state);
        }

        // Makes the next update show the whole string and stop the sound. If typing had already
        // finished, the early return skips that update and the flag stays set until the next
        // SetString.
        _jumpToEnd = true;
        UpdateDisplayText ();
        _state = STATE_COMPLETE;
    }

    public void Clear ()
    {
        if (_display)
        {
            _display.text = string.Empty;
        }

        _string = string.Empty;
        _state  = STATE_COMPLETE;
    }

    public bool IsComplete
    {
        get { return _state == STATE_COMPLETE; }
    }

    /// ///////////////////////////////////////////////////////////////////////////

    void Update ()
    {
        UpdateDisplayText ();
    }

    private void UpdateDisplayText ()
    {
        // Does nothing once complete, so a finished string is not rewritten every frame.
        if (null == _display || string.IsNullOrEmpty (_string) || _state == STATE_COMPLETE)
        {
            return;
        }

		float now         = Time.time;
		float elapsedTime = (now - _beganTypingTime) * 1000;

        // For example, after 0.1 s the elapsed time is 100 ms, and 100 / 7 floors to 14 characters
        // shown.
        int typedSoFarIndex = (int)Mathf.Floor (elapsedTime / MILLISECONDS_PER_CHARACTER);
        typedSoFarIndex = StopTypingAtEndOrOnCommand (typedSoFarIndex);

        // The hidden part stays in the text as transparent characters, which keeps the line's
        // layout from shifting as characters appear.
        _display.text = _string.Substring (0, typedSoFarIndex) + "<color=#00000000>" + _string.Substring (typedSoFarIndex) + "</color>";
    }

    private int StopTypingAtEndOrOnCommand (int in_typedSoFarIndex)
    {
        if (_jumpToEnd) 
        {
            _jumpToEnd = false;
            _state = STATE_COMPLETE;
        }
        else if (in_typedSoFarIndex > _string.Length)
        {
            _state = STATE_COMPLETE;
        }

        if (_state == STATE_COMPLETE)
        {
            in_typedSoFarIndex = _string.Length;

            if (null != _sound)
            {
                _sound.Stop ();
            }
        }

        return in_typedSoFarIndex;
    }
}
