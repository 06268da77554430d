/*
 * Recognises codes drawn by holding the primary mouse button and sweeping through the four screen
 * quadrants, and runs the action registered for a code once the trail of visited quadrants
 * contains it. Update turns each newly entered quadrant into a digit and appends it to
 * _trackedInput. It then compares every substring whose length lies between the shortest and
 * longest registered pattern. Releasing the button clears the trail. AddCommand registers codes
 * and keeps those two length bounds, and the reserved show-all code opens a ten-second window in
 * which OnGUI draws the quadrant numbers and the list of codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CheatMaster : MonoBehaviour
{
    /// <summary>
    /// One registered code: the quadrant digit string to match, the callback to run, and the text
    /// shown beside it in the command list.
    /// </summary>
    struct QuadCommands
    {
        public string pattern;
        public Action action;
        public string description;
    }

    [Header("Debug")]
    public bool outputTrackedInput;
    /// <summary>
    /// Codes in the order they were added; the on-screen list draws them newest first.
    /// </summary>
    private List<QuadCommands> _cheats = new List<QuadCommands>();
    /// <summary>
    /// Length bounds over all registered patterns, used to limit which substrings of the trail are
    /// compared; after Awake both are 12 unless longer or shorter codes are added.
    /// </summary>
    private int _shortestPattern = int.MaxValue;
    private int _longestPattern;
    /// <summary>
    /// Digits of the quadrants entered while the button is held, e.g. "2310" after passing
    /// top-left, top-right, bottom-right, bottom-left.
    /// </summary>
    private string _trackedInput = string.Empty;
    /// <summary>
    /// -1 means nothing has been recorded since the last release, so the first quadrant reached is
    /// always appended.
    /// </summary>
    private int _lastQuadrant = -1;
    private float _screenHalfWidth;
    private float _screenHalfHeight;

    /// <summary>
    /// With the numbering 0 bottom-left, 1 bottom-right, 2 top-left, 3 top-right, this is three
    /// clockwise circles starting top-left.
    /// </summary>
    private const string SHOW_ALL_COMMANDS = "231023102310";
    /// <summary>
    /// Stays false until both reserved codes are in, so Awake can register the reserved pattern
    /// without AddCommand refusing it.
    /// </summary>
    private bool _checkForReservedCommands;
    /// <summary>
    /// Time.time until which OnGUI draws the help overlay; starting at -1 keeps it hidden.
    /// </summary>
    private float _showCommandsUntil = -1f;

    private void Awake()
    {
        AddCommand(SHOW_ALL_COMMANDS, ShowAllCommands, "Show all commands [Reserved] ");

        // Also accepts the reversed digits "013201320132", the same three circles drawn
        // counter-clockwise.
        AddCommand(new string(SHOW_ALL_COMMANDS.ToArray().Reverse().ToArray()), ShowAllCommands, "Show all commands [Reserved] ");
        _checkForReservedCommands = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Recomputed every frame so quadrant bounds follow resolution or orientation changes.
        _screenHalfWidth = Screen.width * .5f;
        _screenHalfHeight = Screen.height * .5f;

        Vector3 screenCenter = new Vector2(_screenHalfWidth, _screenHalfHeight);
        // Distance from the centre to a screen corner, i.e. half the diagonal, which the dead-zone
        // test takes 20% of.
        float totalDist = Vector2.Distance(screenCenter, Vector2.zero);
        float currentDist = Vector2.Distance(Input.mousePosition, screenCenter);

        if (Input.GetMouseButton(0))
        {
            // Unity mouse coordinates start at the bottom-left, so 0 and 1 are the bottom half.
            int currentQuadrant = GetQuadrantForPosition(Input.mousePosition);

            // Positions off the screen can give values outside 0..3; such samples are dropped
            // without touching the trail.
            if (currentQuadrant < 0 || currentQuadrant > 3)
            {
                return;
            }

            //If still within same quadrant, ignore
            if (_lastQuadrant == currentQuadrant)
            {
                return;
            }

            //Ignore if not on the circumference of the ring
            if (currentDist < totalDist * .2f)
            {
                // On 1920x1080 the half-diagonal is about 1101 px, so points within about 220 px
                // of the centre are ignored and _lastQuadrant is kept, letting a stroke cross the
                // middle without adding digits.
                return;
            }

            _lastQuadrant = currentQuadrant;
            _trackedInput = _trackedInput + currentQuadrant;

            if (outputTrackedInput)
            {
                Debug.Log("Tracked Output: " + _trackedInput);
            }

            // Every cheat is compared against every substring of the trail, so a code fires
            // wherever it appears, even after stray digits at the start.
            foreach (var cheat in _cheats)
            {
                for (int c = 0; c < _trackedInput.Length; c++)
                {
                    // Only lengths between the shortest and longest registered pattern are tried;
                    // with just the reserved codes that is length 12 alone.
                    for (int i = _shortestPattern; i <= _longestPattern; i++)
                    {
                        if (c + i > _trackedInput.Length)
                        {
                            continue;
                        }

                        string pattern = _trackedInput.Substring(c, i);
                        if (cheat.pattern == pattern)
                        {
                            cheat.action();
                            // Clearing the trail stops the same digits firing again on the next
                            // quadrant change, and the remaining comparisons this frame find
                            // nothing because the trail is empty.
                            _trackedInput = string.Empty;

                        }
                    }
                }
            }
            return;
        }

        //Release mode
        if (Input.GetMouseButtonUp(0))
        {
            // Releasing resets both the trail and the last quadrant, so a code must be drawn in
            // one continuous press.
            _lastQuadrant = -1;

            _trackedInput = string.Empty;
        }
    }


    private void OnGUI()
    {
        // Nothing is drawn outside the ten seconds after the show-all code, including before it is
        // first used.
        if (Time.time > _showCommandsUntil)
        {
            return;
        }

        DisplayQuadrants();
        DisplayAllCommandsOnScreen();
    }

    private void DisplayQuadrants()
    {
        GUIStyle guistyle = new GUIStyle();
        guistyle.fontSize = 150;

        float labelSize = 150;

        for (int i = 0; i < 4; i++)
        {
            // Odd i takes the right edge and i/2 == 1 takes the top, each pulled back 150 px from
            // the far edge; GUI y grows downward, so i=0 lands at (0, height-150), bottom-left,
            // matching GetQuadrantForPosition.
            float x = (i % 2) * Screen.width - (i % 2 * labelSize);
            float y = (1 - i / 2) * Screen.height - ((1 - i / 2) * labelSize);
            GUI.Label(new Rect(x, y, 100, 100), string.Empty + i, guistyle);

        }
    }

    private void DisplayAllCommandsOnScreen()
    {
        GUIStyle guistyle = new GUIStyle();
        guistyle.fontSize = 34;
        float topPad = 25;
        float lineHeight = 50;

        // Screen.width / 8 is integer division; on a 1920-wide screen columns are 240 px, patterns
        // start at column 1 spanning two columns and descriptions at column 4 spanning three.
        float column = Screen.width / 8;
        float lineInterval = lineHeight + 15;
        float height = lineHeight;
        float width = guistyle.fontSize * 15;

        // A 510x50 texture (font size 34 times 15, by the line height) is drawn behind each label;
        // one is created on every OnGUI pass and destroyed at its end.
        Texture2D tex = new Texture2D((int)width, (int)height, TextureFormat.RGB24, false);

        int line = 0;
        // Runs backwards so the newest code is on the top row and the two reserved codes come
        // last; rows are 65 px apart starting 25 px down.
        for (int i = _cheats.Count - 1; i >= 0; i--)
        {

            Rect lhsPos = new Rect(column * 1, topPad + (line) * lineInterval, column * 2, height);
            Rect rhsPos = new Rect(column * 4, topPad + (line) * lineInterval, column * 3, height);

            GUI.Label(lhsPos, tex);
            GUI.Label(rhsPos, tex);

            GUI.Label(lhsPos, _cheats[i].pattern, guistyle);
            GUI.Label(rhsPos, _cheats[i].description, guistyle);

            line++;
        }

        Destroy(tex);
    }

    /// <summary>
    /// Patterns can only ever match if they consist of the digits 0 to 3, since the trail holds
    /// nothing else; duplicates are not checked, so two entries with one pattern both fire.
    /// </summary>
    public void AddCommand(string in_pattern, Action in_handler, string in_description)
    {
        // Only the forward reserved pattern is refused once Awake has run; its reversed form can
        // still be added.
        if (in_pattern == SHOW_ALL_COMMANDS && _checkForReservedCommands)
        {
            Debug.LogError("CheatMaster - pattern is reserved, choose another: " + SHOW_ALL_COMMANDS);
            return;
        }

        //Fill in the command
        QuadCommands command = new QuadCommands();
        command.pattern = in_pattern;
        command.action = in_handler;
        command.description = in_description;

        //Add the command to the collection
        _cheats.Add(command);

        //Update shortest and longest pattern tracking
        if (in_pattern.Length > _longestPattern)
        {
            _longestPattern = in_pattern.Length;
        }

        if (in_pattern.Length < _shortestPattern)
        {
            _shortestPattern = in_pattern.Length;

        }
    }

    /// <summary>
    /// Divides by the half sizes and truncates, giving 0 or 1 per axis on screen; e.g. (1500, 300)
    /// on 1920x1080 gives x=1, y=0, quadrant 1.
    /// </summary>
    private int GetQuadrantForPosition(Vector2 in_position)
    {
        int quadrant = -1;

        int x = (int)(in_position.x / _screenHalfWidth);
        int y = (int)(in_position.y / _screenHalfHeight);

        quadrant = x + (y * 2);
        return quadrant;
    }

    private void ShowAllCommands()
    {
        // Opens the overlay for ten seconds from now; drawing the code again restarts the window.
        _showCommandsUntil = Time.time + 10f;
    }
}
