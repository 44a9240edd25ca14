using UnityEngine;
using UnityEngine.UI;

public class ColorLerpUI : MonoBehaviour
{
    public Color color1;
    public Color color2;
    private Image img;

    public float frequency;
    // Start is called before the first frame update
    void Start()
    {
        img = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        // t runs from 0 to frequency, and Lerp clamps it, so only 1 spans exactly both colours.
        img.color = Color32.Lerp(color1, color2, Mathf.PingPong(Time.time, frequency));
    }
}
