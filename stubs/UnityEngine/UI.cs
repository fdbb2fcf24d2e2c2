/*
 * Stand-in for the Unity engine's UI (see Object.cs): the widgets hold their values; the host
 * sets what a user types and calls what a user clicks.
 */
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Image : UIBehaviour
    {
        public Sprite sprite;
        public Color color = new Color(1f, 1f, 1f);
    }

    public class Text : UIBehaviour
    {
        public string text = "";
    }

    public class InputField : UIBehaviour
    {
        public string text = "";
    }

    public class Button : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Toggle : UIBehaviour { }
}
