using UnityEngine;

/// <summary>
/// Underlying values follow declaration order: Left 0, Right 1, Center 2.
/// </summary>
public enum StageSide // your custom enumeration
{
    Left,
    Right,
    Center
};
