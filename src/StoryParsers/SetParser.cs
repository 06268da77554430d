using UnityEngine;
using System.Xml;

// Script to set a variable

namespace StoryParsers
{

/// <para>@class 	SetParser							  				</para>
/// <para>@brief 	Sets a key's value.									</para>
/// 
/// @class SetParser
///
/// @details A tag to stove a key's value.
///
/// <set>
/// 	<key>iftrue.int</key>
/// 	<value>1</value>
/// </set>
/// 
/// That is to say the int value after iftrue is 1.
///

public class SetParser : MonoBehaviour
{
	public static bool debug = false;

    // Sets a dictionary element (name and value tag children) to a saved string.
    public static void ParseTag(XmlNode in_node)
    {
        // Reaching a set tag ends the skip-until-set debug mode.
        if (DebugSettings.SkipUntilSet)
        {
            DebugSettings.SkipUntilSet = false;
        }

        ScriptVariable setter = ParseScriptVariable(in_node);

		if (debug) DebugUtils.Log ("[SetParser] " + in_node.OuterXml + "watch: " + in_node.Name
            + "\n Changing variable '" + setter.name
            + "' from: " + setter.oldValue
            + " to: " + setter.newValue, DebugSettings.VerboseDebugging);

        var game = FindObjectOfType<GameController>();

        // Indexer assignment adds the key or overwrites it, so repeated sets keep the last value.
        SaveFile.variables[setter.name] = setter.newValue;
        UpdateDebugTool(setter, game);

        game.AdvanceStory();
    }

    private class ScriptVariable
    {
        public string name;
        public string newValue;
        public string oldValue;
    }

    private static ScriptVariable ParseScriptVariable( XmlNode in_node )
    {
        ScriptVariable setter = new ScriptVariable();

        setter.name = XmlUtils.GetStringValue(in_node, "key");
        // HandleEmpty is applied here as in IfParser, so a stored value compares the same way a
        // condition expects.
        setter.newValue = XmlUtils.HandleEmpty(XmlUtils.GetStringValue(in_node, "value"));

        // The old value is used only for the debug message; a missing key shows the HandleEmpty
        // form of "empty".
        setter.oldValue = SaveFile.variables.ContainsKey(setter.name) ? SaveFile.variables[setter.name] : XmlUtils.HandleEmpty("empty");

        return setter;
    }

    /// <summary>
    /// Shows the change in the debug tool, initializing the field list once and reusing a field for
    /// a known name.
    /// </summary>
    private static void UpdateDebugTool( ScriptVariable in_variable, GameController in_game )
    {
        // Display in debug area
        SharedUI.DisplayDebugStatus(in_variable.name + " = " + in_variable.newValue + " (was " + (string.IsNullOrEmpty(in_variable.oldValue) ? "undefined" : in_variable.oldValue) + ")", 
                                    in_game.debugTool.variableDebugDisplay );

        // Get debug var field populator
        var populator = in_game.debugTool.variableDebugContent.GetComponent<PopulateDebugVarFields>();

        // Init
        if (! populator.initialized)
        {
            populator.InitializeContent();
        }

        // Store new value in debug display
        if( populator.definedVariables.ContainsKey(in_variable.name))
        {
            populator.definedVariables[in_variable.name].text = in_variable.newValue;
        }
        else
        {
            populator.CreateDebugVariableField(in_variable.name, in_variable.newValue);
        }
    }
}
}
