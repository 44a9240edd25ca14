/*
 * When an object whose tag matches tas enters this 2D trigger, and the game is not already in
 * alertGameState, it asks GameManager to raise the alert named by alertInst.
 */
using UnityEngine;

public class AlertEmitter : MonoBehaviour
{
    public GameState alertGameState;
    public string alertInst;
    public string tas;
        
    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag(tas) && GameManager.Instance.currentGameState != alertGameState)
        {
            Debug.Log("Strum Paso");
            GameManager.Instance.AlertaToggle(true, alertInst);
        }
    }
}
