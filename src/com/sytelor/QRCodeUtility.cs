/*
 * Produces QR code textures with ZXing at the highest error-correction level, H, and a margin of
 * 1. Encode256 lets ZXing's BarcodeWriter fill a fixed 256 × 256 texture. Encode builds the pixels
 * itself from a BitMatrix at any size. The logo overload calls Encode and then paints a white
 * frame and a shrunk copy of the logo over the centre. Each call returns a new texture that the
 * caller owns.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;
using ZXing.QrCode.Internal;

namespace com.sytelor
{
    public sealed class QRCodeUtility
    {
        /// <summary>
        /// Returns null for null or empty text. Otherwise the Color32 array from writer.Write is
        /// copied into a texture whose 256 × 256 size matches the options, so SetPixels32 gets one
        /// colour per pixel.
        /// </summary>
        public static Texture2D Encode256(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            BarcodeWriter writer = new BarcodeWriter();
            writer.Format = BarcodeFormat.QR_CODE;
            writer.Options = new QrCodeEncodingOptions
            {
                Height = 256,
                Width = 256,
                Margin = 1,
                ErrorCorrection = ErrorCorrectionLevel.H
            };
            Texture2D encoded = new Texture2D(256, 256, TextureFormat.RGB24, false);
            var color32 = writer.Write(text);

            encoded.SetPixels32(color32);
            encoded.Apply();

            return encoded;
        }

        //make qrcode
        public static Texture2D Encode(string text, int width = 512, int height = 512)
        {
            Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>();
            hints.Add(EncodeHintType.MARGIN, 1);
            hints.Add(EncodeHintType.ERROR_CORRECTION, ErrorCorrectionLevel.H);

            // The matrix is requested at the full texture size, so each matrix cell maps to one
            // pixel and the loop below only has to pick black or white.
            BitMatrix matrix = new ZXing.MultiFormatWriter().encode(text, BarcodeFormat.QR_CODE, width, height, hints);

            //从BitMatrix转换为Color32[]
            Color32[] data = new Color32[width * height];
            //黑色前景色，使用纯白色做底色是会导致部分条码阅读器无法读取！
            Color32 foreground = new Color32(0, 0, 0, 255);
            //白色底色
            Color32 background = new Color32(255, 255, 255, 255);
            // Pixels are stored row by row at index y * width + x; for width 512, cell (3, 2)
            // lands at 2 * 512 + 3 = 1027.
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Set modules become black and clear ones white.
                    if (matrix[x, y])
                    {
                        data[y * width + x] = foreground;
                    }
                    else
                    {
                        data[y * width + x] = background;
                    }
                }
            }

            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            tex.SetPixels32(data);
            tex.Apply();
            return tex;
        }

        /// <summary>
        /// 生成带Logo图片的二维码
        /// </summary> 
        /// <param name="logo"></param>
        /// <param name="text"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static Texture2D Encode(Texture2D logo, string text, int width = 512, int height = 512)
        {
            if (null == logo)
            {
                return Encode(text, width, height);
            }

            //建议相对宽高位置居中设置（宽/高相同），默认生成宽高各1/5(为加强扫码识别率，重要图标、图片面积不能超过总面积的20%)
            int w = Mathf.Min(width / 5, logo.width);
            int h = Mathf.Min(height / 5, logo.height);
            // w and h are a fifth of the code's size unless the logo is smaller. On a 512 × 512
            // code with a large logo, w = h = 102 and after_x = after_y = (512 − 102) / 2 = 205,
            // which centres the logo.
            int after_x = (width - w) / 2;
            int after_y = (height - h) / 2;

            //生成二维码
            var qrcode = Encode(text, width, height);
            //加白色间隔边框
            var temp = Object.Instantiate(Texture2D.whiteTexture);
            // A copy of the shared Texture2D.whiteTexture is resized, so other users of that
            // texture keep it as it was.
            TextureScale.Bilinear(temp, w + 6, h + 6);
            // The white square is 3 pixels larger than the logo on every side and is written
            // first, so the logo painted over it leaves a 3-pixel white frame.
            qrcode.SetPixels32(after_x - 3, after_y - 3, w + 6, h + 6, temp.GetPixels32());
            
            //伸缩Logo
            logo = Object.Instantiate(logo);
            TextureScale.Bilinear(logo, w, h);
            // A copy of the logo is rescaled, so the caller's logo texture keeps its size.
            qrcode.SetPixels32(after_x, after_y, w, h, logo.GetPixels32());

            //应用
            qrcode.Apply(false);
            // Both textures are the copies made above, so destroying them frees only these
            // temporaries.
            Object.Destroy(temp);
            Object.Destroy(logo);

            return qrcode;
        }
    }
}
