/*
 * Scores one falling note against the shared keyboard input actions. A note becomes pressable once
 * it enters an Activator trigger. Pressing the matching key scores a Normal note and destroys it,
 * while a Long note must be held until it leaves the Activator. A Long note has 0.4 seconds after
 * entering to be pressed, and releasing it early or missing it costs health. Leaving the Activator
 * also ends the note, and a note named Last_Note starts the win routine.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class NoteObject : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    private PlayerControlActions inputActions;

    public bool presionable;
    public string noteType;
    public KeyCode keyToPress;
    public AudioClip monkeySound;
    public AudioClip bubbleSound;

    private bool keyBeingPressed;

    private bool failedFlag = false;
    private bool correctFlag = false;

    private float timer;
    private bool timerActive;

    void Start()
    {
        // Every note subscribes to all four key actions and filters in its handlers by comparing
        // keyToPress with the action's name.
        inputActions = GameManager.Instance.inputActions;

        inputActions.Teclado.A.started += GetKeyDown;
        inputActions.Teclado.S.started += GetKeyDown;
        inputActions.Teclado.K.started += GetKeyDown;
        inputActions.Teclado.L.started += GetKeyDown;

        inputActions.Teclado.A.canceled += GetKeyUp;
        inputActions.Teclado.S.canceled += GetKeyUp;
        inputActions.Teclado.K.canceled += GetKeyUp;
        inputActions.Teclado.L.canceled += GetKeyUp;

        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// The input actions come from GameManager and outlive the note, so the handlers are removed
    /// here to stop a disabled or destroyed note from reacting to key events.
    /// </summary>
    private void OnDisable()
    {
        inputActions.Teclado.A.started -= GetKeyDown;
        inputActions.Teclado.S.started -= GetKeyDown;
        inputActions.Teclado.K.started -= GetKeyDown;
        inputActions.Teclado.L.started -= GetKeyDown;

        inputActions.Teclado.A.canceled -= GetKeyUp;
        inputActions.Teclado.S.canceled -= GetKeyUp;
        inputActions.Teclado.K.canceled -= GetKeyUp;
        inputActions.Teclado.L.canceled -= GetKeyUp;
    }

    // Update is called once per frame
    void Update()
    {
        if (timerActive)
        {
            timer += Time.deltaTime;

            // A Long note that enters the Activator and is not pressed within 0.4 seconds counts
            // as missed: it loses 5 health and the note is removed.
            if (timer > 0.4f)
            {
                presionable = false;

                failedFlag = true;

                GameManager.Instance.scoreManager.TakeAwayHealth(5);

                Destroy(gameObject);
                timer = 0;
                timerActive = false;
            }
        }
    }

    public void GetKeyDown(InputAction.CallbackContext ctx)
    {
        // The KeyCode's name must equal the action's name; for example, KeyCode.A matches the
        // action named A.
        if (keyToPress.ToString() == ctx.action.name)
        {
            if (presionable)
            {
                if (this.noteType == "Normal")
                {
                    correctFlag = true;

                    GameManager.Instance.scoreManager.AddHealth(5);

                    Destroy(gameObject);
                }
                else if (this.noteType == "Long")
                {
                    GameManager.Instance.scoreManager.AddHealth(2);

                    // Stopping the timer here keeps Update from failing a note that was pressed in
                    // time.
                    timerActive = false;
                    timer = 0;
                    keyBeingPressed = true;

                    spriteRenderer.color = Color.white;
                }
            }
        }
    }

    public void GetKeyUp(InputAction.CallbackContext ctx)
    {
        if (keyToPress.ToString() == ctx.action.name)
        {
            // Releasing a held Long note before it exits fails it, and failedFlag tells the exit
            // handler to skip any further scoring.
            if (noteType == "Long")
            {
                if (this.keyBeingPressed)
                {
                    this.presionable = false;
                    failedFlag = true;

                    GameManager.Instance.scoreManager.TakeAwayHealth(5);

                    Destroy(gameObject);
                }

            }
        }
        
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Activator")
        {
            presionable = true;
        }

        if(this.noteType == "Long")
        {
            if (collision.tag == "Activator")
            {
                this.timerActive = true;
            }
        }

        if(collision.tag == "Alert")
        {
            GameManager.Instance.AlertaToggle(true, "teclado");
        }


    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Activator")
        {
            if (gameObject.name == "Last_Note")
            {
                GameManager.Instance.WinRoutine();
            }

            // A Normal note that passes through without a correct press costs 5 health.
            if (this.noteType == "Normal")
            {

                if (!correctFlag)
                {
                    GameManager.Instance.scoreManager.TakeAwayHealth(5);
                }
                presionable = false;
                Destroy(gameObject);
            }
            else if (this.noteType == "Long")
            {
                // A Long note held through the overlap earns 5 more on top of the 2 for the press.
                // One that was never pressed and has not already failed loses 5.
                if (keyBeingPressed & !failedFlag)
                {
                    GameManager.Instance.scoreManager.AddHealth(5);
                    
                    keyBeingPressed = false;
                }
                else
                {
                    if (!failedFlag)
                    {
                        GameManager.Instance.scoreManager.TakeAwayHealth(5);
                    } 
                }
                presionable = false;
                Destroy(this.gameObject);
                this.timer = 0;
            }
        }
    }
}
