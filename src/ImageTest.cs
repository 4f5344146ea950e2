/*
 * Takes a photo from a native Android plugin, lets the user drag and resize a square selection
 * over a scaled preview, and reduces that square to a 64×64 texture that can be posted to or
 * deleted from the icon server. handle copies the plugin's raw RGBA rows into colors_ and
 * texture_. setTextureToPreview fits the preview and resets the selection, and OnGUI and
 * OnSliderChanged then move and size it through clipCenter_ and clipSize_, with setSelectFrame
 * redrawing the masks. clipImage builds dstTexture_ from the selection, and postImage encodes and
 * uploads it. Long steps run as coroutines between lockUI and unlockUI, and every input handler
 * checks lock_ and dialog_ so only one operation runs at a time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ImageTest : MonoBehaviour
{
    #region Constant
    /// <summary>
    /// Top-left offset of the drag area in default virtual screen units; Start scales it by the
    /// virtual scale and adds the game screen offset to build editorRect_.
    /// </summary>
    private readonly static Vector2 EditorRectOffset = new Vector2(15f, 103.10748f);
    private readonly static Vector2 EditorRectSize = new Vector2(652f, 532f);
    /// <summary>
    /// Place codes passed to the picker plugin's openPluginImagePicker call.
    /// </summary>
    private const int ImagePlaceInternal = 0;
    private const int ImagePlaceExternal = 1;
    private const int OffsetY = -48; 	// スクリーン下部のボタンの分ずらす
    /// <summary>
    /// Horizontal centre of the preview area, in the same position units as the sprites and
    /// clipCenter_.
    /// </summary>
    private const float PreviewOffsetX = -138f;
    /// <summary>
    /// Size of the preview area; setTextureToPreview fits the image inside the smaller of the two,
    /// and setSelectFrame spans its masks across the full area.
    /// </summary>
    private const int PreviewInitialWidth = 624;
    private const int PreviewInitialHeight = 452;
    /// <summary>
    /// Five-tap low-pass filter used by resize; the taps sum to (-1+2+6+2-1)/8 = 1, so a flat
    /// colour passes through unchanged.
    /// </summary>
    private readonly static float[] CDF53LowPass = new float[] {
	   -1f / 8f, 2f / 8f, 6f / 8f, 2f / 8f, -1f / 8f
    };
    private readonly static float[] Daubechies4 = new float[] {
        -0.1830127f,
        -0.3169873f,
        1.1830127f,
        -0.6830127f
    };
    #endregion Constant

    #region Variable
    public GameObject bgmPrefab_;
    public Camera mainCamera_;
    public SpriteText title_;
    public SimpleSprite[] selectFrames_;
    public SimpleSprite[] frameLines_;
    public SimpleSprite previewImage_;
    public SimpleSprite clippedImage_;
    public UIButton buttonPhotoLibrary_;    // 内部ストレージ
    public UIButton buttonPhotoAlbum_;      // 外部ストレージ
    public UISlider slider_;
    public UIButton clipImage_;
    public UIButton deleteImage_;
    public UIButton upload_;
    public UIButton close_;
    public Texture2D transparent_;

    private Texture2D texture_;
    /// <summary>
    /// Source pixels in Unity row order (bottom row first), width*height long, matching texture_.
    /// </summary>
    private Color32[] colors_;
    /// <summary>
    /// The finished 64×64 icon; null means there is nothing to upload, and unlockUI keeps the
    /// upload button disabled while it is null.
    /// </summary>
    private Texture2D dstTexture_;
    private CustomInput customInput_;
    /// <summary>
    /// Virtual pointer in screen pixels with y flipped; OnGUI moves it by the drag delta and resets
    /// it to the drag area's centre for each new image.
    /// </summary>
    private Vector2 inputPosition_;
    private AudioFadeEffect bgm_;
    /// <summary>
    /// Edge of the square selection in texture pixels; setTextureToPreview resets it to 64 and
    /// OnSliderChanged changes it.
    /// </summary>
    private int clipSize_ = 64;
    /// <summary>
    /// Centre of the selection in preview position units, kept so the whole square stays inside
    /// calcTextureRect.
    /// </summary>
    private Vector2 clipCenter_;
    private GameObject dialog_;
    private Rect editorRect_;
    /// <summary>
    /// While true, the input handlers and OnGUI ignore input; set by lockUI, and directly by
    /// OnClickDelete while the confirm dialog is open.
    /// </summary>
    private bool lock_;
    /// <summary>
    /// True for an owner icon, false for a club icon; it picks the title, dialog strings, server
    /// scripts and cache calls.
    /// </summary>
    private bool isOwnerIcon_ = true;
    #endregion // Variable

    #region Function
    #region OpenConnect
    private void OpenPluginImagePicker_(int place)
    {
        // Binding is initialized on first use; if the plugin class still cannot be obtained, the
        // picker is silently not opened.
        if (null == Binding.utilClass_)
        {
            Binding.initialize();
            if (null == Binding.utilClass_)
                return;
        }
        
        Binding.utilClass_.CallStatic("openPluginImagePicker", place);
    }

    private void ClosePluginImagePicker_()
    {
    }

    private int GetPluginImageWidth_()
    {
        return Binding.utilClass_.CallStatic<int>("getImageWidth");
    }

    private int GetPluginImageHeight_()
    {
        return Binding.utilClass_.CallStatic<int>("getImageHeight");
    }

    private int GetImageRowBytes_()
    {
        return Binding.utilClass_.CallStatic<int>("getImageRowBytes");
    }

    /// <summary>
    /// The picked image comes back as separate calls for pixel bytes, width, height and row stride,
    /// which handle combines.
    /// </summary>
    private byte[] GetPluginImageRawBytes_()
    {
        return Binding.utilClass_.CallStatic<byte[]>("getImageRawBytes");
    }
    #endregion OpenConnect

    #region Cycle
    void initTouchPosition()
    {
        // The virtual pointer starts at the drag area's centre, so the first drag moves the
        // selection relative to that point.
        inputPosition_ = editorRect_.center;
    }

    IEnumerator Start()
    {
        var context = GameContext.instance;

        int msgFlag = 0;
        // A message value of 1 means a club icon; a missing message or any other value keeps the
        // owner icon default.
        if (context.receiveMessageAsInt(GameContext.MessageID.Param0, ref msgFlag))
        {
            isOwnerIcon_ = !(1 == msgFlag);
        }

        // Until an image is loaded, the preview, result, clip and upload buttons, slider and
        // selection masks stay hidden or disabled.
        previewImage_.gameObject.SetActive(false);
        clippedImage_.gameObject.SetActive(false);
        ObjectUtil.enableButton(false, clipImage_);
        ObjectUtil.enableButton(false, upload_);
        slider_.controlIsEnabled = false;

        for (int i = 0; i < selectFrames_.Length; ++i)
        {
            selectFrames_[i].gameObject.SetActive(false);
            frameLines_[i].gameObject.SetActive(false);
            frameLines_[i].GetComponent<Renderer>().material.color = Color.white;
        }

        buttonPhotoLibrary_.SetValueChangedDelegate(OnClickPhotoLibrary);
        buttonPhotoLibrary_.Text = "内部ストレージ/ＳＤカード";
        // Only the single picker button is kept; buttonPhotoAlbum_ is destroyed and nulled, so
        // lockUI and unlockUI test it before use.
        Destroy(buttonPhotoAlbum_.gameObject);
        buttonPhotoAlbum_ = null;
        clipImage_.SetValueChangedDelegate(OnClickClipImage);
        upload_.SetValueChangedDelegate(OnClickUpload);
        deleteImage_.SetValueChangedDelegate(OnClickDelete);
        close_.SetValueChangedDelegate(OnClickClose);
        slider_.SetValueChangedDelegate(OnSliderChanged);

        LevelLoader.startWipeOut();

        // In the editor and Windows player, touches are replaced by mouse input through
        // CustomInputMouse.
        if(Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            customInput_ = new CustomInputMouse();
        }
        else
        {
            customInput_ = new CustomInput();
        }

        Vector2 gameScreenOffset;
        GameContext.instance.calcAdjustGameScreenOffset(out gameScreenOffset);
        gameScreenOffset.x += EditorRectOffset.x *
            GameStatic.getVirtualScaleXFromDefault();
        gameScreenOffset.y += EditorRectOffset.y *
            GameStatic.getVirtualScaleYFromDefault();
        float width = EditorRectSize.x *
            GameStatic.getVirtualScaleXFromDefault();
        float height = EditorRectSize.y *
            GameStatic.getVirtualScaleYFromDefault();
        // editorRect_ is in screen pixels; OnGUI only accepts drags whose flipped position falls
        // inside it.
        editorRect_ = new Rect(gameScreenOffset.x,
            gameScreenOffset.y, width, height);
        initTouchPosition();
        clipCenter_ = Vector2.zero;

        // コントローラー作成
        GameObject bgmObj =
            Instantiate(bgmPrefab_);
        bgmObj.transform.parent = transform;
        bgm_ = bgmObj.GetComponent<AudioFadeEffect>();
        if (null == bgm_)
        {
            bgm_ = bgmObj.AddComponent<AudioFadeEffect>();
        }
        bgm_.play();

        if (isOwnerIcon_)
        {
            title_.Text = "オーナーアイコン作成";
        }
        else
        {
            title_.Text = "クラブアイコン作成";
        }

        // Camera setup and the opening dialog are deferred by one frame; the dialog sets dialog_,
        // which blocks input until OnClickDialog closes it.
        yield return 0;

        context.setMainCamera(mainCamera_);
        var dialogDB = context.mCommonDialogDB;
        setString(dialogDB);
        dialog_ = dialogDB.createDialog(
            CommonDialog.ID.OwnerIconCreate, OnClickDialog, true, CommonDialog.DefaultZOffset);
        GameContext.unloadAssets();
    }

    /// <summary>
    /// Fills the dialog name parameter with the owner or club wording before each dialog is
    /// created.
    /// </summary>
    void setString(CommonDialog.CommonDialogDB dialogDB)
    {
        if (isOwnerIcon_)
        {
            dialogDB.setString(CommonDialog.ParamID.OwnerName, "オーナー");
        }
        else
        {
            dialogDB.setString(CommonDialog.ParamID.OwnerName, "クラブ");
        }
    }

    /// <summary>
    /// 線形補完された画素を求める.
    /// </summary>
    /// <returns>線形補完された画素</returns>
    /// <param name="x">x座標</param>
    /// <param name="y">y座標</param>
    /// <param name="width">画像横幅</param>
    /// <param name="height">画像縦幅</param>
    /// <param name="pixels">画像データ</param>
    public static Color getPixelLinear(
        float x,
        float y,
        int width,
        int height,
        Color32[] pixels)
    {
        // Bilinear sample. The caller must keep x and y within [0, width-1] and [0, height-1];
        // only the right and upper neighbours are clamped to the last column or row. For example,
        // x=2.25 and y=0.5 blend columns 2 and 3 at 0.25 and rows 0 and 1 at 0.5.
        int x0 = Mathf.FloorToInt(x);
        int y0 = Mathf.FloorToInt(y);
        int x1 = Mathf.Min(x0 + 1, width - 1);
        int y1 = Mathf.Min(y0 + 1, height - 1);
        Color p00 = pixels[y0 * width + x0];
        Color p10 = pixels[y0 * width + x1];
        Color p01 = pixels[y1 * width + x0];
        Color p11 = pixels[y1 * width + x1];
        float dx = x - x0;
        Color i0 = Color.Lerp(p00, p10, dx);
        Color i1 = Color.Lerp(p01, p11, dx);
        float dy = y - y0;
        return Color.Lerp(i0, i1, dy);
    }

    /// <summary>
    /// 2^n乗のテクスチャサイズのnを算出.
    /// </summary>
    /// <returns>2^n乗のテクスチャサイズのn</returns>
    /// <param name="size">テクスチャサイズ</param>
    public static int calcPow2(int size)
    {
        // Floor of log2; for example, 64 gives 6 and 100 gives 6.
        return Mathf.FloorToInt(Mathf.Log(size, 2));
    }

    /// <summary>
    /// sizeを超えない最大の2のべき乗を求める.
    /// </summary>
    public static int calcPow2FloorSize(int size)
    {
        // For example, 100 gives 64 and 200 gives 128; clipImage uses it to pick the working
        // square.
        float log = Mathf.Floor(Mathf.Log(size, 2));
        return Mathf.CeilToInt(Mathf.Pow(2, log));
    }

    // リサイジング
    /// <summary>
    /// 画像を半分ずつ縮小.
    /// </summary>
    /// <param name="pixels">画像データ</param>
    /// <param name="size">現在のテクスチャサイズ</param>
    /// <param name="count">リサイジング回数</param>
    public static void resize(Color[] pixels, int size, int count)
    {
        // The buffer holds one filtered row or column before it is written back, so each pass can
        // run in place in pixels.
        Color[] row = new Color[size];
        for (int p = 0; p < count; ++p)
        {
            // Each pass halves a size×size square stored with stride size. After it, the top-left
            // half×half square is stored with stride half, so after count passes the first 64*64
            // entries form a 64-wide image when clipImage ends at 64.
            int half = size >> 1;
            int n = 0;
            int m = 0;

            // 最初にすべての行を処理する
            for (int i = 0; i < size; ++i)
            {
                int o = 0;
                for (int col = 0; col < size; col += 2)
                {
                    // ローパス計算
                    row[o] = Color.clear;
                    for (int k = 0; k < CDF53LowPass.Length; ++k)
                    {
                        // Taps outside the row repeat the edge pixel instead of reading into the
                        // neighbouring row.
                        int sc = Mathf.Clamp(k - 2 + col, 0, size - 1);
                        row[o] += pixels[m + sc] * CDF53LowPass[k];
                    }

                    o++;
                }

                // Row i is packed at i*half, which is never beyond its own source start i*size, so
                // rows not yet read are never overwritten.
                Array.Copy(row, 0, pixels, n, half);

                m += size;
                n += half;
            }

            // 残りの列を処理する
            for (int col = 0; col < half; col++)
            {
                int o = 0;
                for (int row2 = 0; row2 < size; row2 += 2)
                {
                    // ローパス計算
                    row[o] = Color.clear;
                    for (int k = 0; k < CDF53LowPass.Length; ++k)
                    {
                        int sr = Mathf.Clamp(k - 2 + row2, 0, size - 1);
                        // After the row pass the image is stored with stride half, so a column is
                        // read at col + row*half.
                        row[o] += pixels[col + sr * half] * CDF53LowPass[k];
                    }

                    o++;
                }

                m = 0;
                o = 0;
                for (int i = 0; i < half; ++i)
                {
                    // The column was fully filtered into row first, so writing its halved values
                    // over the top half of the same column loses nothing still needed.
                    pixels[m + col] = row[o];
                    m += half;
                    o++;
                }
            }

            size = size >> 1;
        }

        row = null;
    }
    #endregion Cycle

    #region Event
    void handle(string msg)
    {
        byte[] rawBytes = null;
        int width = 0;
        int height = 0;
        int rowBytes = 0;

        if (!String.IsNullOrEmpty(msg))
        {
            if (null != Binding.utilClass_)
            {
                // Only the "pick" message reads the image; any other or empty message, or a
                // missing plugin, leaves rawBytes null and skips to the cleanup below.
                if (msg == "pick")
                {
                    rawBytes = GetPluginImageRawBytes_();
                    width = GetPluginImageWidth_();
                    height = GetPluginImageHeight_();
                    rowBytes = GetImageRowBytes_();
                }
            }
        }
        
        if (rawBytes != null)
        {
            int pixelCount = width * height; 
            colors_ = new Color32[pixelCount];
            
            int dstRowWidth = width * 4; // RGBA
            // Source rows are read from the last row upward because Unity pixel arrays start at
            // the bottom row. rowBytes is used as the stride, so any row padding beyond width*4 is
            // skipped.
            int srcColumn = (height - 1) * rowBytes;
            
            for (int dstRow = 0, rgbaIndex = 0; dstRow < height; ++dstRow)
            {
                int i = srcColumn;
                
                for (int x = 0; x < width; ++x)
                {
                    // Four bytes per pixel are taken in R, G, B, A order.
                    colors_[rgbaIndex + x] = new Color32(
                                                rawBytes[i],     // R
                                                rawBytes[i + 1], // G
                                                rawBytes[i + 2], // B
                                                rawBytes[i + 3]);// A
                    i += 4;
                }
                
                srcColumn -= rowBytes;
                rgbaIndex += width;
            }
            
            rawBytes = null;

            // 前にスタートした機能を停止（画像表示ルーチンが複数回動くのを抑止する）
            StopAllCoroutines();
            
            texture_ = ObjectUtil.createIconTexture(width, height);
            texture_.SetPixels32(colors_);
            texture_.Apply();
            
            // A new image invalidates any earlier icon, so the check below disables upload and
            // blanks the result sprite.
            dstTexture_ = null;
            setTextureToPreview();
            initTouchPosition();
        }
        
        ClosePluginImagePicker_();
        // Also reached when no image was picked: if no icon has been made yet, upload stays
        // disabled.
        if (null == dstTexture_)
        {
            #region 切り取られた画像
            ObjectUtil.enableButton(false, upload_);
            ObjectUtil.setTextureToSprite(clippedImage_, transparent_);
            #endregion
        }

        Binding.GC();

        GameContext.GC();
        GameContext.unloadAssets();
    }
    #endregion Event

    #region HundleMethod
    void Update()
    {
        // Input is polled once per frame so OnGUI can read the touch phase, position and delta.
        customInput_.update();
    }

    void setSelectFrame(Rect texRect)
    {
        // The selection is drawn as four masks (left, right, above, below) and four outline bars,
        // all sized in preview units from clipSize_ times the texture-to-screen ratio.
        float ratio = textureToScreenRatio();
        float clipWH = clipSize_ * ratio;
        float hhw = clipWH * 0.5f;

        // Left mask width runs from the preview's left edge (PreviewOffsetX - 312 = -450) to the
        // selection's left edge; its centre is that edge plus half the width.
        float fw = ((PreviewInitialWidth * 0.5f) + clipCenter_.x - hhw - PreviewOffsetX);
        float x = (fw - PreviewInitialWidth) * 0.5f + PreviewOffsetX;
        Vector3 scale = selectFrames_[0].transform.localScale;
        scale.x = fw;
        scale.y = clipWH;
        selectFrames_[0].transform.localScale = scale;
        Vector3 pos = selectFrames_[0].transform.position;
        pos.x = x;
        pos.y = clipCenter_.y;
        selectFrames_[0].transform.position = pos;

        // Right mask width runs from the selection's right edge to the preview's right edge
        // (PreviewOffsetX + 312 = 174).
        float fe = ((PreviewInitialWidth * 0.5f) - clipCenter_.x - hhw + PreviewOffsetX);
        float e = (PreviewInitialWidth - fe) * 0.5f + PreviewOffsetX;
        scale = selectFrames_[1].transform.localScale;
        scale.x = fe;
        scale.y = clipWH;
        selectFrames_[1].transform.localScale = scale;
        pos = selectFrames_[1].transform.position;
        pos.x = e;
        pos.y = clipCenter_.y;
        selectFrames_[1].transform.position = pos;

        // Top mask height runs from the selection's top to the preview's top edge (OffsetY + 226 =
        // 178); it spans the full preview width.
        float fn = ((PreviewInitialHeight * 0.5f) - clipCenter_.y - hhw + OffsetY);
        float n = (PreviewInitialHeight - fn) * 0.5f + OffsetY;
        scale = selectFrames_[2].transform.localScale;
        scale.x = PreviewInitialWidth;
        scale.y = fn;
        selectFrames_[2].transform.localScale = scale;
        pos = selectFrames_[2].transform.position;
        pos.x = PreviewOffsetX;
        pos.y = n;
        selectFrames_[2].transform.position = pos;

        // The bottom mask takes the height left below the selection, down to the bottom edge at
        // OffsetY - 226 = -274.
        float fs = PreviewInitialHeight - fn - clipWH;
        float s = (fs - PreviewInitialHeight) * 0.5f + OffsetY;
        scale = selectFrames_[3].transform.localScale;
        scale.x = PreviewInitialWidth;
        scale.y = fs;
        selectFrames_[3].transform.localScale = scale;

        pos = selectFrames_[3].transform.position;
        pos.x = PreviewOffsetX;
        pos.y = s;
        selectFrames_[3].transform.position = pos;

        #region Line
        // The outline is 5 ratio units longer and set 2 units outside each edge, so it sits just
        // outside the selected square; at ratio 1 with clipSize_ 64, the bars are at centre ±34.
        clipWH += 5f * ratio;
        hhw += 2f * ratio;

        scale = frameLines_[0].transform.localScale;
        scale.y = clipWH;
        frameLines_[0].transform.localScale = scale;
        pos = frameLines_[0].transform.position;
        pos.x = clipCenter_.x - hhw;
        pos.y = clipCenter_.y;
        frameLines_[0].transform.position = pos;

        scale = frameLines_[1].transform.localScale;
        scale.y = clipWH;
        frameLines_[1].transform.localScale = scale;
        pos = frameLines_[1].transform.position;
        pos.x = clipCenter_.x + hhw;
        pos.y = clipCenter_.y;
        frameLines_[1].transform.position = pos;

        scale = frameLines_[2].transform.localScale;
        scale.x = clipWH;
        frameLines_[2].transform.localScale = scale;
        pos = frameLines_[2].transform.position;
        pos.x = clipCenter_.x;
        pos.y = clipCenter_.y + hhw;
        frameLines_[2].transform.position = pos;

        scale = frameLines_[3].transform.localScale;
        scale.x = clipWH;
        frameLines_[3].transform.localScale = scale;
        pos = frameLines_[3].transform.position;
        pos.x = clipCenter_.x;
        pos.y = clipCenter_.y - hhw;
        frameLines_[3].transform.position = pos;
        #endregion // Line
    }

    void setTextureToPreview()
    {
        // Fits the longer side into min(624, 452) = 452 without enlarging; for example, 1000×800
        // gives 452×361.6 and 300×600 gives 226×452.
        float max = Mathf.Max(
            Mathf.Min(texture_.width, texture_.height), 64);
        int initSize = Mathf.Min(
            PreviewInitialWidth, PreviewInitialHeight);
        float height;
        float width;
        if (texture_.width < texture_.height)
        {
            height = Mathf.Min(texture_.height, initSize);
            float ratio = height / texture_.height;
            width = ratio * texture_.width;
        }
        else
        {
            width = Mathf.Min(texture_.width, initSize);
            float ratio = width / texture_.width;
            height = ratio * texture_.height;
        }

        previewImage_.width = width;
        previewImage_.height = height;
        Vector3 pos = previewImage_.transform.position;
        pos.x = PreviewOffsetX;
        pos.y = OffsetY;
        previewImage_.transform.position = pos;

        ObjectUtil.setTextureToSprite(previewImage_, texture_);
        // Each new image restarts with a 64-pixel selection at slider 0, centred on the preview.
        clipSize_ = 64;
        slider_.Value = 0;

        float clipWH = 0.5f * clipSize_ * textureToScreenRatio();
        Rect texRect = calcTextureRect();
        clipCenter_ = texRect.center;

        if (!previewImage_.gameObject.activeSelf)
            previewImage_.gameObject.SetActive(true);
        if (!slider_.controlIsEnabled)
        {
            slider_.controlIsEnabled = true;
            setSliderText();
        }
        // The clip button and selection frames are only shown when no operation holds the lock.
        if (!lock_ && !clipImage_.controlIsEnabled)
        {
            ObjectUtil.enableButton(true, clipImage_);
            for (int i = 0; i < selectFrames_.Length; ++i)
            {
                selectFrames_[i].gameObject.SetActive(true);
                frameLines_[i].gameObject.SetActive(true);
            }
        }
        setSelectFrame(texRect);
    }

    void OnClickPhotoLibrary(IUIObject obj)
    {
        if (!lock_ && null == dialog_)
        {
            // The single remaining picker button opens the place given by ImagePlaceExternal.
            OpenPluginImagePicker_(ImagePlaceExternal);
        }
    }

    void OnClickPhotoAlbum(IUIObject obj)
    {
        if (!lock_ && null == dialog_)
        {
            OpenPluginImagePicker_(ImagePlaceInternal);
        }
    }

    void OnClickClose(IUIObject obj)
    {
        if (!lock_)
        {
            ObjectUtil.destroyGameObject(ref dialog_);
            GameContext.unloadAssets();

            if (isOwnerIcon_)
            {
                // DataCenterに遷移する
                // （アイコンの再読込を伴わないため）
                GameContext.instance.ChangeScene(
                    GameContext.Scene.DataCenter);
            }
            else
            {
                // メインシーンに戻る
                GameContext.instance.ChangeScene(
                    GameContext.Scene.Main);
            }
        }
    }

    void OnClickClipImage(IUIObject obj)
    {
        if (!lock_ && null == dialog_ && null != texture_)
        {
            lockUI();

            // 前にスタートした機能を停止（画像表示ルーチンが複数回動くのを抑止する）
            StopAllCoroutines();

            // 少し時間が必要なので
            StartCoroutine(clipImage());
        }
    }

    void OnClickUpload(IUIObject obj)
    {
        if (!lock_ && null == dialog_ && null != dstTexture_)
        {
            lockUI();

            // 前にスタートした機能を停止（画像表示ルーチンが複数回動くのを抑止する）
            StopAllCoroutines();

            // 少し時間が必要なので
            StartCoroutine(postImage());
        }
    }

    void OnClickDelete(IUIObject obj)
    {
        if (!lock_ && null == dialog_)
        {
            // lock_ is set without lockUI, so the buttons still look enabled while the confirm
            // dialog blocks their handlers.
            lock_ = true;
            var dialogDB = GameContext.instance.mCommonDialogDB;
            setString(dialogDB);
            dialog_ = dialogDB.createDialog(
                CommonDialog.ID.OwnerIconDelete, OnClickDeleteDialog, true, CommonDialog.DefaultZOffset);
        }
    }

    void OnClickDeleteDialog(GameObject dialog, int buttonNo)
    {
        // Negative button numbers leave the dialog open; button 1 confirms the server delete, and
        // any other button only closes the dialog.
        if (0 <= buttonNo)
        {
            lock_ = false;
            ObjectUtil.destroyGameObject(ref dialog_);
            if (1 == buttonNo)
            {
                lockUI();

                // 前にスタートした機能を停止（画像表示ルーチンが複数回動くのを抑止する）
                StopAllCoroutines();

                // 少し時間が必要なので
                StartCoroutine(deleteImage());
            }
        }
    }

    void setSliderText()
    {
        slider_.Text = string.Format("({0} x {1}) ピクセル", clipSize_, clipSize_);
    }

    void OnSliderChanged(IUIObject obj)
    {
        // The slider value 0..1 maps to 64..max(shortest side, 64) and is capped at the shortest
        // side. For example, with a shortest side of 800, a value of 0.5 gives 64 + 0.5*736 = 432;
        // with a shortest side of 40, the size is 40. The slider is only enabled by
        // setTextureToPreview, after texture_ is set.
        float shortest = Mathf.Min(texture_.width, texture_.height);
        float max = Mathf.Max(shortest, 64);
        float value = slider_.Value * (max - 64) + 64; // 64以上
        if (value > shortest)
            value = shortest;
        clipSize_ = Mathf.FloorToInt(value);
        setSliderText();

        Rect texRect = calcTextureRect();
        float clipWH = clipSize_ * textureToScreenRatio();
        float hw = clipWH * 0.5f;
        // After resizing, the centre is pulled back so the whole square stays inside the preview.
        clipCenter_.x = Mathf.Clamp(clipCenter_.x, texRect.xMin + hw, texRect.xMax - hw);
        clipCenter_.y = Mathf.Clamp(clipCenter_.y, texRect.yMin + hw, texRect.yMax - hw);
        setSelectFrame(texRect);
    }

    /// <summary>
    /// Uses the same side that setTextureToPreview fitted: height for portrait images, width
    /// otherwise.
    /// </summary>
    float textureToScreenRatio()
    {
        if (texture_.width < texture_.height)
            return previewImage_.height / texture_.height;
        else
            return previewImage_.width / texture_.width;
    }

    float screenToTextureRatio()
    {
        if (texture_.width < texture_.height)
            return texture_.height/ previewImage_.height;
        else
            return texture_.width / previewImage_.width;
    }

    /// <summary>
    /// Rectangle the preview covers, in the same position units as clipCenter_, with y growing
    /// upward.
    /// </summary>
    Rect calcTextureRect()
    {
        float hw = 0.5f * previewImage_.width;
        float hh = 0.5f * previewImage_.height;
        float cx = previewImage_.transform.position.x;
        float cy = previewImage_.transform.position.y;
        return Rect.MinMaxRect(cx - hw, cy - hh, cx + hw, cy + hh);
    }

    void OnGUI()
    {
        // Dragging only works with an image loaded, no dialog open and no operation running.
        if(lock_ || null == texture_ || null != dialog_ || customInput_.getTouchCount() <= 0) return;

        Rect texRect = calcTextureRect();

        var type = customInput_.getTouchPhase(0);

        if(type == TouchPhase.Moved || type == TouchPhase.Stationary)
        {
            // Frames whose deltaTime is under 0.0001 seconds are ignored.
            if(Time.deltaTime < 0.0001f) return;

            Vector2 inputPosition = customInput_.getPosition(0);
            inputPosition.y = Screen.height - inputPosition.y;
            if (!editorRect_.Contains(inputPosition)) return;
            // The virtual pointer moves by the touch delta times 8, in the opposite direction; for
            // example, a delta of (2,0) moves it by (-16,0).
            Vector2 newInputPosition = inputPosition_ -
                customInput_.getDeltaPosition(0) * 8;
            Vector2 cc = newInputPosition;
            // (座標は左下が原点になる)
            cc.x -= 0.5f * Screen.width;
            cc.y -= 0.5f * Screen.height;
            cc.x /= GameStatic.getVirtualScaleXFromDefault();
            cc.y /= GameStatic.getVirtualScaleYFromDefault();
            // A move is kept only if the converted point lies on the preview; otherwise both the
            // selection centre and the virtual pointer stay where they were.
            if (texRect.Contains(cc))
            {
                clipCenter_ = cc;
                inputPosition_ = newInputPosition;
            }

            float clipWH = clipSize_ * textureToScreenRatio();
            float hw = clipWH * 0.5f;
            clipCenter_.x = Mathf.Clamp(clipCenter_.x, texRect.xMin + hw, texRect.xMax - hw);
            clipCenter_.y = Mathf.Clamp(clipCenter_.y, texRect.yMin + hw, texRect.yMax - hw);

            setSelectFrame(texRect);
        }
    }
    #endregion

    #region Other
    void lockUI() 
    {
        lock_ = true;
        ObjectUtil.enableButton(false, buttonPhotoLibrary_);
        // buttonPhotoAlbum_ was destroyed and nulled in Start, so the Unity object test skips it.
        if (buttonPhotoAlbum_)
            ObjectUtil.enableButton(false, buttonPhotoAlbum_);
        ObjectUtil.enableButton(false, clipImage_);
        ObjectUtil.enableButton(false, upload_);
        ObjectUtil.enableButton(false, deleteImage_);
        ObjectUtil.enableButton(false, close_);
    }

    void unlockUI()
    {
        lock_ = false;
        ObjectUtil.enableButton(true, buttonPhotoLibrary_);
        if (buttonPhotoAlbum_)
            ObjectUtil.enableButton(true, buttonPhotoAlbum_);
        // Clip is only re-enabled with an image loaded, and upload only with a finished icon.
        if (null != texture_)
            ObjectUtil.enableButton(true, clipImage_);
        if (null != dstTexture_)
            ObjectUtil.enableButton(true, upload_);
        ObjectUtil.enableButton(true, deleteImage_);
        ObjectUtil.enableButton(true, close_);
    }

    IEnumerator clipImage()
    {
        var context = GameContext.instance;
        context.startIndicator();

        // colors_ is rebuilt from texture_ if it is missing, since the copy loops below read from
        // it.
        if (null == colors_)
            colors_ = texture_.GetPixels32();
        
        yield return 0;

        float ratio = screenToTextureRatio();
        int w = Mathf.Min(clipSize_, texture_.width);
        int h = Mathf.Min(clipSize_, texture_.height);
        int hw = w >> 1;
        int hh = h >> 1;
        Rect texRect = calcTextureRect();
        // Maps the selection centre from preview units to texture pixels and moves to its
        // lower-left corner. For example, with ratio 1000/452 ≈ 2.212, clipSize_ 200 and a centre
        // 100 units right of the preview's left edge, fx = 221.2 - 100 = 121.2, so x = 121. The
        // result is then clamped so the square fits in the texture.
        float fx = (clipCenter_.x - texRect.xMin) * ratio - hw;
        float fy = (clipCenter_.y - texRect.yMin) * ratio - hh;
        int x = Mathf.Clamp(Mathf.FloorToInt(fx), 0, texture_.width - w);
        int y = Mathf.Clamp(Mathf.FloorToInt(fy), 0, texture_.height - h);

        Color[] dstColors = null;
        // A selection of 64 or smaller (only possible when the image's shorter side is under 64)
        // is copied unscaled into the centre of a transparent 64×64 square.
        if (clipSize_ <= 64)
        {
            int dstSize = 4096;
            dstColors = new Color[dstSize];
            for (int i = 0; i < dstSize; ++i)
                dstColors[i] = Color.clear;

            yield return 0;

            // Padding that centres the copy; for example, w = 40 gives dx = 12. The shift by 6
            // multiplies the row by 64.
            int dx = (int)((64 - w) * 0.5f);
            int dy = (int)((64 - h) * 0.5f);
            for (int row = 0; row < h; ++row)
                for (int col = 0; col < w; ++col)
                    dstColors[((row + dy) << 6) + col + dx] = 
                        colors_[((row + y) * texture_.width) + col + x];
        }
        else
        {
            // Larger selections are first brought to the largest power of two not above clipSize_,
            // so resize can halve them exactly down to 64.
            int pow2Size = calcPow2FloorSize(clipSize_);
            int size = pow2Size * pow2Size;
            dstColors = new Color[size];
            
            for (int i = 0; i < size; ++i)
                dstColors[i] = Color.clear;
            
            yield return 0;

            #region upsamplingに対応する場合必要
            // When clipSize_ is not a power of two, the square is resampled bilinearly to
            // pow2Size. For example, clipSize_ 100 gives pow2Size 64, downRatio 0.64 and upRatio
            // 1.5625; x = 30 becomes newX = 19, and output column c samples source x = 1.5625*(c +
            // 19).
            if (pow2Size < clipSize_)
            {
                float upRatio = (float)clipSize_ / (float)pow2Size;
                float downRatio = (float)pow2Size / (float)clipSize_;
                int newW = Mathf.FloorToInt(w * downRatio);
                int newH = Mathf.FloorToInt(h * downRatio);
                int newX = Mathf.FloorToInt(x * downRatio);
                int newY = Mathf.FloorToInt(y * downRatio);

                for (int row = 0; row < newH; ++row)
                {
                    for (int col = 0; col < newW; ++col)
                    {
                        float sc = upRatio * (col + newX);
                        float sr = upRatio * (row + newY);
                        dstColors[row * pow2Size + col] = getPixelLinear(
                            sc,
                            sr,
                            texture_.width,
                            texture_.height,
                            colors_);
                    }
                }
            }
            else
            {
                for (int row = 0; row < h; ++row)
                    for (int col = 0; col < w; ++col)
                        dstColors[row * pow2Size + col] =
                            colors_[(row + y) * texture_.width + col + x];
            }
            #endregion

            yield return 0;

            // リサイジング
            int count = calcPow2(pow2Size) - calcPow2(64);
            resize(dstColors, pow2Size, count);
        }

        yield return 0;

        // Only the first 64*64 entries of dstColors hold the final image, stored with stride 64.
        dstTexture_ = ObjectUtil.createIconTexture(64, 64);
        dstTexture_.SetPixels(dstColors);
        dstTexture_.Apply();

        ObjectUtil.setTextureToSprite(clippedImage_, dstTexture_);
        clippedImage_.gameObject.SetActive(true);
        yield return 0;
        unlockUI();
        context.stopIndicator();

        dstColors = null;
        
        GameContext.GC();
        GameContext.unloadAssets();
    }

    IEnumerator postImage()
    {
        // The icon is sent as PNG; if encoding yields nothing, the UI is unlocked and nothing is
        // sent.
        byte[] imageBytes = dstTexture_.EncodeToPNG();
        if (null == imageBytes)
        {
            unlockUI();
            yield break;
        }

        var context = GameContext.instance;
        context.startIndicator();

        var builder = GameStatic.getTempStrBuilder();
        builder.Append(context.mIconServerURL);
        if (isOwnerIcon_)
        {
            builder.Append("/icon/up.php");
        }
        else
        {
            builder.Append("/icon/club_up.php");
        }
        string requestUrl = builder.ToString();

        WWWForm form = new WWWForm();
        form.AddField("userName", context.mUserData.mUserName);           // ユーザー名
        if (!isOwnerIcon_)
        {
            form.AddField("targetID", context.mUserData.mClubInfo.mClubID.ToString()); // クラブID
        }
        form.AddField("accessToken", _NetTask.TaskBase.AccessToken.ToString()); // SID

        form.AddBinaryData("userfile", imageBytes, "hoge.png", "image/png"); // 画像。

        // The raw multipart body from WWWForm is sent through UnityHTTP, so the form's headers,
        // which include the multipart content type, are copied onto the request.
        HTTP.Request request = new HTTP.Request("POST", requestUrl, form.data);

        foreach (KeyValuePair<string, string> kv in form.headers)
            request.SetHeader(kv.Key, kv.Value);

        request.Send();
        // The request is polled once per frame until done, keeping the UI locked and the indicator
        // running.
        do
        {
            yield return null;
        } while (!request.isDone);

        var dialogDB = GameContext.instance.mCommonDialogDB;
        setString(dialogDB);

        // A transport exception shows the failure dialog; otherwise any status from 200 to 399
        // counts as success.
        if (null != request.exception)
        {
            unlockUI();
            context.stopIndicator();
            dialog_ = dialogDB.createDialog(
                CommonDialog.ID.OwnerIconFail, OnClickDialog, true, CommonDialog.DefaultZOffset);
            yield break;
        }

        int status = request.response.status;
        if (null == request.exception && 200 <= status && status < 400)
        {
            // DataHolderに書く
            if (isOwnerIcon_)
            {
                // Owner icons are cached with the PNG bytes; club icons are cached with the
                // server's Last-Modified header instead.
                IconCaches.instance.add(
                    context.mUserData.mUserID,
                    dstTexture_,
                    imageBytes);
            }
            else
            {
                string newDate =
                    request.response.GetHeader("Last-Modified");
                IconCaches.instance.addClub(
                    context.mUserData.mClubInfo.mClubID,
                    dstTexture_,
                    newDate);
            }

            dialog_ = dialogDB.createDialog(
                CommonDialog.ID.OwnerIconSuccess, OnClickDialog, true, CommonDialog.DefaultZOffset);
        }
        else
        {
            dialog_ = dialogDB.createDialog(
                CommonDialog.ID.OwnerIconFail, OnClickDialog, true, CommonDialog.DefaultZOffset);
        }

        unlockUI();
        context.stopIndicator();
        GameContext.GC();
    }

    public static string createIconRequestError(HTTP.Request request)
    {
        return string.Empty;
    }

    // Serverから消す
    IEnumerator deleteImage()
    {
        var context = GameContext.instance;
        context.startIndicator();

        var builder = GameStatic.getTempStrBuilder();
        builder.Append(context.mIconServerURL);
        if (isOwnerIcon_)
        {
            // The user name is URL-escaped; the club variant also passes the club ID as targetID.
            builder.AppendFormat("/icon/del.php?userName={0}&accessToken={1}",
                Uri.EscapeDataString(context.mUserData.mUserName),
                _NetTask.TaskBase.AccessToken);
        }
        else
        {
            builder.AppendFormat("/icon/club_del.php?userName={0}&targetID={1}&accessToken={2}",
                Uri.EscapeDataString(context.mUserData.mUserName),
                context.mUserData.mClubInfo.mClubID,
                _NetTask.TaskBase.AccessToken);
        }
        string requestUrl = builder.ToString();

        HTTP.Request request = new HTTP.Request("GET", requestUrl);
        request.Send();
        do
        {
            yield return null;
        } while (!request.isDone);

        var dialogDB = GameContext.instance.mCommonDialogDB;
        setString(dialogDB);

        if (null != request.exception)
        {
            unlockUI();
            context.stopIndicator();
            dialog_ = dialogDB.createDialog(
                CommonDialog.ID.OwnerIconFail, OnClickDialog, true, CommonDialog.DefaultZOffset);
            yield break;
        }

        int status = request.response.status;
        if (null == request.exception && 200 <= status && status < 400)
        {
            // DataHolderから消す
            if (isOwnerIcon_)
            {
                IconCaches.instance.delete(context.mUserData.mUserID);
            }
            else
            {
                IconCaches.instance.deleteClub(
                    context.mUserData.mClubInfo.mClubID);
            }

            // After a successful delete, the local icon is dropped too, which disables upload
            // through unlockUI and hides the result sprite.
            dstTexture_ = null;
            ObjectUtil.setTextureToSprite(clippedImage_, transparent_);
            clippedImage_.gameObject.SetActive(false);

            dialog_ = dialogDB.createDialog(
                CommonDialog.ID.OwnerIconDeleteSuccess, OnClickDialog, true, CommonDialog.DefaultZOffset);
        }
        else
        {
            dialog_ = dialogDB.createDialog(
                CommonDialog.ID.OwnerIconFail, OnClickDialog, true, CommonDialog.DefaultZOffset);
        }
        
        unlockUI();
        context.stopIndicator();
        GameContext.GC();
    }

    /// <summary>
    /// Used for the opening, success and failure dialogs; button numbers below zero leave the
    /// dialog in place.
    /// </summary>
    void OnClickDialog(GameObject dialog, int buttonNo)
    {
        // 右SE死対策のため、delete呼びに制限した
        if (0 <= buttonNo)
            ObjectUtil.destroyGameObject(ref dialog_);
    }
    #endregion
    #endregion
}
