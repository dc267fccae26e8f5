using UnityEngine;

namespace com.sytelor
{
    /// <summary>
    /// One texture channel of a paving and where it goes: the tile's size, an explicit scale
    /// ((0,0) lets PavingFactory compute it from the size), offset and rotation in degrees.
    /// </summary>
    public class TextureInfo
    {
        public Texture Texture { get; private set; }
        public Vector2 Size { get; private set; }
        public Vector2 Scale { get; set; }
        public Vector2 Offset { get; set; }
        public float Rotation { get; set; }

        public TextureInfo(Texture2D texture)
        {
            Texture = texture;
        }

        public TextureInfo(Texture2D texture, float width, float height)
        {
            Texture = texture;
            Size = new Vector2(width, height);
        }

        public TextureInfo(Texture2D texture, Vector2 size, Vector2 scale, Vector2 offset, float rotation)
        {
            Texture = texture;
            Size = size;
            Scale = scale;
            Offset = offset;
            Rotation = rotation;
        }
    }
}
