/*
 * Shows a piano key as pressed or released by swapping its sprite when the matching shared key
 * action starts or is canceled.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PianoKeyController : MonoBehaviour
{
    private PlayerControlActions inputActions;

    private SpriteRenderer spriteRenderer;

    public Sprite defaultImage;
    public Sprite pressedImage;
    public KeyCode keyToPress;

    /// <summary>
    /// Unsubscribing mirrors OnEnable, so disabling and re-enabling the key leaves each handler
    /// attached once rather than piling up duplicates.
    /// </summary>
    void OnDisable()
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

    void OnEnable()
    {
        // Reads the shared input actions on every enable, so GameManager.Instance must already
        // exist when this key is enabled.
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

    public void GetKeyDown(InputAction.CallbackContext ctx)
    {
        // All four actions reach every key, so only the key whose KeyCode name equals the action
        // name changes its sprite.
        if(keyToPress.ToString() == ctx.action.name)
        {
            spriteRenderer.sprite = pressedImage;
        }
    }

    public void GetKeyUp(InputAction.CallbackContext ctx)
    {
        if (keyToPress.ToString() == ctx.action.name)
        {
            spriteRenderer.sprite = defaultImage;
        }
    }

}
