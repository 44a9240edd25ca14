/*
 * Drives StageScene through a test Host that loads scenes, runs frames and presses, releases or
 * sets input-system control paths. It then asserts on the GameManager singleton's state, input
 * maps, camera offset, audio, notes and score. Each test gets a freshly booted scene, with
 * GameManager.Instance cached in gm. The helpers build on each other: StartMinigame calls ToStage,
 * which plays the Intro timeline, and then taps a side arrow and enter. Parallel test runs are
 * switched off at assembly level because every test shares the static singletons and the Host.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the player on StageScene, as example/ builds it, and plays it with key presses
/// and frames.
/// </summary>
public class StageTests
{
    /// <summary>
    /// Manager of the latest boot. Boot overwrites it, and after a Win or Game Over reload it no
    /// longer matches GameManager.Instance, which some tests assert with NotSame.
    /// </summary>
    private GameManager gm;

    /// <summary>
    /// xUnit builds a new StageTests for every test, so every test begins from a freshly loaded
    /// scene on the main menu.
    /// </summary>
    public StageTests()
    {
        Boot();
    }

    private void Boot()
    {
        // A new player: the kept SoundManager of an earlier test is gone with its process.
        SoundManagerScript.Instance = null;
        StageScene.Register();
        Host.LoadScene("StageScene");
        // One frame runs before GameManager.Instance is read, so gm is taken after the scene's
        // first frame.
        Host.RunFrame();
        gm = GameManager.Instance;
    }

    /// <summary>
    /// Taps a key: press, one frame, release, one frame, so press and release each get a frame of
    /// their own. For example, "rightArrow" becomes the path "&lt;Keyboard&gt;/rightArrow".
    /// </summary>
    private static void Key(string key)
    {
        Host.Press("<Keyboard>/" + key);
        Host.RunFrame();
        Host.Release("<Keyboard>/" + key);
        Host.RunFrame();
    }

    /// <summary>
    /// Runs at most 2400 frames, checking done before each one, so a condition that already holds
    /// runs no frames. The final Assert fails the test if the condition never became true.
    /// </summary>
    private static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 2400 && !done(); i++)
        {
            Host.RunFrame();
        }
        Assert.True(done());
    }

    /// <summary>
    /// Starts a timeline by asset name and runs one frame so its first effects can be seen. An
    /// unknown name leaves playableAsset null, as AnUnknownTimelinePlaysNothing checks.
    /// </summary>
    private void Play(string timeline)
    {
        gm.timelineManager.Play(timeline);
        Host.RunFrame();
    }

    /// <summary>
    /// Intro reaches STAGE within RunFrames(1f), as TheIntroPlaysACutsceneThenTheStage shows, so
    /// 2.1 leaves margin for the music and the Stage map to be up.
    /// </summary>
    private void ToStage()
    {
        Play("Intro");
        Host.RunFrames(2.1f);
    }

    /// <summary>
    /// side is a key name: leftArrow leads to GUITARRA and rightArrow to TECLADO, as
    /// EnterStartsTheMinigameOfTheSide checks.
    /// </summary>
    private void StartMinigame(string side)
    {
        ToStage();
        Key(side);
        Key("enter");
    }

    /// <summary>
    /// Read fresh on every access, so destroyed notes drop out. Tests that watch one note disappear
    /// keep their own reference to it.
    /// </summary>
    private NoteObject[] Notes => gm.tecladoMinijuego.transform.GetComponentsInChildren<NoteObject>();

    /// <summary>
    /// The material's _Offset follows gm.cameraOffset once a frame has run, for example 0.25
    /// written and then 0.25 read.
    /// </summary>
    private float Offset => gm.RenderTextureMat.GetFloat("_Offset");

    [Fact]
    public void BootsToTheMainMenu()
    {
        Assert.Equal(GameState.MAINMENU, gm.currentGameState);
        Assert.Equal(new Vector3(20f, 15f, 0f), gm.tecladoMinijuego.transform.position);
        Assert.Equal(new Vector3(-20f, 15f, 0f), gm.guitarraMinijuego.transform.position);
        Assert.Equal(1f, gm.mainMenuCanvas.alpha);
        Assert.True(gm.mainMenuCanvas.interactable);
        Assert.True(gm.inputActions.UI.Get().enabled);
        Assert.False(gm.inputActions.Stage.Get().enabled || gm.inputActions.Guitarra.Get().enabled || gm.inputActions.Teclado.Get().enabled);
        Assert.Equal("AlienCamera", gm.alienCamera.targetTexture.name);
        Assert.Equal("RenderTex", gm.RenderTextureMat.name);
        // A frame runs before the read so that the material has taken the new cameraOffset.
        gm.cameraOffset = 0.25f;
        Host.RunFrame();
        Assert.Equal(0.25f, Offset);

        // Loaded again while the kept manager lives: the scene's new manager is a duplicate.
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("StageScene");
        // The second manager's duplicate check needs frames to run after the asynchronous load.
        Host.RunFrames(0.1f);
        Assert.Same(gm, GameManager.Instance);
        Assert.True(gm.inputActions.UI.Get().enabled);
    }

    [Fact]
    public void TheIntroPlaysACutsceneThenTheStage()
    {
        Play("Intro");
        Assert.Equal(GameState.CUTSCENE, gm.currentGameState);
        // Intro sets the offset to -1 at once, and the stage later brings it to -0.5.
        Assert.Equal(-1f, Offset);
        Assert.Equal(0f, gm.mainMenuCanvas.alpha);
        Assert.False(gm.inputActions.Stage.Get().enabled);
        Host.RunFrames(1f);
        Assert.Equal(GameState.STAGE, gm.currentGameState);
    }

    [Fact]
    public void TheStageStartsTheMusicAndRaisesTheProps()
    {
        // Crowd noise already plays from boot and stops once the stage music starts.
        Assert.True(gm.audioManager.crowdNoises.isPlaying);
        ToStage();
        Assert.All(gm.audioManager.music, m => Assert.True(m.isPlaying));
        Assert.False(gm.audioManager.crowdNoises.isPlaying);
        Assert.Equal(-0.5f, Offset, 3);
        Assert.True(gm.inputActions.Stage.Get().enabled);
        Assert.True(gm.canMinigame);
    }

    [Fact]
    public void ArrowsSlideTheCharactersAndCrossfadeTheMusic()
    {
        ToStage();
        // The right side puts every character at z 3.2 and the left side at -3.2. Volumes read {1,
        // 0} on the right and {0, 1} on the left, so the first music source goes with the right
        // side.
        Key("rightArrow");
        Host.RunFrames(0.5f);
        Assert.All(gm.personajes, p => Assert.Equal(StageSide.Right, p.side));
        Assert.All(gm.personajes, p => Assert.Equal(3.2f, p.transform.position.z, 3));
        Assert.Equal("MoveLeftRight", gm.personajes[0].GetComponent<Animator>().currentState);
        Assert.Equal(new[] { 1f, 0f }, gm.audioManager.music.Select(m => m.volume));
        Key("leftArrow");
        Host.RunFrames(0.5f);
        Assert.Equal(StageSide.Left, gm.personajes[1].side);
        Assert.Equal(-3.2f, gm.personajes[1].transform.position.z, 3);
        Assert.Equal(new[] { 0f, 1f }, gm.audioManager.music.Select(m => m.volume));
    }

    [Fact]
    public void EnterStartsTheMinigameOfTheSide()
    {
        StartMinigame("leftArrow");
        Host.RunFrames(1f);
        Assert.Equal(GameState.GUITARRA, gm.currentGameState);
        Assert.Equal((20, 0), (gm.camaraGuitarra.m_Priority, gm.camaraTeclado.m_Priority));
        Assert.Equal(new Vector3(-20f, 0f, 0f), gm.guitarraMinijuego.transform.position);
        Assert.Equal(1f, Offset, 3);
        Assert.True(gm.inputActions.Guitarra.Get().enabled && gm.inputActions.Teclado.Get().enabled);

        // Rebooting makes the keyboard half start from the menu rather than from inside the guitar
        // minigame. Camera priorities swap from 20/0 to 0/20, and the offset goes from 1 to 0.
        Boot();
        StartMinigame("rightArrow");
        Host.RunFrames(1f);
        Assert.Equal(GameState.TECLADO, gm.currentGameState);
        Assert.Equal((0, 20), (gm.camaraGuitarra.m_Priority, gm.camaraTeclado.m_Priority));
        Assert.Equal(new Vector3(20f, 0f, 0f), gm.tecladoMinijuego.transform.position);
        Assert.Equal(0f, Offset, 3);
        Assert.False(gm.inputActions.Guitarra.Get().enabled || gm.inputActions.Stage.Get().enabled);
    }

    [Fact]
    public void EscapeLeavesTheMinigameAndRaisesItsProp()
    {
        StartMinigame("rightArrow");
        Host.RunFrames(1f);
        // The state returns to STAGE within the tap itself, but the prop needs another span of
        // frames to rise back to y 15.
        Key("escape");
        Assert.Equal(GameState.STAGE, gm.currentGameState);
        Host.RunFrames(1f);
        Assert.Equal(new Vector3(20f, 15f, 0f), gm.tecladoMinijuego.transform.position);
    }

    [Fact]
    public void NotesScrollAndScoreHitsAndMisses()
    {
        // The holder is fetched while still on the menu, where it stays at y 0. Once the minigame
        // starts, it falls 1.5 per RunFrames(1f).
        Transform holder = gm.tecladoMinijuego.transform.GetComponentsInChildren<NoteScroller>()[0].transform;
        Host.RunFrames(1f);
        Assert.Equal(0f, holder.localPosition.y);
        StartMinigame("rightArrow");
        float y = holder.localPosition.y;
        Host.RunFrames(1f);
        Assert.Equal(y - 1.5f, holder.localPosition.y, 3);

        NoteObject[] notes = Notes;
        RunUntil(() => notes[0].presionable);
        Key("a");
        // Health starts at 50. Hitting the first note adds 5 to reach 55, and letting the second
        // pass unhit takes 5, back to 50.
        Assert.Equal(55, gm.scoreManager.health);
        // A destroyed Unity object converts to false, so this checks that the hit note was
        // destroyed.
        Assert.False(notes[0]);
        RunUntil(() => !notes[1]);
        Assert.Equal(50, gm.scoreManager.health);
    }

    [Fact]
    public void PianoKeysShowThePressedSpriteWhileHeld()
    {
        StartMinigame("rightArrow");
        PianoKeyController[] keys = gm.tecladoMinijuego.transform.GetComponentsInChildren<PianoKeyController>();
        Host.Press("<Keyboard>/k");
        Host.RunFrame();
        // Only the third key, in GetComponentsInChildren order, shows its pressed sprite while k
        // is held.
        Assert.Equal(new[] { false, false, true, false }, keys.Select(k => k.GetComponent<SpriteRenderer>().sprite == k.pressedImage));
        Host.Release("<Keyboard>/k");
        Host.RunFrame();
        Assert.All(keys, k => Assert.Same(k.defaultImage, k.GetComponent<SpriteRenderer>().sprite));
    }

    [Fact]
    public void MissingNotesLosesThenReloadsTheMenu()
    {
        StartMinigame("rightArrow");
        // With no input, notes pass until health reaches LOST. The characters then return to
        // m_Position, Game Over plays, and a reload brings a new manager with health back at 50.
        RunUntil(() => gm.scoreManager.currentStage == ScoreStages.LOST);
        Host.RunFrames(1f);
        Assert.All(gm.personajes, p => Assert.Equal(p.m_Position, p.transform.position));
        Host.RunFrames(1f);
        Assert.Equal(GameState.CUTSCENE, gm.currentGameState);
        Assert.Equal("Game Over", gm.timelineManager.timelinePlayer.playableAsset.name);
        Host.RunFrames(1.1f);
        Assert.NotSame(gm, GameManager.Instance);
        Assert.Equal(GameState.MAINMENU, GameManager.Instance.currentGameState);
        Assert.Equal(50, GameManager.Instance.scoreManager.health);
    }

    [Fact]
    public void TheLastNotePassingWins()
    {
        StartMinigame("rightArrow");
        // The extra 50 puts health at its cap of 100, leaving room for the notes missed before
        // Last_Note.
        gm.scoreManager.AddHealth(50);
        NoteObject last = Notes.Single(n => n.gameObject.name == "Last_Note");
        RunUntil(() => !last);
        Assert.Equal(GameState.CUTSCENE, gm.currentGameState);
        Assert.Equal("Win", gm.timelineManager.timelinePlayer.playableAsset.name);
        Host.RunFrames(1.1f);
        Assert.Equal(GameState.MAINMENU, GameManager.Instance.currentGameState);
    }

    [Fact]
    public void AlertsAskForAMinigameUntilItIsEntered()
    {
        Play("Intro");
        // The first alert wants TECLADO, and entering that minigame hides the overlay at once. The
        // next alert wants GUITARRA.
        RunUntil(() => gm.alertaOverlay.alpha == 1f);
        Assert.Equal("ALERTA SIGUE EL TECLADO", gm.textoAlerta.text);
        Assert.Equal(GameState.TECLADO, gm.wantedGameState);
        Key("rightArrow");
        Key("enter");
        Assert.Equal(0f, gm.alertaOverlay.alpha);
        RunUntil(() => gm.alertaOverlay.alpha == 1f);
        Assert.Equal("ALERTA SIGUE EL ACORDEON", gm.textoAlerta.text);
        Assert.Equal(GameState.GUITARRA, gm.wantedGameState);
        // Escape leaves the keyboard minigame for the stage first, because the arrows and enter
        // only pick a minigame from there.
        Key("escape");
        Key("leftArrow");
        Key("enter");
        Assert.Equal(0f, gm.alertaOverlay.alpha);
    }

    [Fact]
    public void TheGuitarLineScrollsAndTurnsGreenOnContact()
    {
        LineScroller line = gm.guitarraMinijuego.transform.GetComponentsInChildren<LineScroller>()[0];
        // The child "Rendered Line" carries the Line tag and a trigger EdgeCollider2D whose 3
        // points match the LineRenderer's 3 positions.
        Transform rendered = line.transform.GetComponentsInChildren<Transform>().Single(t => t.gameObject.name == "Rendered Line");
        Assert.True(rendered.CompareTag("Line") && rendered.GetComponent<EdgeCollider2D>().isTrigger);
        Assert.Equal(3, rendered.GetComponent<EdgeCollider2D>().points.Length);
        LineRenderer lineRenderer = line.GetComponent<LineRenderer>();
        Assert.Equal(3, lineRenderer.positionCount);

        ToStage();
        float y = line.transform.localPosition.y;
        Host.RunFrames(1f);
        Assert.Equal(y - 1.5f, line.transform.localPosition.y, 3);
        // canBePressed turns true and then false as the line scrolls past. While it is true, the
        // start colour is pure green with zero alpha.
        RunUntil(() => line.canBePressed);
        Assert.Equal(new Color(0f, 1f, 0f, 0f), lineRenderer.startColor);
        RunUntil(() => !line.canBePressed);
    }

    [Fact]
    public void TestScriptInputLogsKeysAndTheStick()
    {
        // Console.Out is redirected into log for the script's messages, and the finally block
        // restores it even if the steps throw.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            StartMinigame("leftArrow");
            Key("a");
            Key("s");
            // The stick value is logged with two decimals, for example (0.5, -1) as "(0.50,
            // -1.00)". It is reset to zero so the stick does not stay deflected.
            Host.SetStick("<Gamepad>/leftStick", new Vector2(0.5f, -1f));
            Host.RunFrame();
            Host.SetStick("<Gamepad>/leftStick", Vector2.zero);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("Pressed A", log.ToString());
        Assert.Contains("Pressed S", log.ToString());
        Assert.Contains("(0.50, -1.00)", log.ToString());
    }

    [Fact]
    public void TheMenuColourPulses()
    {
        // Over 0.3 the colour changes while its green channel stays at 0.
        UnityEngine.UI.Image image = gm.mainMenuCanvas.GetComponent<UnityEngine.UI.Image>();
        Color before = image.color;
        Host.RunFrames(0.3f);
        Assert.NotEqual(before, image.color);
        Assert.Equal(0f, image.color.g);
    }

    [Fact]
    public void MusicPausesAndTheKeptSoundManagerPlays()
    {
        ToStage();
        gm.audioManager.PauseGameAudio();
        Assert.All(gm.audioManager.music, m => Assert.False(m.isPlaying));
        gm.audioManager.StartGameAudio();
        Assert.All(gm.audioManager.music, m => Assert.True(m.isPlaying));

        // The sound manager outlives the Win reload, unlike GameManager, and PlaySound loads the
        // given clip into its audioSource and plays it.
        SoundManagerScript sound = SoundManagerScript.Instance;
        Play("Win");
        Host.RunFrames(1.1f);
        Assert.NotSame(gm, GameManager.Instance);
        Assert.Same(sound, SoundManagerScript.Instance);
        Assert.True(sound);
        AudioClip clip = new AudioClip();
        sound.PlaySound(clip);
        Assert.Same(clip, sound.audioSource.clip);
        Assert.True(sound.audioSource.isPlaying);
    }

    [Fact]
    public void MoveScreenEasesTheOffsetBack()
    {
        Play("Intro");
        // After Intro has set the offset to -1, MoveScreen eases it to -0.5 within 0.6.
        gm.MoveScreen();
        Host.RunFrames(0.6f);
        Assert.Equal(-0.5f, gm.cameraOffset, 3);
    }

    [Fact]
    public void HealthStaysInItsBoundsAndGradeChangesAreAnnounced()
    {
        ScoreManager score = gm.scoreManager;
        List<ScoreStages> announced = new List<ScoreStages>();
        score.OnStageChange.AddListener(announced.Add);
        // Health runs 50, 60, 61, 80, 81, then 100, with the 500 clamped at 100.
        foreach (int change in new[] { 10, 1, 19, 1, 500 })
        {
            score.AddHealth(change);
        }
        Assert.Equal(100, score.health);
        // Health runs 81, 41, 21, 20, 1, then 0, with the 500 clamped at 0. Eleven changes yield
        // six announcements, so a change that stays within a grade announces nothing.
        foreach (int change in new[] { 19, 40, 20, 1, 19, 500 })
        {
            score.TakeAwayHealth(change);
        }
        Assert.Equal(0, score.health);
        Assert.Equal(new[] { ScoreStages.GREAT, ScoreStages.PERFECT, ScoreStages.OK, ScoreStages.BAD, ScoreStages.ABYSMAL, ScoreStages.LOST }, announced);
    }

    [Fact]
    public void LongNotesPayForTheWholeHoldOnly()
    {
        // Reboots and waits for the long note to enter the activator; by then the earlier misses
        // have taken health from 50 to 40.
        NoteObject LongNote()
        {
            Boot();
            StartMinigame("rightArrow");
            NoteObject note = Notes.Single(n => n.noteType == "Long");
            RunUntil(() => note.presionable);
            Assert.Equal(40, gm.scoreManager.health);
            return note;
        }

        // Holding k pays 2 on press (42) and 5 more once the note is gone (47).
        NoteObject held = LongNote();
        Host.Press("<Keyboard>/k");
        Host.RunFrame();
        Assert.Equal(42, gm.scoreManager.health);
        RunUntil(() => !held);
        Assert.Equal(47, gm.scoreManager.health);

        // A tap costs 3 (40 to 37), and releasing early forfeits the hold payment.
        NoteObject released = LongNote();
        Key("k");
        Assert.Equal(37, gm.scoreManager.health);
        RunUntil(() => !released);
        Host.RunFrames(0.5f);
        Assert.Equal(37, gm.scoreManager.health);

        // An untouched long note costs 5 (35) and is destroyed.
        NoteObject missed = LongNote();
        Host.RunFrames(0.45f);
        Assert.Equal(35, gm.scoreManager.health);
        Assert.False(missed);
    }

    [Fact]
    public void KeysWithoutTheirNoteInTheActivatorChangeNothing()
    {
        StartMinigame("rightArrow");
        // "a" pressed with no note in the activator, and "s" pressed while only the first note is
        // there, both leave health at 50 and the note alive.
        Key("a");
        NoteObject first = Notes[0];
        RunUntil(() => first.presionable);
        Key("s");
        Assert.Equal(50, gm.scoreManager.health);
        Assert.True(first);
    }

    [Fact]
    public void EnterFromTheCentreStaysOnTheStage()
    {
        ToStage();
        Key("enter");
        Assert.Equal(GameState.STAGE, gm.currentGameState);
    }

    [Fact]
    public void AlertsForOtherNamesOrThePlayedInstrumentOnlyShowTheOverlay()
    {
        StartMinigame("rightArrow");
        // Entering a minigame straight from the menu leaves wantedGameState at MAINMENU.
        Assert.Equal(GameState.MAINMENU, gm.wantedGameState);
        string shown = gm.textoAlerta.text;
        // Names other than the two known instruments, and the instrument already being played,
        // only toggle the overlay's alpha; the text and wantedGameState stay unchanged.
        foreach (string inst in new[] { "bateria", "teclado" })
        {
            gm.AlertaToggle(false, inst);
            Assert.Equal(0f, gm.alertaOverlay.alpha);
            gm.AlertaToggle(true, inst);
            Assert.Equal(1f, gm.alertaOverlay.alpha);
            Assert.Equal(shown, gm.textoAlerta.text);
            Assert.Equal(GameState.MAINMENU, gm.wantedGameState);
        }
    }

    [Fact]
    public void AnUnknownTimelinePlaysNothing()
    {
        // An unknown name changes neither the state nor the player's asset, even after 1.1 of
        // frames.
        Play("Nada");
        Host.RunFrames(1.1f);
        Assert.Equal(GameState.MAINMENU, gm.currentGameState);
        Assert.Null(gm.timelineManager.timelinePlayer.playableAsset);
    }
}
