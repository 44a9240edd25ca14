/*
 * Names the modes the game switches between, such as cutscene or stage.
 */
using UnityEngine;

public enum GameState
{
    MAINMENU,
    CUTSCENE,
    PAUSE,
    STAGE,
    GUITARRA,
    TECLADO,
    RESET
}
