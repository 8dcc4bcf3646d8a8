/*
 * Extracts a zip held in memory into a folder, either on the calling thread through SaveZip or on
 * a background thread through StartThread. SaveZip walks the entries one by one and skips any
 * whose resolved path leaves the target folder. It writes files in 2048-byte chunks and updates
 * the static progress value as it goes. Runs started through StartThread or goThread take lockd,
 * so they never overlap.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Threading;
using UnityEngine;

public class SharpZipLibUse : MonoBehaviour
{

    /// <summary>
    /// 下载进度初始值，假保存后
    /// </summary>
    public static float progress = 0;

    ///输入一个zip的存放地址(zip名称)，存储文件夹名称（包含路径），存储文件数据，code
    public static bool SaveZip(string ZipID, string url, byte[] ZipByte, string password)
    {
        // The result stays true unless a step throws; files written before a failure stay on disk.
        bool key = true;
        FileStream fileStream = null;
        ZipInputStream zipInputStream = null;
        ZipEntry zipEntry = null;
        Debug.Log(ZipID);
        if (!Directory.Exists(ZipID))
            Directory.CreateDirectory(ZipID);
        try
        {
            //将传进来的bytes文件转成stream流
            Stream stream = new MemoryStream(ZipByte);
            zipInputStream = new ZipInputStream(stream);
            if (!string.IsNullOrEmpty(password))
                zipInputStream.Password = password;
            while ((zipEntry = zipInputStream.GetNextEntry()) != null)
            {
                //当传过来的zip文件的名字为空时，不输入到文件中
                if (!string.IsNullOrEmpty(zipEntry.Name))
                {
                    string fileName = Path.Combine(ZipID, zipEntry.Name);
                    fileName = fileName.Replace('\\', '/');
                    // Entries that resolve outside ZipID, such as "../x.txt", are skipped rather
                    // than written.
                    if (!IsInsideFolder(ZipID, fileName))
                    {
                        continue;
                    }
                    // Names ending in '/' mark folder entries, which only create a directory.
                    if (fileName.EndsWith("/"))
                    {
                        Directory.CreateDirectory(fileName);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                    fileStream = File.Create(fileName);
                    int size = 2048;
                    byte[] buffer = new byte[size];
                    float sizeLenth = 0;
                    while (true)
                    {
                        size = zipInputStream.Read(buffer, 0, buffer.Length);
                        if (size > 0)
                        {
                            fileStream.Write(buffer, 0, size);
                            // Every earlier chunk counts as a full 2048 bytes. On the third read
                            // of 1000 bytes with Length 5096, progress is (2048 * 2 + 1000) / 5096
                            // = 1.
                            progress = (2048 * sizeLenth + size) / zipInputStream.Length;
                            sizeLenth++;
                        }
                        else
                            break;
                    }
                    fileStream.Close();
                    fileStream = null;
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex);
            key = false;
        }
        finally
        {
            // This stream is still open only when an exception left a file half written.
            if (fileStream != null)
            {
                fileStream.Close();
                fileStream.Dispose();
            }
            if (zipInputStream != null)
            {
                zipInputStream.Close();
                zipInputStream.Dispose();
            }
            if (zipEntry != null)
            {
                zipEntry = null;
            }
            System.GC.Collect();
            System.GC.Collect(1);
        }
        return key;
    }

    /// <summary>
    /// Resolves both paths to absolute form with '/' separators and gives the root exactly one
    /// trailing slash, so for folder "data" a path under "data2" does not match. The comparison is
    /// ordinal and so case-sensitive.
    /// </summary>
    private static bool IsInsideFolder(string folder, string path)
    {
        string root = Path.GetFullPath(folder).Replace('\\', '/').TrimEnd('/') + "/";
        string full = Path.GetFullPath(path).Replace('\\', '/');
        return full.StartsWith(root, StringComparison.Ordinal);
    }

    static string zipID;
    static string url;
    static byte[] zipByte;
    static string password;

    /// <summary>
    /// Copies the arguments into the static fields, then starts a background thread that runs
    /// SaveZip with the captured arguments under lockd. Being a background thread, it does not keep
    /// the process alive, and SaveZip's result is not passed back to the caller.
    /// </summary>
    public static void StartThread(string InputZipID, string InputUrl, byte[] InputZipByte, string InputPassword)
    {
        zipID = InputZipID;
        url = InputUrl;
        zipByte = InputZipByte;
        password = InputPassword;
        Thread T1 = new Thread(() =>
        {
            lock (lockd)
            {
                SaveZip(InputZipID, InputUrl, InputZipByte, InputPassword);
            }
        });
        T1.IsBackground = true;
        T1.Start();
    }

    private static object lockd = new object();
    private static void goThread()
    {

        lock (lockd)
        {
            SaveZip(zipID, url, zipByte, password);
        }
    }
}
