// Stand-in for Unity's UI and TextMeshPro components: just the state the game's scripts set and
// read. Button.onClick is the host driver's: the scene builder says what a click calls.
using System;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public Action onClick;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
    }

    public class TMP_InputField : MonoBehaviour
    {
        public string text = "";
    }
}
