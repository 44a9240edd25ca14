// Plain stand-in for the Unity packages the scripts use: Cinemachine, TextMeshPro and Unity UI.
// Each part only holds what it is given.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public int m_Priority = 10;
    }
}

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text;

        public void SetText(string sourceText)
        {
            text = sourceText;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }
}
