/*
 * Moves the note container down in world space at BPM / 60 units per second. It moves only while
 * pianoActivado is set and the game is in GUITARRA, TECLADO or STAGE.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class NoteScroller : MonoBehaviour
{
    public float BPM;
    private float beatTempo;
    private bool pianoActivado;
    private PlayerControlActions inputActions;
    // Start is called before the first frame update
    void Start()
    {
        inputActions = GameManager.Instance.inputActions;
        pianoActivado = true;
        // For example, a BPM of 90 gives 1.5 units per second.
        beatTempo = BPM / 60f;
    }

    // Update is called once per frame
    void Update()
    {
        if(pianoActivado && isInAdequateState())
        {
            transform.position -= new Vector3(0f, beatTempo * Time.deltaTime, 0f);
        }
    }

    private bool isInAdequateState()
    {
        switch (GameManager.Instance.currentGameState)
        {
            case GameState.GUITARRA:
                return true;

            case GameState.TECLADO:
                return true;

            case GameState.STAGE:
                return true;
        }
        return false;
    }
}
