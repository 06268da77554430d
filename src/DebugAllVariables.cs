/*
 * Seeds the shared save variables with a fixed list of story variable names, so each exists in
 * SaveFile.variables before the story sets it. AddAllVariablesIfNeeded walks the table and adds
 * only missing names, with string.Empty as the value, leaving any value already loaded from a save
 * in place. The static _added flag turns later calls into no-ops. If the variables are cleared
 * afterwards, for example by loading a save, this class does not add the names again.
 */
using System.Collections.Generic;

public class DebugAllVariables
{
    /// <summary>
    /// Static, so it lasts for the whole run regardless of scenes; it is set only after a full pass
    /// over the table.
    /// </summary>
    private static bool _added = false;
    /// <summary>
    /// Keys grouped as clue and event variables and per-episode choice trackers; each value is the
    /// default copied into the save when that key is missing.
    /// </summary>
    private static readonly Dictionary<string, string> ALL_VARIABLE_NAMES = new Dictionary<string, string>()
    {
        //Clue variables
        { "gl_clue_abbymarceldate", string.Empty },
        { "gl_event_day2lunch", string.Empty },
        { "gl_event_day2smoke", string.Empty },
        { "gl_event_day3date", string.Empty },
        { "gl_hj_bathroom", string.Empty },
        { "gl_hj_lockermorn", string.Empty },
        { "gl_hj_lunch", string.Empty },
        { "gl_hj_stairwell", string.Empty },

        // Player choice tracking
        { "ep2_d1_confirm", string.Empty },
        { "ep2_d1_invite", string.Empty },
        { "ep2_d1_sabotage", string.Empty },
        { "ep2_d2_didokay", string.Empty },
        { "ep2_d2_notebook", string.Empty },
        { "ep2_d2_shared", string.Empty },
        { "ep2_d2_talkabby", string.Empty },
        { "ep2_d2_talkjane", string.Empty },
        { "ep2_d3_invite", string.Empty },
        { "ep2_d4_npcreview", string.Empty },
        { "ep2_d4_phonenum", string.Empty },
        { "ep2_d4_plyreview", string.Empty },
        { "ep2_d4_saydate", string.Empty },
        { "ep2_d4_thinkdate", string.Empty },
        { "ep2_d5_accused", string.Empty },
        { "ep2_d5_conflict1", string.Empty },
        { "ep2_d5_conflict2", string.Empty },
        { "ep2_d5_relations", string.Empty },
        { "ep3_d1_dateromance", string.Empty },
        { "ep3_d1_manipcolin", string.Empty },
        { "ep3_d1_replyabby", string.Empty },
        { "ep3_d1_replycolin", string.Empty },
        { "ep3_d1_replymarcel", string.Empty },
        { "ep3_d1_replynora", string.Empty },
        { "ep3_d1_replyturkey", string.Empty },
        { "ep3_d2_dancedrama", string.Empty },
        { "ep3_d2_dancegossip", string.Empty },
        { "ep3_d2_goingsteady", string.Empty },
        { "ep4_d1_civilwar", string.Empty },
        { "ep4_d1_date", string.Empty },
        { "ep4_d2_fightfeels", string.Empty },
        { "ep4_d2_sassy", string.Empty },
        { "ep5_d1_kissem", string.Empty },
        { "ep5_d2_kissdate", string.Empty },
        { "ep6_d2_breakup", string.Empty },
        { "ep6_d2_breakupfeels", string.Empty },
        { "ep6_d2_discussabby", string.Empty },
        { "ep6_d2_discussmarcel", string.Empty },
        { "ep6_d2_emcrush", string.Empty },
        { "ep6_d3_fight", string.Empty },
        { "ep7_d1_kissnora", string.Empty },
        { "ep7_d1_noracrush", string.Empty },
        { "ep7_d2_tellabby", string.Empty },
        { "ep7_d2_visit", string.Empty },
        { "ep7_d3_backtogether", string.Empty },
        { "ep8_d1_findabbycolin", string.Empty },
        { "ep8_d1_findem", string.Empty },
        { "ep8_d1_findmarcel", string.Empty },
        { "ep9_d1_instalike", string.Empty },
        { "ep9_d1_msgmarcel", string.Empty },
        { "ep9_d3_hannadate", string.Empty },
        { "ep9_d3_hannamovie", string.Empty },
    };

    /// <summary>
    /// Loading a save clears SaveFile.variables, so names seeded before a load are lost and,
    /// because of _added, not seeded again by a later call.
    /// </summary>
    public static void AddAllVariablesIfNeeded()
    {
        if (!_added)
        {
            foreach (string name in ALL_VARIABLE_NAMES.Keys)
            {
                // Existing keys are skipped, so a value read from a save file is never replaced by
                // the default.
                if (!SaveFile.variables.ContainsKey(name))
                {
                    SaveFile.variables.Add(name, ALL_VARIABLE_NAMES[name]);
                }
            }
            // Set after the loop, so only a call that finished the whole table blocks later ones.
            _added = true;
        }
    }
}
