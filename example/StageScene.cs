using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

/// <summary>
/// The scene "StageScene" as the Unity scene holds it: its objects, their components and the
/// fields an inspector sets. Props are placed 40 units apart; notes and the guitar line start
/// above their activators and touch nothing at load.
/// </summary>
public static class StageScene
{
    public static void Register()
    {
        Host.RegisterScene("StageScene", Build);
    }

    private static GameObject Make(string name, GameObject parent, float x, float y, string tag = "Untagged")
    {
        GameObject g = new GameObject(name) { tag = tag };
        g.transform.parent = parent?.transform;
        g.transform.localPosition = new Vector3(x, y, 0f);
        return g;
    }

    private static void Box(GameObject g, float width, float height, bool trigger)
    {
        BoxCollider2D box = g.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
    }

    private static PlayableT Timeline(string name, GameState after)
    {
        return new PlayableT { name = name, stateAfterPlaying = after, asset = new PlayableAsset { name = name, duration = 1 } };
    }

    private static void Build()
    {
        AnimationCurve linear = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        GameManager gm = Make("GameManager", null, 0f, 0f).AddComponent<GameManager>();
        gm.acceleration = linear;
        gm.currentGameState = GameState.MAINMENU;
        gm.scoreManager = Make("ScoreManager", null, 0f, 0f).AddComponent<ScoreManager>();

        GameObject audio = Make("AudioManager", null, 0f, 0f);
        gm.audioManager = audio.AddComponent<AudioManager>();
        audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioSource>();
        GameObject effects = Make("Effects", audio, 0f, 0f);
        gm.audioManager.crowdNoises = effects.AddComponent<AudioSource>();
        gm.audioManager.crowdNoises.playOnAwake = true;
        gm.audioManager.soundCheck = effects.AddComponent<AudioSource>();
        gm.audioManager.UIClick = effects.AddComponent<AudioSource>();
        gm.audioManager.crowdWoo = effects.AddComponent<AudioSource>();
        gm.audioManager.crowdBoo = effects.AddComponent<AudioSource>();

        GameObject timeline = Make("Timeline", null, 0f, 0f);
        timeline.AddComponent<PlayableDirector>();
        gm.timelineManager = timeline.AddComponent<TimelineManager>();
        gm.timelineManager.playables = new[] { Timeline("Intro", GameState.STAGE), Timeline("Win", GameState.RESET), Timeline("Game Over", GameState.RESET) };

        gm.alienCamera = Make("Alien Camera", null, 0f, 0f).AddComponent<Camera>();
        gm.realCamera = Make("Real Camera", null, 0f, 0f).AddComponent<Camera>();
        gm.camaraGuitarra = Make("CM Guitarra", null, 0f, 0f).AddComponent<CinemachineVirtualCamera>();
        gm.camaraTeclado = Make("CM Teclado", null, 0f, 0f).AddComponent<CinemachineVirtualCamera>();

        // The keyboard: notes fall one beat (1.5 units) apart through the activator, one lane a key.
        gm.tecladoMinijuego = Make("Teclado", null, 20f, 0f);
        Box(Make("Activator", gm.tecladoMinijuego, 0f, 0f, "Activator"), 4f, 0.5f, false);
        Box(Make("Alert", gm.tecladoMinijuego, -1.5f, 3f, "Alert"), 0.8f, 0.2f, false);
        GameObject holder = Make("Notes", gm.tecladoMinijuego, 0f, 0f);
        holder.AddComponent<NoteScroller>().BPM = 90f;
        KeyCode[] keys = { KeyCode.A, KeyCode.S, KeyCode.K, KeyCode.L };
        for (int i = 0; i < 16; i++)
        {
            GameObject n = Make(i == 15 ? "Last_Note" : "Note " + (i + 1), holder, i % 4 - 1.5f, 4.5f + 1.5f * i);
            n.AddComponent<SpriteRenderer>();
            NoteObject note = n.AddComponent<NoteObject>();
            note.keyToPress = keys[i % 4];
            note.noteType = i == 2 ? "Long" : "Normal";
            Box(n, 0.8f, i == 2 ? 1.2f : 0.2f, true);
        }
        for (int i = 0; i < 4; i++)
        {
            GameObject k = Make("Key " + keys[i], gm.tecladoMinijuego, i - 1.5f, -1f);
            PianoKeyController key = k.AddComponent<PianoKeyController>();
            key.keyToPress = keys[i];
            key.defaultImage = new Sprite { name = "Key Up" };
            key.pressedImage = new Sprite { name = "Key Down" };
            k.AddComponent<SpriteRenderer>().sprite = key.defaultImage;
        }

        // The guitar: its line reaches the alert emitter before the activator.
        gm.guitarraMinijuego = Make("Guitarra", null, -20f, 0f);
        Box(Make("Activator", gm.guitarraMinijuego, 0f, 0f, "Activator"), 4f, 0.5f, false);
        GameObject line = Make("Line", gm.guitarraMinijuego, 0f, 12f);
        line.AddComponent<LineRenderer>();
        line.AddComponent<EdgeCollider2D>().isTrigger = true;
        line.AddComponent<LineScroller>().beatTempo = 90f;
        line.AddComponent<LineCollision>();
        for (int i = 0; i < 3; i++)
        {
            Make("Point " + (i + 1), line, i - 1f, i);
        }
        GameObject emitter = Make("AlertEmitter", gm.guitarraMinijuego, 0.8f, 6f);
        Box(emitter, 0.4f, 0.4f, false);
        AlertEmitter alert = emitter.AddComponent<AlertEmitter>();
        alert.tas = "Line";
        alert.alertInst = "guitarra";
        alert.alertGameState = GameState.GUITARRA;
        gm.guitarraMinijuego.AddComponent<TestScriptInput>();

        gm.personajes = new CharacterMoveConfirm[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject c = Make("Personaje " + (i + 1), null, 4f * i - 2f, 0f);
            c.AddComponent<Animator>();
            gm.personajes[i] = c.AddComponent<CharacterMoveConfirm>();
            gm.personajes[i].acceleration = linear;
            gm.personajes[i].timeAnimation = 0.5f;
        }

        GameObject menu = Make("Main Menu", null, 0f, 0f);
        gm.mainMenuCanvas = menu.AddComponent<CanvasGroup>();
        menu.AddComponent<Image>();
        ColorLerpUI pulse = menu.AddComponent<ColorLerpUI>();
        pulse.color1 = new Color(1f, 0f, 0f, 1f);
        pulse.color2 = new Color(0f, 0f, 1f, 1f);
        pulse.frequency = 1f;
        GameObject overlay = Make("Alerta", null, 0f, 0f);
        gm.alertaOverlay = overlay.AddComponent<CanvasGroup>();
        gm.alertaOverlay.alpha = 0f;
        gm.textoAlerta = Make("Texto Alerta", overlay, 0f, 0f).AddComponent<TMP_Text>();

        GameObject sound = Make("SoundManager", null, 0f, 0f);
        sound.AddComponent<SoundManagerScript>().audioSource = sound.AddComponent<AudioSource>();
    }
}
