// Stands in for UnityEngine.UI.Image and RawImage: keep the sprite, texture and type the code sets.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled,
        }

        public Sprite sprite { get; set; }

        public Type type { get; set; }

        public void SetNativeSize()
        {
            Texture2D t = sprite == null ? null : sprite.texture;
            if (t != null)
            {
                rectTransform.sizeDelta = new Vector2(t.width, t.height);
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }
}
