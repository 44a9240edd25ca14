/*
 * Runs the game's single persistent manager. It owns the shared input actions and moves the game
 * between menu, cutscene, stage, guitar, keyboard and reset states. Each state switch sets the
 * input maps, the Cinemachine camera priorities, the menu canvas and coroutines that ease a
 * screen-shader offset and move the minigame objects. Awake must record the minigame resting
 * positions before any switch, since the moves target them. Update pushes the offset into the
 * material every frame. A LOST score stage starts the game-over sequence, and the alert overlay
 * records a wanted state that clears once the player enters it.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using TMPro;


public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set to true only by STAGE; every other state that sets it turns it off.
    /// </summary>
    [HideInInspector]
    public bool canMinigame = true;
    public static GameManager Instance;

    [Header("Dependencias")]
    public ScoreManager scoreManager;
    public AudioManager audioManager; 
    public TimelineManager timelineManager;

    [Header("Cameras")]
    public Camera alienCamera;
    public RenderTexture alienCameraTex;
    public Camera realCamera;

    [Header("Cinemachine Cameras")]     
    public CinemachineVirtualCamera camaraGuitarra;
    public CinemachineVirtualCamera camaraTeclado;
    public GameState currentGameState;

    public PlayerControlActions inputActions;
    #region ShaderScreen
    [Header("Render Material")]
    public Material RenderTextureMat;
    /// <summary>
    /// Shared easing curve for both the shader-offset and position coroutines, sampled with
    /// progress from 0 to 1.
    /// </summary>
    public AnimationCurve acceleration;
    public float cameraOffset = -0.5f;
    /// <summary>
    /// The only running offset coroutine that state switches can stop; routines started by
    /// MoveScreen are not stored here.
    /// </summary>
    private Coroutine routineCamera;
    #endregion

    #region MoveObjects
    [Header("Minijuegos Objetos")]
    public GameObject tecladoMinijuego;
    /// <summary>
    /// Public but overwritten in Awake with the object's scene position, so inspector values are
    /// lost.
    /// </summary>
    public Vector3 teclado_mPosition;
    public Vector3 teclado_upPosition;

    public GameObject guitarraMinijuego;


    private Vector3 guitarra_mPosition;
    private Vector3 guitarra_upPosition;

    #endregion

    #region gameOver
    public CharacterMoveConfirm[] personajes; 
    #endregion

    #region Interface
    [Header("UI")]
    public CanvasGroup mainMenuCanvas;

    public TMP_Text textoAlerta;
    public CanvasGroup alertaOverlay;
    public float alertaYThreshold;
    /// <summary>
    /// wantedGameState is only meaningful while this is set; MAINMENU is used as the cleared value.
    /// </summary>
    public bool alertaActiva = false;
    [HideInInspector]
    public GameState wantedGameState;

    #endregion

    /// <summary>
    /// The first instance is kept across scene loads. A later duplicate is destroyed and goes no
    /// further, so it neither switches state nor subscribes.
    /// </summary>
    protected void Awake()
    {
        if (!Instance)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        
        // Created before SwitchGameState, which enables and disables maps on this instance.
        inputActions = new PlayerControlActions();
        inputActions.Enable();
        this.SetPositionsMinigames();
        // When the timeline is set to play at once, the initial state is not applied here.
        if (!this.timelineManager.playAsap)
        {
            this.SwitchGameState(currentGameState);
        }
        this.scoreManager.OnStageChange.AddListener(GameOverRoutine);

        // Update calls SetFloat on this loaded material every frame, so the resource must exist.
        alienCameraTex = Resources.Load<RenderTexture>("AlienCamera");
        RenderTextureMat = Resources.Load<Material>("RenderTex");
        
        alienCamera.targetTexture = null;
        alienCamera.targetTexture = alienCameraTex;
    }

    /// <summary>
    /// Stores each object's scene position as its minigame position and lifts it 15 units, e.g. (2,
    /// 1, 0) becomes (2, 16, 0), so both start hidden above.
    /// </summary>
    private void SetPositionsMinigames()
    {
        Vector3 upOffset = new Vector3(0f, 15f, 0f);
        this.teclado_mPosition = this.tecladoMinijuego.transform.position;
        this.teclado_upPosition = this.teclado_mPosition + upOffset;

        this.guitarra_mPosition = this.guitarraMinijuego.transform.position;
        this.guitarra_upPosition = this.guitarra_mPosition + upOffset;

        this.guitarraMinijuego.transform.position = this.guitarra_upPosition;
        this.tecladoMinijuego.transform.position = this.teclado_upPosition;

    }

    public void OnDestroy()
    {
        // A destroyed duplicate never got here, so it must not dispose the shared actions or clear
        // the singleton.
        if (Instance == this)
        {
            inputActions.Dispose();
            Instance = null;
        }
    }
    public void AlertaToggle(bool on, string inst)
    {
        // When the player is already in the named instrument's state, the overlay still shows but
        // the text and wanted state are left as they were.
        if (on)
        {
            this.alertaActiva = true;
            this.alertaOverlay.alpha = 1f;


            if (inst == "teclado" && this.currentGameState != GameState.TECLADO)
            {
                textoAlerta.SetText("ALERTA SIGUE EL TECLADO");
                this.wantedGameState = GameState.TECLADO;
                return;
            }
            else if (inst == "guitarra" && this.currentGameState != GameState.GUITARRA)
            {
                textoAlerta.SetText("ALERTA SIGUE EL ACORDEON");
                this.wantedGameState = GameState.GUITARRA;
                return;
            }
        }
        else
        {
            this.alertaActiva = false;
            this.alertaOverlay.alpha = 0;
        }

    }


    public PlayerControlActions GetInputActions()
    {
        
        // Lets callers that run before Awake, or after OnDestroy disposed the set, still get an
        // enabled action set.
        if (inputActions == null)
        {
            inputActions = new PlayerControlActions();
            inputActions.Enable();
        }

        return inputActions;
    }

    public void Update()
    {
        // Coroutines only change cameraOffset; this is where the value reaches the shader.
        RenderTextureMat.SetFloat("_Offset", this.cameraOffset);
    }

    public void SwitchGameState(GameState gs)
    {
        switch (gs)
        {
            case GameState.MAINMENU:
                this.canMinigame = false;
                // Both virtual cameras at priority 0 leave the view to whichever camera
                // Cinemachine ranks next; 20 in the instrument states puts that camera in front.
                this.camaraGuitarra.m_Priority = 0;
                this.camaraTeclado.m_Priority = 0;

                inputActions.Stage.Disable();
                inputActions.Guitarra.Disable();
                inputActions.Teclado.Disable();

                inputActions.UI.Enable();

                this.mainMenuCanvas.alpha = 1f;
                this.mainMenuCanvas.interactable = true;
                break;
            case GameState.CUTSCENE:
                this.canMinigame = false;
                this.camaraGuitarra.m_Priority = 0;
                this.camaraTeclado.m_Priority = 0;

                inputActions.Stage.Disable();
                inputActions.Guitarra.Disable();
                inputActions.Teclado.Disable();

                // Set directly, without stopping a running offset routine.
                this.cameraOffset = -1f;
                this.mainMenuCanvas.alpha = 0f;
                this.mainMenuCanvas.interactable = false;
                break;
            case GameState.STAGE:
                this.mainMenuCanvas.alpha = 0f;
                this.mainMenuCanvas.interactable = false;
                this.canMinigame = true;
                this.camaraGuitarra.m_Priority = 0;
                this.camaraTeclado.m_Priority = 0;


                inputActions.Stage.Enable();
                inputActions.Guitarra.Disable();
                inputActions.Teclado.Disable();

                // Stopped first so two offset routines do not ease cameraOffset toward different
                // targets.
                if (this.routineCamera != null)
                {
                    StopCoroutine(routineCamera);
                    routineCamera = null;
                }
                this.audioManager.StartGameAudio();
                this.audioManager.crowdNoises.Stop();
                routineCamera = StartCoroutine(MoveScreenShader(-0.5f, 1f));
                // Lifts both minigame objects back to the positions stored in
                // SetPositionsMinigames.
                StartCoroutine(MovePosition(this.tecladoMinijuego, this.teclado_upPosition, 1f));
                StartCoroutine(MovePosition(this.guitarraMinijuego, this.guitarra_upPosition, 1f));
                break;
            case GameState.GUITARRA:
                this.canMinigame = false;
                this.camaraGuitarra.m_Priority = 20;
                this.camaraTeclado.m_Priority = 0;


                inputActions.Guitarra.Enable();
                // Unlike TECLADO, this state enables both the guitar and keyboard maps.
                inputActions.Teclado.Enable();
                inputActions.Stage.Disable();

                if (this.routineCamera != null)
                {
                    StopCoroutine(routineCamera);
                    routineCamera = null;
                }
                // Entering the state the alert asked for hides the overlay and clears the request.
                if (this.wantedGameState == GameState.GUITARRA)
                {
                    this.AlertaToggle(false, "guitarra");
                    this.wantedGameState = GameState.MAINMENU;
                }
                routineCamera = StartCoroutine(MoveScreenShader(1f, 1f));
                StartCoroutine(MovePosition(this.guitarraMinijuego, this.guitarra_mPosition, 1f));
                break;
            case GameState.TECLADO:
                this.canMinigame = false;
                this.camaraGuitarra.m_Priority = 0;
                this.camaraTeclado.m_Priority = 20;


                inputActions.Teclado.Enable();
                inputActions.Guitarra.Disable();
                inputActions.Stage.Disable();

                if (this.routineCamera != null)
                {
                    StopCoroutine(routineCamera);
                    routineCamera = null;
                }
                if (this.wantedGameState == GameState.TECLADO)
                {
                    this.AlertaToggle(false, "teclado");
                    this.wantedGameState = GameState.MAINMENU;
                }
                routineCamera = StartCoroutine(MoveScreenShader(0f, 1f));
                StartCoroutine(MovePosition(this.tecladoMinijuego, this.teclado_mPosition, 1f));
                break;
            case GameState.RESET:
                // Destroying this runs OnDestroy, which clears Instance, so the reloaded scene's
                // manager can take the singleton.
                Destroy(this.gameObject);
                SceneManager.LoadSceneAsync("StageScene");
                break;



        }
        // Recorded after the switch for every state, RESET included.
        currentGameState = gs;

    }


    public void WinRoutine()
    {
        this.timelineManager.Play("Win");
    }

    public void MoveScreen()
    {
        // Not stored in routineCamera, so a later state switch cannot stop it and it may run
        // alongside another offset routine.
        StartCoroutine(MoveScreenShader(-0.5f, 0.6f));
    }
    /// <summary>
    /// Progress i grows by deltaTime/time, so with time 1 at 50 fps it takes about 50 frames. Each
    /// frame lerps from the current offset, not the start, by the curve value. For example, a curve
    /// value of 0.5 moves the offset from -0.5 halfway toward 1, to 0.25. The offset ends exactly
    /// on the target only if the curve reaches 1.
    /// </summary>
    private IEnumerator MoveScreenShader(float desired, float time)
    {
        float i = 0f;
        float rate = 1f / time;
        
        while (i < 1f)
        {
            i += Time.deltaTime * rate;

            this.cameraOffset = Mathf.Lerp(this.cameraOffset, desired, acceleration.Evaluate(i));
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// Uses the same compounding eased lerp as MoveScreenShader, applied to a transform. It is
    /// untracked, so two moves on the same object can overlap.
    /// </summary>
    private IEnumerator MovePosition(GameObject obj, Vector3 desiredPosition, float time)
    {
        float i = 0f;
        float rate = 1f / time;

        while (i < 1f)
        {
            i += Time.deltaTime * rate;
            obj.transform.position = Vector3.Lerp(obj.transform.position, desiredPosition, acceleration.Evaluate(i));
            Debug.Log(i);
            yield return null;
        }
        yield return null;
    }
    #region GameOver

    public void GameOverRoutine(ScoreStages s)
    {
        // Other score stages are ignored.
        if (s == ScoreStages.LOST)
        {
            StartCoroutine(GameOverCoroutine());
         
        }
    }

    private IEnumerator GameOverCoroutine()
    {
        foreach (CharacterMoveConfirm personaje in this.personajes)
        {
            // Started on this manager, so the character moves stop if this object is destroyed or
            // disabled.
            StartCoroutine(personaje.MoveCharacter(personaje.m_Position, personaje.timeAnimation));
        }
        // Gives the characters time to move before the game-over timeline plays.
        yield return new WaitForSeconds(2f);

        this.timelineManager.Play("Game Over");


        yield return null;
    }
    #endregion
}
