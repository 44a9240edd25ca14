using UnityEngine;

/// <summary>
/// Declared from best grade to worst, with LOST last.
/// </summary>
public enum ScoreStages // your custom enumeration
{
    PERFECT,
    GREAT,
    OK,
    BAD,
    ABYSMAL,
    LOST
};
