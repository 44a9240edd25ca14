/*
 * Logs presses of the keyboard A and S actions and any off-centre left-stick input, using the
 * input actions shared by GameManager. It subscribes its handler when enabled and unsubscribes it
 * when disabled.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class TestScriptInput : MonoBehaviour
{
    private PlayerControlActions inputActions;

    private void OnEnable()
    {
        // GameManager.Instance must already exist when this component is enabled.
        inputActions = GameManager.Instance.inputActions;

        inputActions.Teclado.A.started += GetKeyDown;
        inputActions.Teclado.S.started += GetKeyDown;
    }

    private void OnDisable()
    {
        // Removing the same handlers keeps a later re-enable from adding a second subscription.
        inputActions.Teclado.A.started -= GetKeyDown;
        inputActions.Teclado.S.started -= GetKeyDown;
    }
    // Update is called once per frame
    void Update()
    {
        Vector2 dir = inputActions.Guitarra.LeftStick.ReadValue<Vector2>();
        // Logging only while the stick is off centre avoids a log line every frame.
        if (dir != Vector2.zero)
        {
            Debug.Log(dir);
        }    
    }

    public void GetKeyDown(InputAction.CallbackContext ctx)
    {
        // Actions are told apart by name, and K and L do nothing and are not subscribed here.
        switch (ctx.action.name)
        {
            case "A":
                Debug.Log("Pressed A");
                break;
            case "S":
                Debug.Log("Pressed S");
                break;
            case "K":
                break;
            case "L":
                break;
        }
    }
}
