// Stand-in for Unity's UnityEngine.Sprite (engine is not rebuilt): a blank placeholder, no art ships.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.rect = rect;
            sprite.name = texture != null ? texture.name : "";
            return sprite;
        }
    }
}
