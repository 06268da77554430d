/*
 * Static holder for a new character's gender, pronoun and name; Reset empties all three.
 */
using UnityEngine;
using System;

public static class NewCharacterDetails
{
    public static string gender;
    public static string pronoun;
    public static string name;

    public static void Reset()
    {
        gender          = String.Empty;
        pronoun         = String.Empty;
        name            = String.Empty;
    }
}
