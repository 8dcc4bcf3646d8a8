/*
 * Static image helpers. They resample a texture by bilinear sampling, either into a new texture or
 * into a colour array. They also build a flat quad mesh and convert between a pixel's (x, y) and
 * its row-major index.
 */
using UnityEngine;

public static class TextureTools
{
    //=================
    //图片工具类
    //=================
    public static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        // The result keeps source's format and has no mipmaps; source must be readable for
        // GetPixelBilinear to work.
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, false);
        float incX = 1f / (float)targetWidth;
        float incY = 1f / (float)targetHeight;

        for (int i = 0; i < result.height; ++i)
        {
            for (int j = 0; j < result.width; ++j)
            {
                // Samples at u=j/width and v=i/height, the lower-left corner of each target pixel.
                // For width 4, u takes 0, 0.25, 0.5 and 0.75, and never reaches 1.
                Color newColor = source.GetPixelBilinear((float)j / (float)result.width, (float)i / (float)result.height);
                result.SetPixel(j, i, newColor);
            }
        }

        // Apply uploads the SetPixel writes; without it the GPU copy keeps its old contents.
        result.Apply();
        return result;
    }

    public static Color[] ScaleTextureColors(Texture2D source, int targetWidth, int targetHeight)
    {
        // Exists only to supply width and height for the sample coordinates, and is destroyed
        // before returning.
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, false);
        Color[] resultColors = new Color[targetWidth * targetHeight];
        float incX = 1f / (float)targetWidth;
        float incY = 1f / (float)targetHeight;

        int index = 0;
        for (int i = 0; i < targetHeight; ++i)
        {
            for (int j = 0; j < targetWidth; ++j)
            {
                Color sourceColor = source.GetPixelBilinear((float)j / (float)result.width, (float)i / (float)result.height);
                // Filled row by row from the bottom, so index = i*targetWidth + j, the same layout
                // PixelVector2ToID uses.
                resultColors[index++] = sourceColor;
            }
        }
        UnityEngine.Object.DestroyImmediate(result);
        return resultColors;
    }


    public static Mesh CreatePlaneMesh(float w, float h)
    {
        Mesh mesh = new Mesh();
        // Half-extents are w/100 and h/100, so the quad is w/50 by h/50 and centred on the origin.
        // For example, w=200 and h=100 give x from -2 to 2 and y from -1 to 1.
        Vector3[] vertices = new Vector3[4]
        {
        new Vector3(w/100, h/100, 0),
        new Vector3(w/100, -h/100, 0),
        new Vector3(-w/100, h/100, 0),
        new Vector3(-w/100, -h/100, 0)
        };

        Vector2[] uv = new Vector2[4]
        {
        new Vector2(1, 1),
        new Vector2(1, 0),
        new Vector2(0, 1),
        new Vector2(0, 0)
        };

        // Triangles (0,1,2) and (2,1,3) wind clockwise as seen from -z, so the quad faces that
        // side; no normals are set.
        int[] triangles = new int[6] { 0, 1, 2, 2, 1, 3 };
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;
        return mesh;
    }


    //============================================
    //绘制点集枚举
    //============================================
    public static Vector2 PixelIDToVector2(int w, int h, int id)
    {
        // id/w gives the row, and x reduces to id - w*y, which is id mod w. Example: w=10, id=23
        // gives y=2 and x=10-(30-23)=3. h is not used.
        int y = id / w;
        int x = w - (w * (y + 1) - id);
        Vector2 result = new Vector2(x, y);
        return result;
    }

    public static int PixelVector2ToID(int w, int x, int y)
    {
        // Inverse of PixelIDToVector2: w=10, x=3, y=2 gives 23.
        int id = y * w + x;
        return id;
    }

}
