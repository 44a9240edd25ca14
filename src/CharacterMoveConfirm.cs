/*
 * Moves the stage character between a left spot and a right spot on input, and opens or leaves the
 * guitar and keyboard minigames through GameManager. OnEnable records the start position and the
 * two target spots, then subscribes the handlers. OnDisable removes the same handlers. A move
 * changes side, starts the matching music crossfade in AudioManager, and slides the character with
 * a coroutine. Confirm then uses side to choose which minigame state to enter.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

public class CharacterMoveConfirm : MonoBehaviour
{
    private PlayerControlActions inputActions;

    private Vector3 leftOffset;
    public StageSide side = StageSide.Center;
    private Vector3 rightOffset;

    public Vector3 m_Position;

    private Animator anim;

    private Coroutine activeCoroutine;

    public AnimationCurve acceleration;

    public float timeAnimation;

    private void OnEnable()
    {
        anim = GetComponent<Animator>();

        // Both spots are fixed 3.2 units along z from wherever the character stands when it is
        // enabled. Moving right twice therefore stays at the same spot and does not go further.
        m_Position = transform.position;

        leftOffset = new Vector3(transform.position.x, transform.position.y, transform.position.z - 3.2f);
        rightOffset = new Vector3(transform.position.x, transform.position.y, transform.position.z + 3.2f);

        // GameManager.Instance must already exist when this runs, because the handlers are
        // attached right away.
        inputActions = GameManager.Instance.GetInputActions();
        SubscribeMethods();
    }


    public void SetToInitialPositions()
    {
        transform.position = m_Position;
    }

    private void SubscribeMethods()
    {
        inputActions.Stage.StageRight.started += MoveCharaTowards;
        inputActions.Stage.StageLeft.started += MoveCharaTowards;
        inputActions.Stage.Confirm.started += ConfirmMinigame;
        inputActions.Guitarra.Exit.started += ExitMinigame;
        inputActions.Teclado.Exit.started += ExitMinigame;
    }

    private void OnDisable()
    {
        // These remove exactly the handlers that SubscribeMethods added, so a disabled character
        // no longer reacts to shared input.
        inputActions.Stage.StageRight.started -= MoveCharaTowards;
        inputActions.Stage.StageLeft.started -= MoveCharaTowards;
        inputActions.Stage.Confirm.started -= ConfirmMinigame;
        inputActions.Guitarra.Exit.started -= ExitMinigame;
        inputActions.Teclado.Exit.started -= ExitMinigame;
    }

    public void ExitMinigame(InputAction.CallbackContext ctx)
    {
        // Exit only leads back to STAGE from GUITARRA or TECLADO. In any other state the input is
        // ignored.
        switch (GameManager.Instance.currentGameState)
        {
            case GameState.GUITARRA:
                GameManager.Instance.SwitchGameState(GameState.STAGE);
                break;
            case GameState.TECLADO:
                GameManager.Instance.SwitchGameState(GameState.STAGE);
                break;
        }
    }
    public void ConfirmMinigame(InputAction.CallbackContext ctx)
    {
        if (GameManager.Instance.canMinigame)
        {
            // At Center neither case matches, so Confirm does nothing until the character has
            // moved to one side.
            switch (side)
            {
                case StageSide.Left:
                    GameManager.Instance.SwitchGameState(GameState.GUITARRA);
                    break;

                case StageSide.Right:
                    GameManager.Instance.SwitchGameState(GameState.TECLADO);
                    break;
            }
        }
        
    }

    public void MoveCharaTowards(InputAction.CallbackContext ctx)
    {
        Debug.Log("Moving Character");
        // Any action not named StageRight is treated as StageLeft. Right turns up music[0] and
        // left turns up music[1].
        if (ctx.action.name == "StageRight")
        {
            GameManager.Instance.audioManager.SwitchGroup(false);
            side = StageSide.Right;
            // Stopping the running slide first means two coroutines never drive the position
            // against each other.
            if (activeCoroutine != null)
            {
                StopCoroutine(activeCoroutine);
                activeCoroutine = null;
            }

            activeCoroutine = StartCoroutine(MoveCharacter(rightOffset, timeAnimation));
        }
        else
        {
            GameManager.Instance.audioManager.SwitchGroup(true);
            side = StageSide.Left;
            if (activeCoroutine != null)
            {
                StopCoroutine(activeCoroutine);
                activeCoroutine = null;
            }

            activeCoroutine = StartCoroutine(MoveCharacter(leftOffset, timeAnimation));
        }
    }

    public IEnumerator MoveCharacter(Vector3 desiredPosition, float time)
    {
        anim.Play("MoveLeftRight");
        float i = 0.0f;
        float rate = 1.0f / time;

        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;

            // Each frame lerps from the current position rather than the start, so the curve's
            // easing builds on itself. The character ends on the target only if acceleration
            // evaluates to 1 at the end. For time 0.25 the rate is 4, so the slide lasts about a
            // quarter second.
            transform.position = Vector3.Lerp(transform.position, desiredPosition, acceleration.Evaluate(i));
            yield return null;
        }

        yield return null;
    }
}
