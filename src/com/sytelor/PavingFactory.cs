/*
 * Configures a Unity material for a set of paving layouts from up to six texture infos: a main
 * texture, red, green and blue channel textures, a mask and a gap layer. Every public layout
 * method takes the same seven arguments, and all but Door route through QD, some adjusting the
 * infos beforehand or the material afterwards. QD writes the main layer first, then the colour
 * channels, mask and gap. Tiling is _TILING_FACTOR divided by a texture's size unless the info
 * carries a non-zero Scale, with axes swapped by rotation in _ExchangeTiling and by a
 * portrait/landscape mismatch in _DataExchange. Mask and gap scales are derived from the
 * material's main scale, and the HP family then overrides offsets and the _Hide*Tex floats.
 */
namespace com.sytelor
{
    public static class PavingFactory
    {
        /// <summary>
        /// Tiling is this value divided by a texture's size on each axis, so a 400-unit side
        /// repeats 2 times and a 1600-unit side 0.5 times.
        /// </summary>
        private const float _TILING_FACTOR = 800f;

        /// <summary>
        /// 自动切换
        /// </summary>
        public static void GZP(UnityEngine.Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // Only a portrait main texture (x smaller than y) changes anything here; landscape and
            // square main textures pass their infos to QD unchanged, since this method has no
            // square branch.
            if (mainTexInfo.Size.x < mainTexInfo.Size.y)
            {
                // Portrait handling swaps x and y of each colour channel's offset and of the mask
                // and gap scales, changing the info objects before QD reads them; null infos are
                // skipped.
                if (redTexInfo != null)
                    redTexInfo.Offset = new UnityEngine.Vector2(redTexInfo.Offset.y, redTexInfo.Offset.x);
                if (greenTexInfo != null)
                    greenTexInfo.Offset = new UnityEngine.Vector2(greenTexInfo.Offset.y, greenTexInfo.Offset.x);
                if (blueTexInfo != null)
                    blueTexInfo.Offset = new UnityEngine.Vector2(blueTexInfo.Offset.y, blueTexInfo.Offset.x);
                if (maskTexInfo != null)
                    maskTexInfo.Scale = new UnityEngine.Vector2(maskTexInfo.Scale.y, maskTexInfo.Scale.x);
                if (gapTexInfo != null)
                    gapTexInfo.Scale = new UnityEngine.Vector2(gapTexInfo.Scale.y, gapTexInfo.Scale.x);
            }

            // QD applies the adjusted infos, so the swaps above must happen first.
            PavingFactory.QD(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);
        }

        /// <summary>
        /// 2平铺
        /// </summary>
        public static void TQ_2(UnityEngine.Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // For a square main texture the mask is reset to a scale of 1 and the gap gets a fixed
            // scale of (1, 0.5), discarding any scales the caller set on them; the colour channel
            // offsets are left alone.
            if (mainTexInfo.Size.x == mainTexInfo.Size.y)
            {
                if (maskTexInfo != null)
                    maskTexInfo.Scale = UnityEngine.Vector2.one;
                if (gapTexInfo != null)
                    gapTexInfo.Scale = new UnityEngine.Vector2(1f, 0.5f);
            }
            else if (mainTexInfo.Size.x < mainTexInfo.Size.y)
            {
                if (redTexInfo != null)
                    redTexInfo.Offset = new UnityEngine.Vector2(redTexInfo.Offset.y, redTexInfo.Offset.x);
                if (greenTexInfo != null)
                    greenTexInfo.Offset = new UnityEngine.Vector2(greenTexInfo.Offset.y, greenTexInfo.Offset.x);
                if (blueTexInfo != null)
                    blueTexInfo.Offset = new UnityEngine.Vector2(blueTexInfo.Offset.y, blueTexInfo.Offset.x);
                if (maskTexInfo != null)
                    maskTexInfo.Scale = new UnityEngine.Vector2(maskTexInfo.Scale.y, maskTexInfo.Scale.x);
                if (gapTexInfo != null)
                    gapTexInfo.Scale = new UnityEngine.Vector2(gapTexInfo.Scale.y, gapTexInfo.Scale.x);
            }

            // The adjustments above must precede QD, which reads the modified infos.
            PavingFactory.QD(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);
        }

        /// <summary>
        /// 3平铺
        /// </summary>
        public static void TQ_3(UnityEngine.Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // Same pattern as TQ_2 with a vertical gap scale of about one third, so a main scale
            // of (2, 2) gives a gap scale of about (2, 6).
            if (mainTexInfo.Size.x == mainTexInfo.Size.y)
            {
                if (maskTexInfo != null)
                    maskTexInfo.Scale = UnityEngine.Vector2.one;
                if (gapTexInfo != null)
                    gapTexInfo.Scale = new UnityEngine.Vector2(1f, 0.333333f);
            }
            else if (mainTexInfo.Size.x < mainTexInfo.Size.y)
            {
                if (redTexInfo != null)
                    redTexInfo.Offset = new UnityEngine.Vector2(redTexInfo.Offset.y, redTexInfo.Offset.x);
                if (greenTexInfo != null)
                    greenTexInfo.Offset = new UnityEngine.Vector2(greenTexInfo.Offset.y, greenTexInfo.Offset.x);
                if (blueTexInfo != null)
                    blueTexInfo.Offset = new UnityEngine.Vector2(blueTexInfo.Offset.y, blueTexInfo.Offset.x);
                if (maskTexInfo != null)
                    maskTexInfo.Scale = new UnityEngine.Vector2(maskTexInfo.Scale.y, maskTexInfo.Scale.x);
                if (gapTexInfo != null)
                    gapTexInfo.Scale = new UnityEngine.Vector2(gapTexInfo.Scale.y, gapTexInfo.Scale.x);
            }

            PavingFactory.QD(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);
        }

        /// <summary>
        /// 4平铺
        /// </summary>
        public static void TQ_4(UnityEngine.Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // Same pattern as TQ_2 with a vertical gap scale of 0.25, so the gap repeats four
            // times as often vertically as the main texture.
            if (mainTexInfo.Size.x == mainTexInfo.Size.y)
            {
                if (maskTexInfo != null)
                    maskTexInfo.Scale = UnityEngine.Vector2.one;
                if (gapTexInfo != null)
                    gapTexInfo.Scale = new UnityEngine.Vector2(1f, 0.25f);
            }
            else if (mainTexInfo.Size.x < mainTexInfo.Size.y)
            {
                if (redTexInfo != null)
                    redTexInfo.Offset = new UnityEngine.Vector2(redTexInfo.Offset.y, redTexInfo.Offset.x);
                if (greenTexInfo != null)
                    greenTexInfo.Offset = new UnityEngine.Vector2(greenTexInfo.Offset.y, greenTexInfo.Offset.x);
                if (blueTexInfo != null)
                    blueTexInfo.Offset = new UnityEngine.Vector2(blueTexInfo.Offset.y, blueTexInfo.Offset.x);
                if (maskTexInfo != null)
                    maskTexInfo.Scale = new UnityEngine.Vector2(maskTexInfo.Scale.y, maskTexInfo.Scale.x);
                if (gapTexInfo != null)
                    gapTexInfo.Scale = new UnityEngine.Vector2(gapTexInfo.Scale.y, gapTexInfo.Scale.x);
            }

            PavingFactory.QD(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);
        }

        /// <summary>
        /// 4四分醒
        /// </summary>
        public static void SZQ_4(UnityEngine.Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // Unlike the TQ methods, the square case shrinks the gap scale on both axes, here to
            // 0.5, so a main scale of (2, 2) gives a gap scale of (4, 4).
            if (mainTexInfo.Size.x == mainTexInfo.Size.y)
            {
                if (maskTexInfo != null)
                    maskTexInfo.Scale = UnityEngine.Vector2.one;
                if (gapTexInfo != null)
                    gapTexInfo.Scale = UnityEngine.Vector2.one * 0.5f;
            }
            else if (mainTexInfo.Size.x < mainTexInfo.Size.y)
            {
                if (redTexInfo != null)
                    redTexInfo.Offset = new UnityEngine.Vector2(redTexInfo.Offset.y, redTexInfo.Offset.x);
                if (greenTexInfo != null)
                    greenTexInfo.Offset = new UnityEngine.Vector2(greenTexInfo.Offset.y, greenTexInfo.Offset.x);
                if (blueTexInfo != null)
                    blueTexInfo.Offset = new UnityEngine.Vector2(blueTexInfo.Offset.y, blueTexInfo.Offset.x);
                if (maskTexInfo != null)
                    maskTexInfo.Scale = new UnityEngine.Vector2(maskTexInfo.Scale.y, maskTexInfo.Scale.x);
                if (gapTexInfo != null)
                    gapTexInfo.Scale = new UnityEngine.Vector2(gapTexInfo.Scale.y, gapTexInfo.Scale.x);
            }

            PavingFactory.QD(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);
        }

        /// <summary>
        /// 9四分醒
        /// </summary>
        public static void SZQ_9(UnityEngine.Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // Square case scales the gap by about one third on both axes, so it repeats about
            // three times as often as the main texture on each axis.
            if (mainTexInfo.Size.x == mainTexInfo.Size.y)
            {
                if (maskTexInfo != null)
                    maskTexInfo.Scale = UnityEngine.Vector2.one;
                if (gapTexInfo != null)
                    gapTexInfo.Scale = UnityEngine.Vector2.one * 0.333333f;
            }
            else if (mainTexInfo.Size.x < mainTexInfo.Size.y)
            {
                if (redTexInfo != null)
                    redTexInfo.Offset = new UnityEngine.Vector2(redTexInfo.Offset.y, redTexInfo.Offset.x);
                if (greenTexInfo != null)
                    greenTexInfo.Offset = new UnityEngine.Vector2(greenTexInfo.Offset.y, greenTexInfo.Offset.x);
                if (blueTexInfo != null)
                    blueTexInfo.Offset = new UnityEngine.Vector2(blueTexInfo.Offset.y, blueTexInfo.Offset.x);
                if (maskTexInfo != null)
                    maskTexInfo.Scale = new UnityEngine.Vector2(maskTexInfo.Scale.y, maskTexInfo.Scale.x);
                if (gapTexInfo != null)
                    gapTexInfo.Scale = new UnityEngine.Vector2(gapTexInfo.Scale.y, gapTexInfo.Scale.x);
            }

            PavingFactory.QD(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);
        }

        /// <summary>
        /// 16四分醒
        /// </summary>
        public static void SZQ_16(UnityEngine.Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // Square case scales the gap by 0.25 on both axes, so it repeats four times as often
            // on each axis.
            if (mainTexInfo.Size.x == mainTexInfo.Size.y)
            {
                if (maskTexInfo != null)
                    maskTexInfo.Scale = UnityEngine.Vector2.one;
                if (gapTexInfo != null)
                    gapTexInfo.Scale = UnityEngine.Vector2.one * 0.25f;
            }
            else if (mainTexInfo.Size.x < mainTexInfo.Size.y)
            {
                if (redTexInfo != null)
                    redTexInfo.Offset = new UnityEngine.Vector2(redTexInfo.Offset.y, redTexInfo.Offset.x);
                if (greenTexInfo != null)
                    greenTexInfo.Offset = new UnityEngine.Vector2(greenTexInfo.Offset.y, greenTexInfo.Offset.x);
                if (blueTexInfo != null)
                    blueTexInfo.Offset = new UnityEngine.Vector2(blueTexInfo.Offset.y, blueTexInfo.Offset.x);
                if (maskTexInfo != null)
                    maskTexInfo.Scale = new UnityEngine.Vector2(maskTexInfo.Scale.y, maskTexInfo.Scale.x);
                if (gapTexInfo != null)
                    gapTexInfo.Scale = new UnityEngine.Vector2(gapTexInfo.Scale.y, gapTexInfo.Scale.x);
            }

            PavingFactory.QD(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);
        }

        /// <summary>
        /// 单铺
        /// </summary>
        public static void Single(UnityEngine.Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // QD runs first and the mask scale is overwritten afterwards; reversing the order
            // would let _SetMaskInfo replace the value set below.
            PavingFactory.QD(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);

            // The mask scale becomes half of the main scale on the longer axis, used on both axes:
            // a landscape main scale of (2, 1) gives a mask scale of (1, 1). A square main texture
            // keeps the mask scale QD set.
            if (mainTexInfo.Size.x > mainTexInfo.Size.y)
                ShaderUtility.SetMaskScale(mat, UnityEngine.Vector2.one * mat.mainTextureScale.x * 0.5f);
            else if (mainTexInfo.Size.x < mainTexInfo.Size.y)
                ShaderUtility.SetMaskScale(mat, UnityEngine.Vector2.one * mat.mainTextureScale.y * 0.5f);

            // This call with true runs after the call with false inside QD, so it is the last
            // RepaintGap call on the material.
            ShaderUtility.RepaintGap(mat, true);
        }

        /// <summary>
        /// 拼图
        /// </summary>
        public static void QD(UnityEngine.Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // The main layer goes first because _SetMaskInfo and _SetGapInfo read
            // mat.mainTextureScale, which _SetMainInfo writes; the channel setters receive
            // mainTexInfo only for the orientation check in _DataExchange.
            if (mainTexInfo != null)
                _SetMainInfo(mat, mainTexInfo);
            if (redTexInfo != null)
                _SetRedInfo(mat, mainTexInfo, redTexInfo);
            if (greenTexInfo != null)
                _SetGreenInfo(mat, mainTexInfo, greenTexInfo);
            if (blueTexInfo != null)
                _SetBlueInfo(mat, mainTexInfo, blueTexInfo);
            if (maskTexInfo != null)
                _SetMaskInfo(mat, mainTexInfo, maskTexInfo);
            if (gapTexInfo != null)
                _SetGapInfo(mat, mainTexInfo, gapTexInfo);

            // RepaintGap gets false here; Single calls it again with true after this.
            ShaderUtility.RepaintGap(mat, false);
        }

        /// <summary>
        /// 片花
        /// </summary>
        public static void PH(UnityEngine.Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // After QD the material's mask scale equals the main scale divided by the mask info's
            // Scale, and that value is read back below.
            PavingFactory.QD(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);

            UnityEngine.Vector2 maskScale = ShaderUtility.GetMaskScale(mat);
            UnityEngine.Vector2 maskOffset = maskTexInfo.Offset;
            // The mask info's offset is rewritten as 0.5 minus scale times offset: a mask scale of
            // (2, 2) with offset (0.25, 0.25) becomes (0, 0). The new offset is stored on the info
            // object itself, so it is what a later call reads.
            maskTexInfo.Offset = new UnityEngine.Vector2(0.5f - maskScale.x * maskOffset.x, 0.5f - maskScale.y * maskOffset.y);

            // Reapplying the mask rewrites the texture, scale and rotation with the same values as
            // QD, so only the offset actually changes on the material.
            _SetMaskInfo(mat, mainTexInfo, maskTexInfo);
        }

        /// <summary>
        /// 竖片花(01)
        /// </summary>
        public static void HP01(UnityEngine.Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // HP sets the centred offsets and clears all hide flags; the lines below shift those
            // offsets and then set the flags again.
            HP(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);

            // The main offset moves half a unit left and the mask a quarter left and half up,
            // relative to HP's centring.
            mat.mainTextureOffset = new UnityEngine.Vector2(mat.mainTextureOffset.x - 0.5f, mat.mainTextureOffset.y);
            UnityEngine.Vector2 maskOffset = ShaderUtility.GetMaskOffset(mat);
            ShaderUtility.SetMaskOffset(mat, new UnityEngine.Vector2(maskOffset.x - 0.25f, maskOffset.y + 0.5f));

            // Only the main layer is shown; all three colour channels are hidden.
            mat.SetFloat("_HideMainTex", 0f);
            mat.SetFloat("_HideRedTex", 1f);
            mat.SetFloat("_HideGreenTex", 1f);
            mat.SetFloat("_HideBlueTex", 1f);
        }

        /// <summary>
        /// 竖片花(02)
        /// </summary>
        public static void HP02(UnityEngine.Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // The main offset stays as HP set it; only the mask moves half a unit up.
            HP(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);

            UnityEngine.Vector2 maskOffset = ShaderUtility.GetMaskOffset(mat);
            ShaderUtility.SetMaskOffset(mat, new UnityEngine.Vector2(maskOffset.x, maskOffset.y + 0.5f));

            // Main and red layers show; green and blue are hidden.
            mat.SetFloat("_HideMainTex", 0f);
            mat.SetFloat("_HideRedTex", 0f);
            mat.SetFloat("_HideGreenTex", 1f);
            mat.SetFloat("_HideBlueTex", 1f);
        }

        /// <summary>
        /// 横片花(03)
        /// </summary>
        public static void HP03(UnityEngine.Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // The green channel is fed the red channel's info, so the red texture is drawn in the
            // green slot while the caller's green info is ignored.
            greenTexInfo = redTexInfo;

            HP(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);

            // Same main and mask x shifts as HP01, without the vertical mask shift.
            mat.mainTextureOffset = new UnityEngine.Vector2(mat.mainTextureOffset.x - 0.5f, mat.mainTextureOffset.y);
            UnityEngine.Vector2 maskOffset = ShaderUtility.GetMaskOffset(mat);
            ShaderUtility.SetMaskOffset(mat, new UnityEngine.Vector2(maskOffset.x - 0.25f, maskOffset.y));

            // Main and green show, so the visible second layer is the red info placed in the green
            // slot.
            mat.SetFloat("_HideMainTex", 0f);
            mat.SetFloat("_HideRedTex", 1f);
            mat.SetFloat("_HideGreenTex", 0f);
            mat.SetFloat("_HideBlueTex", 1f);
        }

        /// <summary>
        /// 横片花(04)
        /// </summary>
        public static void HP04(UnityEngine.Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // The blue channel is fed the red channel's info; HP's centred offsets are kept as
            // they are.
            blueTexInfo = redTexInfo;

            HP(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);

            // Main and blue show, so the visible second layer is the red info in the blue slot.
            mat.SetFloat("_HideMainTex", 0f);
            mat.SetFloat("_HideRedTex", 1f);
            mat.SetFloat("_HideGreenTex", 1f);
            mat.SetFloat("_HideBlueTex", 0f);
        }

        /// <summary>
        /// 横片花(05)
        /// </summary>
        public static void HP05(UnityEngine.Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // Green takes the red info and red takes the main info, so the main texture also fills
            // the red slot; the order matters, since reversing these two lines would put the main
            // info in both slots.
            greenTexInfo = redTexInfo;
            redTexInfo = mainTexInfo;

            HP(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);

            // The main layer itself is hidden; the main texture shows through the red slot
            // alongside the red info in the green slot.
            mat.SetFloat("_HideMainTex", 1f);
            mat.SetFloat("_HideRedTex", 0f);
            mat.SetFloat("_HideGreenTex", 0f);
            mat.SetFloat("_HideBlueTex", 1f);
        }

        /// <summary>
        /// 横片花(07)
        /// </summary>
        public static void HP07(UnityEngine.Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // HP's hide flags are kept, so all four layers show; only HP's main offset is replaced
            // below.
            HP(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);

            // The new offset centres a half-sized tile, for
            // example a scale of 2 gives 0.5 - 1 = -0.5.
            UnityEngine.Vector2 mainScale = mat.mainTextureScale;
            mat.mainTextureOffset = new UnityEngine.Vector2(0.5f - mainScale.x * 0.5f, 0.5f - mainScale.y * 0.5f);
        }

        /// <summary>
        /// 横片花
        /// </summary>
        public static void HP(UnityEngine.Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // Offsets are derived from the scales QD just wrote, so QD must come first.
            PavingFactory.QD(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);

            UnityEngine.Vector2 mainScale = mat.mainTextureScale;
            UnityEngine.Vector2 maskScale = ShaderUtility.GetMaskScale(mat);
            // The main offset is minus half the main scale: a main scale of (4, 2) gives (-2, -1).
            mat.mainTextureOffset = mainScale * -0.5f;
            // The mask is centred around 0.5: a mask scale of (3, 3) gives an offset of (-1, -1).
            ShaderUtility.SetMaskOffset(mat, new UnityEngine.Vector2(0.5f - maskScale.x * 0.5f, 0.5f - maskScale.y * 0.5f));

            // All four layers are shown; the HP variants call this method and then override these
            // flags.
            mat.SetFloat("_HideMainTex", 0f);
            mat.SetFloat("_HideRedTex", 0f);
            mat.SetFloat("_HideGreenTex", 0f);
            mat.SetFloat("_HideBlueTex", 0f);
        }

        /// <summary>
        /// 印系列
        /// </summary>
        public static void YX(UnityEngine.Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // Applies the infos through QD with no further change.
            PavingFactory.QD(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);
        }

        public static void Door(UnityEngine.Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // Only the main texture is assigned; scale, offset, the colour channels, mask and gap
            // keep whatever the material already held.
            mat.mainTexture = mainTexInfo.Texture;
        }

        /// <summary>
        /// 图片
        /// </summary>
        public static void Image(UnityEngine.Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // Applies the infos, then recentres the main offset from the values QD wrote.
            PavingFactory.QD(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);

            UnityEngine.Vector2 mainScale = mat.mainTextureScale;
            UnityEngine.Vector2 mainOffset = mat.mainTextureOffset;
            // The new offset is 0.5 minus scale times the info's offset on each axis: a main scale
            // of 2 with offset 0.5 gives -0.5, and an offset of 0 gives 0.5.
            mat.mainTextureOffset = new UnityEngine.Vector2(0.5f - mainScale.x * mainOffset.x, 0.5f - mainScale.y * mainOffset.y);
        }

        /// <summary>
        /// 铃铛纸
        /// </summary>
        public static void LJZ(UnityEngine.Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // Applies the infos through QD with no further change.
            PavingFactory.QD(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);
        }

        /// <summary>
        /// 异铃铛纸
        /// </summary>
        public static void YJZ(UnityEngine.Material mat, TextureInfo maskTexInfo, TextureInfo gapTexInfo, TextureInfo mainTexInfo, TextureInfo redTexInfo, TextureInfo greenTexInfo, TextureInfo blueTexInfo)
        {
            // QD runs first, so the green scale set by _SetGreenInfo is then replaced.
            PavingFactory.QD(mat, maskTexInfo, gapTexInfo, mainTexInfo, redTexInfo, greenTexInfo, blueTexInfo);
            // Green repeats four times as densely as the main texture, so a main scale of (2, 2)
            // gives a green scale of (8, 8), whatever the green info's own size or Scale.
            ShaderUtility.SetGreenScale(mat, mat.mainTextureScale * 4f);
        }

        /// <summary>
        /// Writes the main texture, scale and offset straight to the material's built-in main
        /// texture slot.
        /// </summary>
        private static void _SetMainInfo(UnityEngine.Material mat, TextureInfo texInfo)
        {
            if (texInfo == null) return;
            // A size of 400 gives a tiling of 2; a zero size falls back to 1 to avoid dividing by
            // zero.
            float xTiling = texInfo.Size.x != 0f ? _TILING_FACTOR / texInfo.Size.x : 1f;
            float yTiling = texInfo.Size.y != 0f ? _TILING_FACTOR / texInfo.Size.y : 1f;
            // The tiling pair is swapped or blended by the combined global and texture rotation
            // before use.
            UnityEngine.Vector2 exchange = _ExchangeTiling(mat, xTiling, yTiling, texInfo.Rotation);
            mat.mainTexture = texInfo.Texture;
            // A non-zero Scale on the info overrides the computed tiling completely; only an
            // all-zero Scale lets the size-based value through.
            mat.mainTextureScale = texInfo.Scale != default(UnityEngine.Vector2) ? texInfo.Scale : exchange;
            // The offset is copied unchanged, so any swap done by the layout methods lands here as
            // is.
            mat.mainTextureOffset = texInfo.Offset;
        }

        /// <summary>
        /// The red channel gets its tiling from its own size, swapped if its orientation differs
        /// from the main texture's.
        /// </summary>
        private static void _SetRedInfo(UnityEngine.Material mat, TextureInfo mainTexInfo, TextureInfo texInfo)
        {
            if (texInfo == null) return;
            // When _DataExchange swaps the axes it also returns a 90 degree delta, which is added
            // to the shader rotation below.
            ExchangeInfo ei = _DataExchange(mainTexInfo, texInfo);
            // The rotation-based exchange uses only the channel's own rotation plus the global
            // one; the orientation delta is applied to the shader rotation but not to this step.
            UnityEngine.Vector2 exchange = _ExchangeTiling(mat, ei.Tiling.x, ei.Tiling.y, texInfo.Rotation);
            ShaderUtility.SetRedTexture(mat, texInfo.Texture);
            // As with the main layer, a non-zero Scale on the info replaces the computed tiling.
            ShaderUtility.SetRedScale(mat, texInfo.Scale != default(UnityEngine.Vector2) ? texInfo.Scale : exchange);
            ShaderUtility.SetRedOffset(mat, texInfo.Offset);
            ShaderUtility.SetRedRotation(mat, texInfo.Rotation + ei.DeltaRotation);
        }

        /// <summary>
        /// Same steps as _SetRedInfo, writing to the green channel.
        /// </summary>
        private static void _SetGreenInfo(UnityEngine.Material mat, TextureInfo mainTexInfo, TextureInfo texInfo)
        {
            if (texInfo == null) return;
            ExchangeInfo ei = _DataExchange(mainTexInfo, texInfo);
            UnityEngine.Vector2 exchange = _ExchangeTiling(mat, ei.Tiling.x, ei.Tiling.y, texInfo.Rotation);
            ShaderUtility.SetGreenTexture(mat, texInfo.Texture);
            ShaderUtility.SetGreenScale(mat, texInfo.Scale != default(UnityEngine.Vector2) ? texInfo.Scale : exchange);
            ShaderUtility.SetGreenOffset(mat, texInfo.Offset);
            ShaderUtility.SetGreenRotation(mat, texInfo.Rotation + ei.DeltaRotation);
        }

        /// <summary>
        /// Same steps as _SetRedInfo, writing to the blue channel.
        /// </summary>
        private static void _SetBlueInfo(UnityEngine.Material mat, TextureInfo mainTexInfo, TextureInfo texInfo)
        {
            if (texInfo == null) return;
            ExchangeInfo ei = _DataExchange(mainTexInfo, texInfo);
            UnityEngine.Vector2 exchange = _ExchangeTiling(mat, ei.Tiling.x, ei.Tiling.y, texInfo.Rotation);
            ShaderUtility.SetBlueTexture(mat, texInfo.Texture);
            ShaderUtility.SetBlueScale(mat, texInfo.Scale != default(UnityEngine.Vector2) ? texInfo.Scale : exchange);
            ShaderUtility.SetBlueOffset(mat, texInfo.Offset);
            ShaderUtility.SetBlueRotation(mat, texInfo.Rotation + ei.DeltaRotation);
        }

        /// <summary>
        /// Mask scale is relative to the main layer, so mat.mainTextureScale must already hold the
        /// main scale when this runs.
        /// </summary>
        private static void _SetMaskInfo(UnityEngine.Material mat, TextureInfo mainTexInfo, TextureInfo texInfo)
        {
            if (texInfo == null) return;
            ShaderUtility.SetMaskTexture(mat, texInfo.Texture);
            // The main scale is divided by the info's Scale per axis: a main scale of (2, 2) and a
            // mask Scale of (1, 0.5) give (2, 4).
            ShaderUtility.SetMaskScale(mat, new UnityEngine.Vector2(mat.mainTextureScale.x / texInfo.Scale.x, mat.mainTextureScale.y / texInfo.Scale.y));
            ShaderUtility.SetMaskOffset(mat, texInfo.Offset);
            // A portrait main texture adds 90 degrees to the mask rotation; square and landscape
            // use the info's rotation as given.
            ShaderUtility.SetMaskRotation(mat, mainTexInfo.Size.x >= mainTexInfo.Size.y ? texInfo.Rotation : texInfo.Rotation + 90f);
        }

        /// <summary>
        /// Works like _SetMaskInfo for the gap layer, with the scale relative to the main scale.
        /// </summary>
        private static void _SetGapInfo(UnityEngine.Material mat, TextureInfo mainTexInfo, TextureInfo texInfo)
        {
            if (texInfo == null) return;
            ShaderUtility.SetGapTexture(mat, texInfo.Texture);
            // A main scale of (2, 2) with the gap Scale of (1, 0.25) set by TQ_4 gives a gap scale
            // of (2, 8).
            ShaderUtility.SetGapScale(mat, new UnityEngine.Vector2(mat.mainTextureScale.x / texInfo.Scale.x, mat.mainTextureScale.y / texInfo.Scale.y));
            ShaderUtility.SetGapOffset(mat, texInfo.Offset);
            // As for the mask, a portrait main texture adds 90 degrees to the gap rotation.
            ShaderUtility.SetGapRotation(mat, mainTexInfo.Size.x >= mainTexInfo.Size.y ? texInfo.Rotation : texInfo.Rotation + 90f);
        }

        /// <summary>
        /// Returns the tiling pair adjusted for the material's global rotation plus the layer's own
        /// rotation, blending between the original and swapped pair.
        /// </summary>
        private static UnityEngine.Vector2 _ExchangeTiling(UnityEngine.Material mat, float xTiling, float yTiling, float channelRotation)
        {
            float globalRotation = ShaderUtility.GetGlobalRotation(mat);
            float totalRotation = globalRotation + channelRotation;
            // Taking the absolute value makes negative rotations act like positive ones, so -90
            // swaps the axes the same as 90.
            float multiple = UnityEngine.Mathf.Abs(totalRotation / 90f);
            // Progress runs from 0 to 1 over each even quarter turn and back to 0 over each odd
            // one. For example, 90 degrees gives 1 (axes swapped), 180 gives 0 (axes kept), 135
            // gives 0.5 and 99 gives 0.9.
            float progress = 1f - UnityEngine.Mathf.Abs(multiple % 2f - 1f);

            // Progress 0 keeps (xTiling, yTiling), 1 swaps them, and values between blend both:
            // tiling (2, 4) at progress 0.5 gives (3, 3).
            float x = UnityEngine.Mathf.Lerp(xTiling, yTiling, progress);
            float y = UnityEngine.Mathf.Lerp(yTiling, xTiling, progress);

            return new UnityEngine.Vector2(x, y);
        }

        /// <summary>
        /// Computes a channel's size-based tiling and swaps it when the channel and main texture
        /// differ in orientation, reporting the swap as a 90 degree rotation.
        /// </summary>
        private static ExchangeInfo _DataExchange(TextureInfo mainTexInfo, TextureInfo texInfo)
        {
            // A null info or a zero size gives a tiling of 1 on that axis.
            float x = texInfo != null && texInfo.Size.x != 0f ? _TILING_FACTOR / texInfo.Size.x : 1f;
            float y = texInfo != null && texInfo.Size.y != 0f ? _TILING_FACTOR / texInfo.Size.y : 1f;
            float rotation = 0f;
            // Without both infos there is no orientation to compare, so the tiling stays unswapped
            // and the rotation stays 0.
            if (mainTexInfo != null && texInfo != null)
            {
                // A swap happens when the main texture is landscape or square and the channel
                // portrait, or the main portrait and the channel landscape; a square channel never
                // swaps. Example: a main of 800x400 and a channel of 200x400 give (4, 2), swapped
                // to (2, 4) with rotation 90.
                if (mainTexInfo.Size.x >= mainTexInfo.Size.y && texInfo.Size.x < texInfo.Size.y ||
                    mainTexInfo.Size.x < mainTexInfo.Size.y && texInfo.Size.x > texInfo.Size.y)
                {
                    float temp = x;
                    x = y;
                    y = temp;
                    rotation = 90f;
                }
            }
            // The possibly swapped tiling and the rotation go back to the channel setters, which
            // read them as Tiling and DeltaRotation.
            return new ExchangeInfo(x, y, rotation);
        }
    }
}
