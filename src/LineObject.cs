using UnityEngine;

public class LineObject : MonoBehaviour
{
    private bool canBePressed;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Only reacts to colliders tagged "Activator".
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "Activator")
        {
        }
    }
}
