/*
 * Texture helpers: a power-of-two test, and Setting, which rebuilds a Texture2D by encoding it to
 * JPG or PNG, reloading those bytes into a new texture with the chosen mipmap and wrap settings,
 * and then destroying the original.
 */
using UnityEngine;


namespace com.sytelor
{
    public static class TextureUtility
    {
        #region PUBLIC
        public static bool IsPowerOf2(int number)
        {
            // Clearing the lowest set bit leaves zero only for powers of two: 8 & 7 = 0, but 6 & 5
            // = 4. Zero also passes, because 0 & -1 = 0.
            if ((number & (number - 1)) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A copy without mipmaps that clamps.
        /// </summary>
        public static Texture2D Setting(Texture2D texture2D)
        {
            return Setting(texture2D, false, TextureWrapMode.Clamp);
        }

        public static Texture2D Setting(this Texture2D texture2D, bool mipmap, TextureWrapMode wrapMode)
        {
            if (texture2D == null)
            {
                return null;
            }

            // RGB24 has no alpha channel, so it is encoded as JPG; every other format goes through
            // PNG.
            byte[] imageByteData = texture2D.format == TextureFormat.RGB24 ? texture2D.EncodeToJPG() : texture2D.EncodeToPNG();

            Texture2D newTexture2D = new Texture2D(texture2D.width, texture2D.height, texture2D.format, mipmap);
            newTexture2D.LoadImage(imageByteData);
            newTexture2D.wrapMode = wrapMode;
            if (mipmap)
            {
                newTexture2D.filterMode = FilterMode.Trilinear;
                newTexture2D.anisoLevel = 16;
            }

            // The input texture is destroyed here, so callers must use only the returned texture
            // afterwards.
            Object.Destroy(texture2D);

            return newTexture2D;
        }
        #endregion
    }
}
