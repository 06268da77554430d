using UnityEngine;
using System.Xml;

// Conditional expression behavior tag

namespace StoryParsers
{

/// <para>@class 	IfParser							  				</para>
/// <para>@brief 	Conditional tag parsers.							</para>
/// 
/// @class IfParser
///
/// @details A tag class for checking the contents of saved variables and choosing
///          a node designation properly.
///
/// The first child of the tag holds the key, the operator and the expected value, in that order.
/// An expected value of "empty" matches an unset variable.
///

public class IfParser : MonoBehaviour
{
    public static bool debug = false;

    /// <summary>
    /// Holds one comparison; saved and expected values are both lowercased, so the test ignores
    /// case.
    /// </summary>
    private class ScriptCondition
    {
        public readonly string key;
        public readonly string operation;
        public readonly string savedValue;
        public readonly string expectedValue;

        /// <summary>
        /// Expects the first child to hold key, operator and value as its first three children;
        /// fewer throw.
        /// </summary>
        public ScriptCondition(XmlNode in_node)
        {
            key      = GetConditionKey(in_node);
            operation = GetConditionOperator(in_node);
            // A missing or empty variable reads as an empty string before HandleEmpty maps it, so
            // unset and empty compare the same way.
            savedValue = XmlUtils.HandleEmpty(GetSavedValue(key));
            expectedValue = XmlUtils.HandleEmpty(GetExpectedValue(GetConditionValue(in_node)));
        }

        private static string GetConditionKey(XmlNode in_node)
        {
            return in_node.ChildNodes[0].ChildNodes[0].InnerText;
        }

        private static string GetConditionOperator(XmlNode in_node)
        {
            return in_node.ChildNodes[0].ChildNodes[1].InnerText;
        }
        private static string GetConditionValue(XmlNode in_node)
        {
            return in_node.ChildNodes[0].ChildNodes[2].InnerText;
        }

        private static string GetSavedValue(string in_valueName)
        {
            string savedValue = null;
            if (SaveFile.variables.ContainsKey(in_valueName))
            {
                savedValue = SaveFile.variables[in_valueName];
            }

            return string.IsNullOrEmpty(savedValue) ? string.Empty : savedValue.ToLower();
        }

        private static string GetExpectedValue(string in_value)
        {
            // Expected undefined
            if (in_value == "empty")
            {
                in_value = null;
            }
            else if (string.IsNullOrEmpty(in_value))
            {
                // Expected empty string
                in_value = string.Empty;
            }
            else
            {
                // Expected value
                in_value = in_value.ToLower();
            }

            return in_value;
        }
    }

    // Parses the "if" condition, acting on the "iftrue" or "ifelse" child nodes.
    public static void ParseTag(XmlNode in_node)
    {
        // Stop skipping once a conditional is reached.
        if (DebugSettings.SkipUntilIf)
        {
            DebugSettings.SkipUntilIf = false;
        }

        // Gather our parameters from the XML tag.
        ScriptCondition condition = new ScriptCondition(in_node);

        if (debug)
        {
            Debug.Log("Key: " + condition.key + "\nOperator: " + condition.operation + "\nsavedValue: " + condition.savedValue + "\nexpectedValue: " + condition.expectedValue);
        }

        // "equals" is the only operator; any other logs an error and the story does not advance
        // from this tag.
        if ( condition.operation == "equals" )
        {
            var game = FindObjectOfType<GameController>();

            // Parse true / false branches
            XmlNode branchIfTrue = GetBranch(in_node, "iftrue");
            XmlNode branchIfFalse = GetBranch(in_node, "ifelse");

            // A missing branch is null, and ParseIfBranch then does nothing, so the story stops at
            // this tag.
            ParseIfBranch(game, (condition.savedValue == condition.expectedValue) ? branchIfTrue : branchIfFalse );

        }
        else
        {
            Debug.LogError("ERROR: Unrecognized conditional operator " + condition.operation);
        }
    }

    /// Extracts the two branches of our <if> tag.
    public static XmlNode GetBranch(XmlNode in_node, string in_branchName)
    {
        XmlNode someBranch = null;

        foreach (XmlNode child in in_node.ChildNodes)
        {
            // Only the first matching child that has content counts, and its first child is
            // returned as the branch.
            if (child.Name == in_branchName && child.ChildNodes.Count > 0)
            {
                someBranch = child.ChildNodes[0];
                break;
            }
        }

        return someBranch;
    }

    private static void ParseIfBranch(GameController in_game, XmlNode in_branch)
    {
        if (null != in_branch )
        {
            if ( in_branch.Name == "next" )
            {
                // Next points to a line of XML
                in_game.GoTo(in_branch.InnerText);

                // A numeric target is a line in the current script and needs an explicit advance;
                // a non-numeric target is a different file that GoTo loads.
                if ( NextBranchIsInCurrentScript(in_branch) )
                {
                    // We are staying in the same doc, so advance the story.
                    in_game.AdvanceStory();
                }
            }
            else
            {
                // Continue with the branch's own contents.
                var parser = in_game.gameObject.GetComponent<XMLStoryParser>();
                // Reading restarts at the start of the branch's container, so its tags run before
                // the story continues.
                parser.currentNode = (XmlElement)in_branch.ParentNode;
                parser.currentNodeIndex = 0;
                in_game.AdvanceStory();
            }
        }
    }

    private static bool NextBranchIsInCurrentScript(XmlNode in_branch)
    {
        // Only the success of the parse is used; the parsed number is ignored.
        int lineNumber;
        return int.TryParse(in_branch.InnerText, out lineNumber);
    }
}
}
