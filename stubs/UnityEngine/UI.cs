// Stand-in for the game engine's UI package and the TextMesh Pro text package: plain state, nothing drawn.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : Graphic { public Texture texture; }

    public class Text : Graphic { public string text; }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
    }

    public class Button : Selectable { }

    /// <summary>
    /// isOn is a plain field here; setting it raises no onValueChanged event, unlike the real
    /// Toggle.
    /// </summary>
    public class Toggle : Selectable { public bool isOn; }

    public class ScrollRect : MonoBehaviour { public float verticalNormalizedPosition = 1f; }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic { public string text; }
}
