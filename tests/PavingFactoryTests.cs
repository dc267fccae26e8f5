using com.sytelor;
using UnityEngine;
using Xunit;

namespace Tests
{
    // PavingFactory writes a layout into the material from the tile sizes in mm: tiling is 800 / size per axis.
    public class PavingFactoryTests : GameTest
    {
        // QD, the plain layout (PavingManager's fallback): a square 400 tile repeats twice both ways, a 400x800 portrait
        // one twice across and once up; the gap follows the main tiling. An 800x400 colour tile keeps its tiling on a
        // square main tile (which counts as landscape) and is turned, its axes swapped, on a portrait one.
        [Theory]
        [InlineData(400f, 400f, 2f, 2f, 1f, 2f)]
        [InlineData(400f, 800f, 2f, 1f, 2f, 1f)]
        public void QdTilesTheMainAndColourTexturesBySize(float width, float height, float mainX, float mainY, float redX, float redY)
        {
            Material material = new Material(Shader.Find("SYTELOR/Opaque/MRGB"));
            TextureInfo main = new TextureInfo(new Texture2D(4, 4), width, height);
            TextureInfo red = new TextureInfo(new Texture2D(4, 4), 800f, 400f);
            TextureInfo gap = new TextureInfo(new Texture2D(4, 4));
            gap.Scale = Vector2.one;

            PavingFactory.QD(material, null, gap, main, red, null, null);

            Assert.Equal(new Vector2(mainX, mainY), material.mainTextureScale);
            Assert.Equal(new Vector2(redX, redY), ShaderUtility.GetRedScale(material));
            Assert.Equal(new Vector2(mainX, mainY), ShaderUtility.GetGapScale(material));
        }

        // Single: a square tile keeps QD's mask scale (main tiling / mask scale); an oblong one gets half the tiling of
        // its long side on both axes, so one mask covers the whole tile.
        [Theory]
        [InlineData(400f, 400f, 2f)]
        [InlineData(400f, 1600f, 0.25f)]
        public void SingleScalesTheMaskByTheLongSide(float width, float height, float maskScale)
        {
            Material material = new Material(Shader.Find("SYTELOR/Opaque/M"));
            TextureInfo main = new TextureInfo(new Texture2D(4, 4), width, height);
            TextureInfo mask = new TextureInfo(new Texture2D(4, 4));
            mask.Scale = Vector2.one;

            PavingFactory.Single(material, mask, null, main, null, null, null);

            Assert.Equal(new Vector2(maskScale, maskScale), ShaderUtility.GetMaskScale(material));
        }
    }
}
