/*
 * Runs a colour picker: a hue slider sets a base colour, each frame a 256×256 palette is rebuilt
 * as a gradient from white and black toward that hue, and mouse presses on the palette mesh read
 * back the pixel underneath. Update calls ColorSlider, ColorCount and GetOwnColor in that order,
 * so a pick always samples the palette for this frame's slider. SelectFinish hands the picked
 * colour to the drawing code and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class OwnColor : MonoBehaviour
{
    /// <summary>
    /// Palette in 0–255 RGB, indexed [x, y] like objTex pixels; ColorCount refills it every frame.
    /// </summary>
    public Vector3[,] allColor = new Vector3[256, 256];
    public Texture2D objTex;

    public Material ownColorMaterial;

    public Color endColor;
    public GameObject meshImage;

    public Color selectColor;

    public Button[] saveColorButton;
    public Image colorView;

    public Slider colorSlider;

    public Texture2D sliderTex;

    /// <summary>
    /// True once a palette pixel has been picked; it decides whether ChangeSaveColor writes to a
    /// button or reads from it.
    /// </summary>
    public bool selectKey = false;
    private void Awake()
    {
        // Start overwrites every pixel of this copy, so only its 48×192 size matters.
        sliderTex = TextureTools.ScaleTexture(objTex, 48, 192);
        colorSlider.transform.Find("Background").GetComponent<Image>().material.mainTexture =sliderTex;


        // 256×256 matches allColor's bounds, which ColorCount indexes with objTex's width and
        // height.
        objTex = TextureTools.ScaleTexture(objTex, 256, 256);
        meshImage.GetComponent<MeshRenderer>().material.mainTexture = objTex;
        // The collider shares the mesh so raycasts in GetOwnColor return texture coordinates on
        // it.
        Mesh mesh = TextureTools.CreatePlaneMesh(objTex.width, objTex.height);
        meshImage.GetComponent<MeshFilter>().mesh = mesh;
        meshImage.GetComponent<MeshCollider>().sharedMesh = mesh;
    }
    // Start is called before the first frame update
    void Start()
    {
        selectColor = Color.white;
        for (int a = 0; a < objTex.width; a++)
        {
            for (int b = 0; b < objTex.height; b++)
            {
                objTex.SetPixel(a, b, endColor);
            }
        }
        objTex.Apply();
        ownColorMaterial.mainTexture = objTex;

        //顏色滑動條貼圖
        float w = sliderTex.width;
        float d = sliderTex.height;
        for (int a = 0; a < w; a++)
        {
            for (int b = 0; b < d; b++)
            {
                // Hue ramp across the width in six equal bands, each moving one channel: red,
                // yellow, green, cyan, blue, magenta, back to red. With w = 48, a = 8 enters the
                // second band and gives (2 − 1, 1, 0) = yellow.
                if (a >= w * (5 / 6f))
                {
                    sliderTex.SetPixel(a, b, new Color(1, 0, (-6) * a / w + 6));
                }
                else if (a >= w * (4 / 6f))
                {
                    sliderTex.SetPixel(a, b, new Color(6 * a / w - 4, 0, 1));

                }
                else if (a >= w * (3 / 6f))
                {
                    sliderTex.SetPixel(a, b, new Color(0, (-6) * a / w + 4, 1));

                }
                else if (a >= w * (2 / 6f))
                {
                    sliderTex.SetPixel(a, b, new Color(0, 1, 6 * a / w - 2));

                }
                else if (a >= w * (1 / 6f))
                {
                    sliderTex.SetPixel(a, b, new Color((-6) * a / w + 2, 1, 0));

                }
                else
                {
                    sliderTex.SetPixel(a, b, new Color(1, 6 * a / w, 0));
                }
            }
        }
        sliderTex.Apply();
    }

    // Update is called once per frame
    void Update()
    {
        ColorSlider();
        ColorCount();
        GetOwnColor();
        colorView.color = selectColor;
    }
    //??舉出所有顏色
    private void ColorCount()
    {
        // The corner holds the slider hue scaled to 0–255; the y = 255 row blends from white at x
        // = 0 to it at x = 255.
        allColor[255, 255] = new Vector3(endColor.r, endColor.g, endColor.b) * 255;
        allColor[0, 0] = new Vector3(0, 0, 0);
        allColor[0, 255] = new Vector3(1, 1, 1) * 255;
        allColor[255, 0] = new Vector3(0, 0, 0);
        for (int a = 0; a < 256; a++)
        {
            allColor[a, 0] = new Vector3(0, 0, 0);
        }
        for (int a = 0; a < 256; a++)
        {
            // E.g. hue red (255,0,0) at a = 128 gives about (255,127,127).
            allColor[a, 255] = new Vector3(255, 255, 255) - a * (new Vector3(255, 255, 255) - allColor[255, 255]) / 255;
        }
        for (int a = 0; a < 256; a++)
        {
            for (int b = 0; b < 256; b++)
            {
                // Each column fades linearly to black as b falls; continuing the example, b = 64
                // gives about (64,32,32).
                allColor[a, b] = b * allColor[a, 255] / 255;
            }
        }
        for (int a = 0; a < objTex.width; a++)
        {
            for (int b = 0; b < objTex.height; b++)
            {
                objTex.SetPixel(a, b, new Color(allColor[a, b].x / 255f, allColor[a, b].y / 255f, allColor[a, b].z / 255f));
            }
        }
        objTex.Apply();
    }

    //選顏色
    public void GetOwnColor()
    {
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
        {
            Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            Vector2 mousePositionInworld = Camera.main.ScreenToWorldPoint(mousePos);
            Ray ray = new Ray(mousePositionInworld, new Vector3(0, 0, 100));
            Debug.DrawRay(mousePositionInworld, new Vector3(0, 0, 100), Color.green);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider.tag.Equals("OwnColor"))
                {
                    // textureCoord is only filled for MeshCollider hits. E.g. UV (0.5, 0.25) reads
                    // pixel (128, 64).
                    Vector2 pixelUV = hit.textureCoord;

                    pixelUV.x *= objTex.width;
                    pixelUV.y *= objTex.height;
                    selectColor = objTex.GetPixel((int)pixelUV.x, (int)pixelUV.y);
                    selectKey = true;
                }
            }
        }

    }
    //存顏色到按鈕
    public void ChangeSaveColor(int i)
    {
        // After a pick the button stores the selection; with no pick since the last SelectFinish,
        // the button's colour becomes the selection.
        if (selectKey)
        {
            saveColorButton[i].GetComponent<Image>().color = selectColor;
        }
        else
        {
            selectColor = saveColorButton[i].GetComponent<Image>().color;
            Debug.Log("hou");
        }

    }
    public void SelectFinish()
    {
        selectKey = false;
        DdDrawing.instance.currColor = selectColor;
        DrawGameUI.instance.ownColor.SetActive(false);

    }
    //改變顏色的Colorslider
    public void ColorSlider()
    {
        // Same six-band formulas as the slider texture, applied to 1 − value: slider value 1 gives
        // red, 0.25 gives (0.5, 0, 1).
        float value = 1 - colorSlider.value;
        if(value>=5/6f)
        {
            endColor = new Color(1, 0, (-6) * value + 6);
        }
        else if (value >= 4 / 6f)
        {
            endColor = new Color(6 * value - 4, 0, 1);

        }
        else if (value >= 3 / 6f)
        {
            endColor = new Color(0, (-6) * value + 4, 1);

        }
        else if (value >= 2 / 6f)
        {
            endColor = new Color(0, 1, 6 * value - 2);

        }
        else if (value >= 1 / 6f)
        {
            endColor = new Color((-6) * value + 2, 1, 0);

        }
        else
        {
            endColor = new Color(1, 6 * value, 0);
        }
    }



}
