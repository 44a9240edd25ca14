using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part: loads StageScene, then turns each typed line into key presses or frames and
/// prints one status line after it.
/// </summary>
public static class Program
{
    private static readonly string[] keys = { "leftArrow", "rightArrow", "enter", "escape", "a", "s", "k", "l" };

    public static void Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        StageScene.Register();
        Host.LoadScene("StageScene");
        Host.RunFrame();
        Status();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
            {
                Status();
            }
            else
            {
                Console.WriteLine("not understood: " + line);
            }
        }
    }

    private static bool Run(string[] words)
    {
        float x = 0f;
        float y = 0f;
        switch (words.FirstOrDefault())
        {
            case "down" when words.Length == 2 && keys.Contains(words[1]):
                Host.Press("<Keyboard>/" + words[1]);
                break;
            case "up" when words.Length == 2 && keys.Contains(words[1]):
                Host.Release("<Keyboard>/" + words[1]);
                break;
            case "stick" when words.Length == 3 && float.TryParse(words[1], out x) && float.TryParse(words[2], out y):
                Host.SetStick("<Gamepad>/leftStick", new Vector2(x, y));
                break;
            case "wait" when words.Length == 2 && float.TryParse(words[1], out x):
                Host.RunFrames(x);
                return true;
            case "play" when words.Length > 1 && GameManager.Instance:
                GameManager.Instance.timelineManager.Play(string.Join(' ', words.Skip(1)));
                break;
            default:
                return false;
        }
        Host.RunFrame();
        return true;
    }

    private static void Status()
    {
        GameManager gm = GameManager.Instance;
        if (!gm)
        {
            Console.WriteLine("loading StageScene");
            return;
        }
        Transform first = gm.personajes[0].transform;
        Console.WriteLine($"state {gm.currentGameState} | health {gm.scoreManager.health} {gm.scoreManager.currentStage}"
            + $" | side {gm.personajes[0].side} z {first.position.z:F2}"
            + $" | music {gm.audioManager.music[0].volume:F2} {gm.audioManager.music[1].volume:F2}"
            + $" | offset {gm.RenderTextureMat.GetFloat("_Offset"):F2} | alert {gm.alertaOverlay.alpha} {gm.textoAlerta.text}");
    }
}
