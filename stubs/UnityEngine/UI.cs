// Stand-in for Unity's UI (UnityEngine.UI): Text, Image and Button keep their state; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        [SerializeField] float fill = 1;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        /// <summary>Host-only reader: the size SetNativeSize gave, the sprite's own.</summary>
        public Vector2 nativeSize { get; private set; }
        public void SetNativeSize() => nativeSize = sprite ? (Vector2)sprite.bounds.size : Vector2.zero;
    }

    public class Button : Behaviour { }
}
