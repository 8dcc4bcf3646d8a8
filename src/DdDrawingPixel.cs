/*
 * Paints onto a low-resolution texture on a mesh from world positions. Each draw position becomes
 * a ray along +z that is cast against layer 8 only, and the hit's texture coordinate is scaled to
 * pixel coordinates. DoDraw stamps a scaled brush texture at steps along the stroke and blends it
 * into lTexture. DoPixelDraw instead sets one pixel of the hit object's own texture to currColor,
 * but only where a reference texture is opaque. A static instance field exposes the last awakened
 * component to other scripts, and DrawStart seeds the stroke's starting point used by DoDraw.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
//绘画的逻辑处理

public class DdDrawingPixel : MonoBehaviour
{
    public static DdDrawingPixel instance;

    #region 绘画变量

    public int currBrushID;         //当前使用画笔的id
    public Texture2D currBrush;     //画的笔刷（笔头）
    public Color currColor;         //当前笔刷的颜色
    public Texture2D lTexture;      //画布图片
    public Texture2D Texture_A;
    public MeshRenderer meshRender; //画布模型的材质
    public Texture2D[] allBrush;    //存储所有笔刷图片
    public Slider slider;           //滑动设置笔刷大小

    #endregion


    #region //画的线

    private Vector2 lastPos;
    private float MIN_ALPHA = 0;
    private float MAX_ALPHA = 1;

    #endregion

    private void Awake()
    {
        instance = this;
    }

    #region 
    // Use this for initialization
    void Start()
    {
        SetBursh();

        // Shrinks the canvas to 18×17 pixels and uses point filtering so each pixel shows as a
        // sharp block instead of being smoothed.
        lTexture = ScaleTexture(lTexture, 18, 17);
        lTexture.filterMode = FilterMode.Point;
        meshRender.material.mainTexture = lTexture;
    }

    // Update is called once per frame
    void Update()
    {
    }

    #endregion

    #region 方法

    /// <summary>
    /// 开始绘画方法
    /// </summary>
    /// <param name="DrawPos"></param>
    public void DrawStart(Vector2 DrawPos)
    {
        lastPos = DrawPos;
    }

    /// <summary>
    /// 开始绘画方法
    /// </summary>
    /// <param name="DrawPos"></param>
    public void DoDraw(Vector2 DrawPos)
    {
        while (true)
        {
            Vector2 detaP = DrawPos - lastPos;
            // Moves at most a fixed step toward the target on each pass, and that step is tied to
            // brush width. For example, a 20-pixel-wide brush steps 0.1 units, so a 0.5-unit
            // stroke is stamped about five times.
            Vector2 p1 = lastPos + Vector2.ClampMagnitude(detaP, currBrush.width * 0.005f);

            Ray ray = new Ray(p1, new Vector3(0, 0, 100));
            Debug.DrawRay(p1, new Vector3(0, 0, 100));

            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 100, 1 << 8))
            {
                Vector2 pixerPos = hit.textureCoord;
                pixerPos.x *= lTexture.width;
                pixerPos.y *= lTexture.height;
                Draw(pixerPos, lTexture);
            }

            lastPos = p1;

            // The loop ends once it is within 0.05 of the target. The texture is uploaded only
            // then, once per call, rather than after every stamp.
            if (Vector2.Distance(DrawPos, lastPos) < 0.05f)
            {
                lTexture.Apply();
                break;
            }
        }
    }

    /// <summary>
    /// 绘画方法
    /// </summary>
    /// <param name="pPoint"></param>
    /// <param name="pTexture"></param>
    public void Draw(Vector2 pPoint, Texture2D pTexture)
    {
        Rect textureRange = new Rect(0, 0, pTexture.width, pTexture.height);
        // Shifts the point by half the brush size (integer division) so the brush is centred on
        // it.
        pPoint -= new Vector2(currBrush.width / 2, currBrush.height / 2);

        int x0 = Mathf.FloorToInt(pPoint.x);
        int y0 = Mathf.FloorToInt(pPoint.y);

        for (int x = 0; x < currBrush.width; x++)
        {
            for (int y = 0; y < currBrush.height; y++)
            {
                Vector2 pixerPoint = new Vector2(x0 + x, y0 + y);

                // Brush pixels that fall outside the texture are skipped, so a stamp near an edge
                // is clipped.
                if (textureRange.Contains(pixerPoint))
                {
                    float alpha1 = 1f;
                    float alpha2 = alpha1 - currBrush.GetPixel(x, y).a;//待画点的alpha
                    float alpha3 = 1 - pTexture.GetPixel(x0 + x, y0 + y).a;//该处原颜色alpha

                    // Holding Left Alt erases: the brush alpha is subtracted from the canvas alpha
                    // and the colour channels are left unchanged.
                    if (Input.GetKey(KeyCode.LeftAlt))
                    {
                        pTexture.SetPixel(x0 + x, y0 + y, pTexture.GetPixel(x0 + x, y0 + y) -
                            new Color(0, 0, 0, currBrush.GetPixel(x, y).a));
                    }
                    else
                    {
                        pTexture.SetPixel(x0 + x, y0 + y,
                            calculateAlphaValue(currColor, pTexture.GetPixel(x0 + x, y0 + y), alpha2, alpha3));
                    }
                }
            }
        }
    }

    /// <summary>
    /// 计算blend alpha值结果
    /// </summary>
    /// <param name="c1">被置于上层的颜色</param>
    /// <param name="c2">置于下层的颜色</param>
    /// <param name="alpha1">上层可见度</param>
    /// <param name="alpha2">下层可见度</param>
    /// <returns>返回一个Color 表示最后融合的颜色</returns>
    protected Color calculateAlphaValue(Color c1, Color c2, float alpha1, float alpha2)
    {
        if (alpha1 < MIN_ALPHA)
        {
            alpha1 = MIN_ALPHA;
        }
        else if (alpha1 > MAX_ALPHA)
        {
            alpha1 = MAX_ALPHA;
        }
        if (alpha2 < MIN_ALPHA)
        {
            alpha2 = MIN_ALPHA;
        }
        else if (alpha2 > MAX_ALPHA)
        {
            alpha2 = MAX_ALPHA;
        }


        // The result alpha is the union of both coverages, 1 − (1 − brush alpha)(1 − canvas
        // alpha). For example, brush alpha 0.75 on canvas alpha 0.5 gives alpha1 0.25, alpha2 0.5
        // and 1 − 0.125 = 0.875.
        float alpha3 = MAX_ALPHA - alpha1 * alpha2;


        // A fully transparent lower pixel takes the upper colour, so its leftover RGB does not
        // tint the stroke.
        if (c2.a == 0)
        {
            c2 = new Color(c1.r, c1.g, c1.b, c2.a);
        }

        // Because alpha1 is one minus the brush alpha, this weights the brush colour by its own
        // alpha. With brush alpha 0.75, red 1 over red 0 gives 0.75.
        float r = ((c1.r * (MAX_ALPHA - alpha1)) + (c2.r * alpha1)) / MAX_ALPHA;
        float g = ((c1.g * (MAX_ALPHA - alpha1)) + (c2.g * alpha1)) / MAX_ALPHA;
        float b = ((c1.b * (MAX_ALPHA - alpha1)) + (c2.b * alpha1)) / MAX_ALPHA;


        return new Color(r, g, b, alpha3);
    }




    private Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, false);
        float incX = 1f / (float)targetWidth;
        float incY = 1f / (float)targetHeight;
        for (int i = 0; i < result.height; i++)
        {
            for (int j = 0; j < result.width; j++)
            {
                // Samples at j/width without a half-pixel offset, and the copy has no mipmaps.
                // Apply uploads the result before it is returned.
                Color newColor = source.GetPixelBilinear((float)j / (float)result.width, (float)i / (float)result.height);
                result.SetPixel(j, i, newColor);
            }
        }
        result.Apply();
        return result;
    }

    /// <summary>
    /// 设置笔刷--笔刷的大小改变方法
    /// </summary>
    public void SetBursh()
    {
        Texture2D myTexture = allBrush[currBrushID];

        // The size is one tenth of the source (integer division) plus half the source times the
        // slider value. For example, a 64-pixel brush gives 6 at slider 0 and 6 + 32 = 38 at
        // slider 1, truncated to int.
        float scaleW = ((myTexture.width / 10 + myTexture.width * 0.5f * slider.value));
        float scaleH = ((myTexture.height / 10 + myTexture.height * 0.5f * slider.value));

        currBrush = ScaleTexture(myTexture, (int)scaleW, (int)scaleH);
    }

    /// <summary>
    /// 选择笔刷方法
    /// </summary>
    /// <param name="burshID"></param>
    public void SelectBursh(int burshID)
    {
        currBrushID = burshID;
        SetBursh();
    }

    /// <summary>
    /// 选择颜色方法
    /// </summary>
    /// <param name="id"></param>
    public void SetColor(int id)
    {
        // The colour is read from the first child of the id-th colour button, while the next line
        // logs the button's own image colour.
        currColor = DrawGameUIPixel.instance.colorButtons.GetChild(id).GetChild(0).GetComponent<Image>().color;
        Debug.Log(DrawGameUIPixel.instance.colorButtons.GetChild(id).GetComponent<Image>().color);
    }

    /// <summary>
    /// 设置绘画的坐标点
    /// </summary>
    /// <param name="currPos"></param>
    //像素点塗色方法

    public void DoPixelDraw(Vector2 currPos)
    {
        Ray ray = new Ray(currPos, new Vector3(0, 0, 100));
        Debug.DrawRay(currPos, new Vector3(0, 0, 100));
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, 100, 1 << 8))
        {
            // Paints whatever texture the hit collider's renderer uses, which need not be
            // lTexture.
            Texture2D pTexture = hit.collider.GetComponent<Renderer>().material.mainTexture as Texture2D;

            Vector2 pixerPos = hit.textureCoord;
            pixerPos.x *= pTexture.width;
            pixerPos.y *= pTexture.height;

            PixelDraw(pixerPos, pTexture);
        }
    }

    /// <summary>
    /// 像素版的绘画方法
    /// </summary>
    /// <param name="pPoint">像素点</param>
    /// <param name="pTexture"></param>
    public void PixelDraw(Vector2 pPoint, Texture2D pTexture)
    {
        // Texture_A is read at the same pixel coordinates computed from the hit texture's size.
        // The mask therefore lines up only when both textures share dimensions, and a pixel is
        // painted only if its alpha there is above 0.55.
        Debug.Log(Texture_A.GetPixel((int)pPoint.x, (int)pPoint.y));

        //参考图该像素不透明时才涂色
        if (Texture_A.GetPixel((int)pPoint.x, (int)pPoint.y).a > 0.55)
        {
            pTexture.SetPixel((int)pPoint.x, (int)pPoint.y, currColor);
            // Applies after each single pixel, so every call uploads the whole texture.
            pTexture.Apply();
        }

    }

    #endregion
}
