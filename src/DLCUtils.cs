/*
 * Loads textures and text from local file paths and saves text back. Every failure is caught and
 * turned into a fallback value, Texture2D.blackTexture or string.Empty, or false for a save, so
 * callers never see an exception.
 */
using System.IO;
using System.Linq;
using UnityEngine;

public class DLCUtils
{
    const int headerSizeMipMap = 52;
    const int headerSize = 67;

    public static Texture2D LocalLoadPNGTexture(string uri, bool makeNoLongerReadable = true)
    {
        try
        {
            Texture2D texture = null;
            byte[] fileData = File.ReadAllBytes(uri);
            if (fileData != null)
            {
                texture = new Texture2D(1, 1);
                // LoadImage resizes the 1x1 placeholder to the image's size. On failure the
                // placeholder is destroyed and the shared black texture is returned.
                if (!texture.LoadImage(fileData))
                {
                    Object.Destroy(texture);
                    texture = Texture2D.blackTexture;
                }
                else
                {
                    // Uploads without generating mipmaps; with makeNoLongerReadable true, the
                    // CPU-side copy of the pixels is released.
                    texture.Apply(false, makeNoLongerReadable);
                }
            }
            return texture;
        }
        catch
        {
        }
        return Texture2D.blackTexture;
    }

    // Unity 5.x
    public static Texture2D LocalLoadPVRTexture(string uri, int textureSize = 256, TextureFormat textureFormat = TextureFormat.PVRTC_RGBA4, bool mipmap = false, bool makeNoLongerReadable = true)
    {
        try
        {
            byte[] fileData = File.ReadAllBytes(uri);
            if (fileData == null) return Texture2D.blackTexture;

            // A fixed-size header is skipped, and its length depends only on the mipmap flag. The
            // dimensions come from textureSize, not from the file.
            int size = mipmap ? headerSizeMipMap : headerSize;
            fileData = fileData.Skip(size).ToArray();
            Texture2D texture = new Texture2D(textureSize, textureSize, textureFormat, mipmap);
            texture.LoadRawTextureData(fileData);
            texture.Apply(mipmap, makeNoLongerReadable);
            return texture;
        }
        catch
        {
        }
        return Texture2D.blackTexture;
    }

    // Unity 4.x
    public static Texture2D LocalLoadPVR4Texture(string uri, bool makeNoLongerReadable = true)
    {
        try
        {
            byte[] fileData = File.ReadAllBytes(uri);
            if (fileData == null) return Texture2D.blackTexture;
            // Derives a square edge from the payload length at 4 bits per pixel. A 256x256 payload
            // of 32768 bytes gives sqrt(2 * 32768) = 256.
            int size = (int)Mathf.Sqrt(2 * (fileData.GetLength(0) - headerSize));
            // An edge that is not a power of two falls back to 256.
            if (!Mathf.IsPowerOfTwo(size)) size = 256;
            fileData = fileData.Skip(headerSize).ToArray();
            Texture2D texture = new Texture2D(size, size, TextureFormat.PVRTC_RGBA4, false);
            texture.LoadRawTextureData(fileData);
            texture.Apply(false, makeNoLongerReadable);
            return texture;
        }
        catch
        {
        }
        return Texture2D.blackTexture;
    }

    public static string LocalLoadStringData(string uri)
    {
        try
        {
            byte[] fileData = File.ReadAllBytes(uri);
            if (fileData == null) return string.Empty;
            return System.Text.Encoding.UTF8.GetString(fileData);
        }
        catch
        {
        }
        return string.Empty;
    }

    public static bool LocalSaveStringData(string uri, string stringData)
    {
        // The result is true only when the whole byte array has been written.
        bool bBooleanResult = false;
        try
        {
            byte[] fileData = System.Text.Encoding.UTF8.GetBytes(stringData);
            File.WriteAllBytes(uri, fileData);
            bBooleanResult = true;
        }
        catch
        {
            bBooleanResult = false;
        }
        return bBooleanResult;
    }
}
