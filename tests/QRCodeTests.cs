using System.Linq;
using com.sytelor;
using UnityEngine;
using Xunit;
using ZXing;

namespace Tests
{
    // The share and store QR codes must scan back to their text, the logo in the middle included.
    public class QRCodeTests : GameTest
    {
        internal static string Scan(Texture2D tex)
        {
            // Texture rows run from the bottom; the reader wants them from the top.
            Color32[] pixels = tex.GetPixels32();
            var bytes = new byte[pixels.Length * 3];
            for (int y = 0; y < tex.height; y++)
            {
                for (int x = 0; x < tex.width; x++)
                {
                    Color32 c = pixels[(tex.height - 1 - y) * tex.width + x];
                    int i = (y * tex.width + x) * 3;
                    bytes[i] = c.r;
                    bytes[i + 1] = c.g;
                    bytes[i + 2] = c.b;
                }
            }
            var source = new RGBLuminanceSource(bytes, tex.width, tex.height, RGBLuminanceSource.BitmapFormat.RGB24);
            return new BarcodeReaderGeneric().Decode(source)?.Text;
        }

        [Fact]
        public void CodesScanBackWithAndWithoutLogo()
        {
            const string url = "http://127.0.0.1:5080/share/panorama?id=12";
            Assert.Equal(url, Scan(QRCodeUtility.Encode(url)));
            Assert.Equal(url, Scan(QRCodeUtility.Encode256(url)));

            var logo = new Texture2D(64, 64);
            logo.SetPixels32(Enumerable.Repeat(new Color32(200, 30, 30, 255), 64 * 64).ToArray());
            Texture2D withLogo = QRCodeUtility.Encode(logo, url);
            Assert.Equal(new Color32(200, 30, 30, 255), withLogo.GetPixels32()[256 * withLogo.width + 256]);
            Assert.Equal(url, Scan(withLogo));
        }
    }
}
