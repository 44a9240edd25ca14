/*
 * Scrolls this object down in local space at a tempo-derived speed while the game is in one of
 * three states. It also tracks whether the object overlaps an Activator trigger.
 */
using UnityEngine;

public class LineScroller : MonoBehaviour
{
    public float beatTempo;

    public bool hasStarted;
    public bool canBePressed;
    
    // Start is called before the first frame update
    void Start()
    {
        // Converts beats per minute to beats per second, so a tempo of 120 gives 2 units per
        // second of downward travel.
        beatTempo /= 60f;
    }

    // Update is called once per frame
    void Update()
    {
        if(isInAdequateState())
        {
            transform.localPosition -= new Vector3(0f, beatTempo * Time.deltaTime, 0f);
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        Debug.Log("ojo");

        if (collision.tag == "Activator")
        {
            canBePressed = true;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Activator")
        {
            canBePressed = false;
        }
    }

    /// <summary>
    /// Movement runs in GUITARRA, TECLADO or STAGE; any other state returns false.
    /// </summary>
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
