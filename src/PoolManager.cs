/*
 * Loads game assets either from asset bundle files under the platform folder in StreamingAssets or
 * from Resources, and keeps the loaded objects in dictionaries sorted by how long they should
 * live. LoadBundle works synchronously. When LoadType is 1, it first recurses through the
 * dependency entries in m_dicBundleDependency, then loads the bundle file, caches the AssetBundle
 * by its lowercase key and extracts the asset named after the last path segment. PreLoadArrIE does
 * the same work for a whole array as a coroutine, using WWW, and then calls a callback. Any main
 * asset not obtained from a bundle falls back to Resources.Load. Static helpers split and rebuild
 * slash-separated paths.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class PoolManager : MonoBehaviour
{
    private static PoolManager instance;
    /// <summary>
    /// Lazily creates the singleton. It reuses a GameObject named "GameRoot" if one exists,
    /// creating it otherwise, and adds a new PoolManager component whenever the static field is
    /// still null.
    /// </summary>
    public static PoolManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = GameObject.Find("GameRoot");
                if (go == null)
                {
                    go = new GameObject("GameRoot");
                }
                instance = go.AddComponent<PoolManager>();
            }
            return instance;
        }
    }
    /*加载资源的类型，Resources 表示使用Resources Bundle 表示使用AB包 */
    public enum ELoadType
    {
        Resources,
        Bundle,
    };
    //主资源永久驻留，备用资源场景切换时清除
    public enum EResourcesStore
    {
        /// <summary>
        /// PreLoadArrIE puts Permanent results in m_dicPermanentObjs and SceneCache results in
        /// m_dicSceneCacheObjs; SceneClear empties only the latter.
        /// </summary>
        Permanent,
        SceneCache,
    };

    //加载类型
    public int LoadType;
    //bundle后缀
    public string m_strBundleHouzhui = ".assetbundle";
    //所有的assetbundle
    private Dictionary<string, AssetBundle> m_dicAssetBundle = new Dictionary<string, AssetBundle>();
    //长期驻留资源
    public Dictionary<string, Object> m_dicPermanentObjs = new Dictionary<string, Object>();
    //临时加载的主资源和备用资源
    public Dictionary<string, Object> m_dicTempCacheObjs = new Dictionary<string, Object>();
    //场景备用资源
    public Dictionary<string, Object> m_dicSceneCacheObjs = new Dictionary<string, Object>();


    //存bundle信息
    public Dictionary<string, CBundleDependency> m_dicBundleDependency = new Dictionary<string, CBundleDependency>();
    public AssetBundleManifest manifest;

    //长期驻留的主资源序列
    public string[] m_strsPermanentAsset = new string[]
    {
        "ResExport/ItemRes/PT/pt_1_1",
        "ResExport/ItemRes/PT/pt_1_2",
        "ResExport/ItemRes/PT/pt_1_3",
        "ResExport/ItemRes/PT/pt_1_4",
        "ResExport/ItemRes/PT/pt_1_5",
        "ResExport/ItemRes/PT/pt_1_6",
        "ResExport/ItemRes/PT/pt_1_7",
        "ResExport/ItemRes/PT/BoardCell",
        "ResExport/ItemRes/PT/Cage",
        "ResExport/ItemRes/PT/pt_4_Wall",
        "ResExport/ItemRes/PT/pt_6_1",
        "ResExport/ItemRes/PT/pt_8_Bomb",
        "ResExport/ItemRes/PT/pt_8_Chest",
        "ResExport/ItemRes/PT/pt_8_StepsBag",
        "ResExport/ItemRes/PT/pt_8_TimesBag",
        "ResExport/ItemRes/PT/pt_9_Case",
        "ResExport/ItemRes/PT/pt_eff001",
        "ResExport/ItemRes/PT/pt_sub_eff01",
    };

    //主界面使用主资源序列
    public string[] m_strsMainAsset = new string[]
    {
        "ResExport/Windows/MainPoint",
        "ResExport/ItemRes/Building/ChapAni_01_PF",
        "ResExport/ItemRes/MissTitle",
        "ResExport/ItemRes/Building/Clouds",
        "ResExport/ItemRes/Building/ChapAni_00_PF",
        "ResExport/Sounds/BgmCommon01",
        "ResExport/Windows/PlayerInfoWin",
        "ResExport/Windows/MainFunctionWin",
        "ResExport/Textures/Role/Head/Head_01",
        "ResExport/Windows/SubMissionWin",
        "ResExport/ItemRes/SubMissionMapBG/PointBG01",
        "ResExport/ItemRes/Effect/eff_xc_010",
        "ResExport/Sounds/Bgm01",
        "ResExport/Sounds/UiCommon02",
        "ResExport/Sounds/UiCommon01",

        "ResExport/Windows/DungeonInfoWin",
        "ResExport/Windows/SettingWin",
        "ResExport/Windows/MailWin",
        "ResExport/Windows/FriendWin",
        "ResExport/Windows/HeroInfoWin",
        "ResExport/Windows/ShopWin",
        "ResExport/Windows/PayWin",
        "ResExport/Windows/BuyStaminaWin1",
    };

    //战斗场景使用主资源序列
    public string[] m_strsBattleAsset = new string[]
    {
        "ResExport/Windows/PlayingTopInfoWin",
        "ResExport/Windows/PlayingOperationWin",
        "ResExport/Windows/WinConditionInfoWin",
        "ResExport/ItemRes/CoverPanel",
        "ResExport/Textures/Role/Head/Head_01",
        "ResExport/Windows/PlayInfoWin",

        "ResExport/ItemRes/Effect/eff_xc_001",
        "ResExport/ItemRes/Effect/eff_center_001",
        "ResExport/ItemRes/Effect/eff_xc_002",
        "ResExport/ItemRes/Effect/eff_xc_004",
        "ResExport/ItemRes/Effect/eff_xc_006",
        "ResExport/ItemRes/Effect/eff_xc_007",
        "ResExport/ItemRes/Effect/eff_xc_008",
        "ResExport/ItemRes/Effect/eff_xc_009",
        "ResExport/ItemRes/Effect/eff_xc_010",
        "ResExport/ItemRes/Effect/eff_xc_011",
        "ResExport/ItemRes/Effect/eff_xc_012",
        "ResExport/ItemRes/Effect/eff_xc_014", //胜利飞
        "ResExport/ItemRes/Effect/eff_xc_015", //失败动画
        "ResExport/ItemRes/Effect/eff_Xctishi_01",

        "ResExport/ItemRes/ScoredTitle",
        "ResExport/Sounds/BgmCommon02",

        //背景根节点
        "ResExport/Windows/Prefab/BgLight",
        //激活的格子
        "ResExport/ItemRes/Active",

        //BUFF图片
        "ResExport/Textures/Buff/Buff_02",

        //整个背景图
        "ResExport/Windows/Prefab/BgDark",
        //框架图
        "ResExport/Windows/Prefab/Frame/left",
        "ResExport/Windows/Prefab/Frame/bot",
        "ResExport/Windows/Prefab/Frame/c_b_l",
        "ResExport/Windows/Prefab/Frame/top",
        "ResExport/Windows/Prefab/Frame/c_t_l",
        "ResExport/Windows/Prefab/Frame/in_c_b_r",
        "ResExport/Windows/Prefab/Frame/right",
        "ResExport/Windows/Prefab/Frame/c_t_r",
        "ResExport/Windows/Prefab/Frame/in_c_b_l",
        "ResExport/Windows/Prefab/Frame/c_b_r",

        "ResExport/Sounds/UiCommon12",
        "ResExport/ItemRes/Obstruction/YanJa_01",
        "ResExport/Sounds/BatSucApp",
        "ResExport/Sounds/BatPieNot01",
    };

    private IEnumerator autoClearIE()
    {
        while (true)
        {
            yield return new WaitForSeconds(5f);
        }
    }

    /// <summary>
    /// Delay in whole seconds passed to Invoke before Upload is called for each bundle touched by a
    /// load.
    /// </summary>
    private int m_nDestroyTime = 5;

    //在场景跳转时调用以清除场景资源

    public void SceneClear()
    {
        // Only the scene cache is emptied. The permanent and temp caches and m_dicAssetBundle keep
        // their references, so those assets stay loaded.
        m_dicSceneCacheObjs.Clear();
        // Clearing the dictionary first drops its references, which lets UnloadUnusedAssets free
        // the scene assets that nothing else still holds.
        Resources.UnloadUnusedAssets();
    }

    public void LoadBundleAsny(string[] path, System.Action action)
    {
        // Preloads into the scene cache; action runs once, after every path has been tried,
        // whether or not the loads succeeded.
        StartCoroutine(PreLoadArrIE(path, EResourcesStore.SceneCache, action));
    }
    //加载资源
    public Object LoadAsset(string path)
    {
        Object o = null;
        string key = GetKeyByPath(path);
        //所有加载过的资源
        if (o == null)
        {
            // Goes through LoadBundle as a main asset, so dependencies are loaded first and
            // Resources is the fallback.
            o = LoadBundle(path);
        }
        return o;
    }
    /// <summary>
    /// 加载AssetBundle
    /// </summary>
    /// <param name="path">资源路径</param>
    /// <param name="isDepend">依赖资源点</param>
    /// <param name="mainpath">主资源</param>
    /// <returns></returns>
    public Object LoadBundle(string path, bool isDepend = false, string mainpath = "")
    {
        // Becomes true only when bundle mode yields an object; it decides the Resources fallback
        // at the end.
        bool isloadOk = false;
        Object o = null;
        // Keeps the caller's casing and bare relative form for Resources.Load, because path is
        // lowercased and prefixed below.
        string relativePath = path;
        if (LoadType == 1)
        {
            //Bundle 模式下
            path = path.ToLower();
            // Example: "ResExport/Windows/MailWin" gives key "resexport/windows/mailwin". The same
            // key indexes m_dicAssetBundle and m_dicTempCacheObjs.
            string key = GetKeyByPath(path);
            // The relative lowercase path, given the suffix below, is the form used as a key in
            // m_dicBundleDependency.
            string DependenciesName = path;
            // Example: streamingAssetsPath + "/Android/resexport/windows/mailwin", then
            // ".assetbundle" is appended.
            path = PoolManager.GetBundlePath() + path;
            if (!path.EndsWith(m_strBundleHouzhui))
            {
                path += m_strBundleHouzhui;
            }
            // With no file on disk, bundle mode does nothing, and a main asset falls through to
            // Resources below.
            if (System.IO.File.Exists(path))
            {
                // Only the top-level call records its own file path. Recursive dependency calls
                // receive it, so their error logs name the main asset.
                if (string.IsNullOrEmpty(mainpath) && !isDepend)
                {
                    mainpath = path;
                }
                AssetBundle assetBundle = null;
                if (!DependenciesName.EndsWith(m_strBundleHouzhui))
                {
                    DependenciesName += m_strBundleHouzhui;
                }
                // The asset inside the bundle is looked up by the file name alone, e.g. "mailwin"
                // after the suffix is removed.
                string bundleName = GetNameByPath(path);
                if (bundleName.EndsWith(m_strBundleHouzhui))
                {
                    bundleName = RemoveHuizhui(bundleName);
                }
                //先加载依赖资源

                CBundleDependency Dependency = null;
                // Each listed dependency is loaded before this bundle, with isDepend true, and
                // each of those recurses through its own entry in turn.
                if (m_dicBundleDependency.TryGetValue(DependenciesName, out Dependency))
                {
                    for (int i = 0; i < Dependency.Dependency.Count; i++)
                    {
                        LoadBundle(Dependency.Dependency[i], true, mainpath);
                    }
                }
                //加载单一资源
                if (m_dicAssetBundle.TryGetValue(key, out assetBundle))
                {
                }
                else
                {
                    // Reads the whole file into memory and loads the bundle synchronously from
                    // those bytes.
                    byte[] stream = System.IO.File.ReadAllBytes(path);
                    assetBundle = AssetBundle.LoadFromMemory(stream);
                }
                // A failed bundle is logged and not cached, so a later call retries the file.
                if (assetBundle == null)
                {
                    DBG.ImportantError("下载 assetBundle:" + path + "   时出错" + "  主资源为:" + mainpath);
                }
                else
                {
                    if (!m_dicAssetBundle.ContainsKey(key))
                        m_dicAssetBundle.Add(key, assetBundle);
                }

                // Dependency calls stop at making their bundle available; only the main call
                // extracts an asset.
                if (!isDepend && assetBundle != null)
                {
                    o = assetBundle.LoadAsset(bundleName);
                    if (o != null)
                    {
                        //备用资源缓存 只缓存主资源，一般是预设
                        if (!m_dicTempCacheObjs.ContainsKey(key))
                        {
                            // The first object stored for a key is kept; later loads of the same
                            // key do not replace it.
                            m_dicTempCacheObjs.Add(key, o);
                        }
                        isloadOk = true;
                    }
                    else
                    {
                        DBG.ImportantError("load bundleName:" + bundleName + "   时出错");
                    }
                }
                // Queued on the singleton's coroutine runner even when assetBundle is null.
                Instance.Invoke(m_nDestroyTime, Upload, assetBundle, key);
            }
        }
        // Only main assets fall back. Example: with LoadType 0, "ResExport/Sounds/Bgm01" goes
        // straight to Resources.Load with its original casing. A dependency call that fails
        // returns null.
        if (!isDepend && !isloadOk)
        {
            o = Resources.Load(relativePath);
            if (o == null)
            {
                DBG.ImportantError("***********************" + " resources加载不到:" + relativePath);
            }
        }

        return o;
    }

    /// <summary>
    /// Loads each path in turn, spreading the work over frames with yields, and stores each main
    /// asset in the cache chosen by ResourcesStroe.
    /// </summary>
    private IEnumerator PreLoadArrIE(string[] paths,
        EResourcesStore ResourcesStroe = EResourcesStore.SceneCache, System.Action action = null)
    {
        // Waits 0.1 seconds before the first path is processed.
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < paths.Length; i++)
        {
            string pathMain = paths[i];
            bool isLoadFinish = false;

            if (LoadType == 1)
            {
                //Bundle 模式下
                string FilePath = PoolManager.GetBundlePath() + pathMain;
                if (!FilePath.EndsWith(m_strBundleHouzhui))
                {
                    FilePath += m_strBundleHouzhui;
                }
                if (System.IO.File.Exists(FilePath))
                {
                    List<CBundleListItem> list = new List<CBundleListItem>();
                    string keyMain = GetKeyByPath(pathMain);
                    pathMain = pathMain.ToLower();
                    if (!pathMain.EndsWith(m_strBundleHouzhui))
                    {
                        pathMain += m_strBundleHouzhui;
                    }
                    string DependenciesNameMain = pathMain;

                    CBundleListItem itemMain = new CBundleListItem();
                    itemMain.isDepend = false;
                    itemMain.path = pathMain;
                    // The main item goes in first. LoadDependency then inserts every dependency at
                    // the front, so all dependencies precede the main bundle in the list.
                    list.Insert(0, itemMain);

                    // Example: main M depends on A and B, and A depends on C. Inserting A gives
                    // [A, M], recursion on A gives [C, A, M], and inserting B gives [B, C, A, M].
                    // A shared dependency can appear twice; the second pass reuses it from
                    // m_dicAssetBundle.
                    LoadDependency(DependenciesNameMain, list);

                    for (int j = 0; j < list.Count; j++)
                    {
                        string path = list[j].path;
                        AssetBundle assetBundle = null;
                        Object o = null;
                        // The key is taken before lowercasing; GetKeyByPath lowercases and drops
                        // the suffix itself, so main and dependency items share the key format.
                        string key = GetKeyByPath(path);
                        path = path.ToLower();

                        string DependenciesName = path + m_strBundleHouzhui;

                        string bundleName = GetNameByPath(path);

                        if (bundleName.EndsWith(m_strBundleHouzhui))
                        {
                            bundleName = RemoveHuizhui(bundleName);
                        }
                        //加载单一资源
                        if (m_dicAssetBundle.TryGetValue(key, out assetBundle))
                        {
                        }
                        else
                        {
                            string singlepath = PoolManager.GetBundlePath() + path;
                            singlepath = "file:///" + singlepath;

                            if (!singlepath.EndsWith(m_strBundleHouzhui))
                            {
                                singlepath += m_strBundleHouzhui;
                            }
                            WWW www = new WWW(singlepath);
                            // The coroutine pauses here until the request finishes, so each bundle
                            // is fully loaded before the next list item starts.
                            yield return www;
                            // An error is only logged; assetBundle is still read and is then
                            // checked for null below.
                            if (!string.IsNullOrEmpty(www.error))
                            {
                                DBG.DEBUG_MSG("下载 path:" + singlepath + "   时出错");
                            }
                            assetBundle = www.assetBundle;
                            www.Dispose();
                        }

                        if (assetBundle == null)
                        {
                            DBG.DEBUG_MSG("下载 assetBundle:" + path + "   时出错");
                        }
                        else
                        {
                            if (!m_dicAssetBundle.ContainsKey(key))
                                m_dicAssetBundle.Add(key, assetBundle);
                        }

                        // As in LoadBundle, only the item flagged as main extracts an asset, after
                        // all of its dependencies have been loaded above it in the list.
                        if (!list[j].isDepend && assetBundle != null)
                        {
                            o = assetBundle.LoadAsset(bundleName);
                            if (o != null)
                            {
                                //备用资源缓存 只缓存主资源，一般是预设
                                if (ResourcesStroe == EResourcesStore.Permanent && !m_dicPermanentObjs.ContainsKey(key))
                                {
                                    m_dicPermanentObjs.Add(key, o);
                                }
                                else if (ResourcesStroe == EResourcesStore.SceneCache &&
                                         !m_dicSceneCacheObjs.ContainsKey(key))
                                {
                                    m_dicSceneCacheObjs.Add(key, o);
                                }
                                // Stays false if the main asset could not be extracted, which
                                // sends this path to the Resources fallback.
                                isLoadFinish = true;
                            }
                            else
                            {
                                Debug.LogError("load bundleName:" + bundleName + "   时出错");
                            }
                        }
                        // Queues Upload for each item in the list, dependencies included.
                        Instance.Invoke(m_nDestroyTime, Upload, assetBundle, key);
                    }
                }
            }
            // Also runs when LoadType is not 1 or when the bundle file does not exist.
            if (!isLoadFinish)
            {
                Object o = Resources.Load(pathMain);
                string key = GetKeyByPath(pathMain);
                if (o != null)
                {
                    //备用资源缓存 只缓存主资源，一般是预设
                    if (ResourcesStroe == EResourcesStore.Permanent && !m_dicPermanentObjs.ContainsKey(key))
                    {
                        m_dicPermanentObjs.Add(key, o);
                    }
                    else if (ResourcesStroe == EResourcesStore.SceneCache && !m_dicSceneCacheObjs.ContainsKey(key))
                    {
                        m_dicSceneCacheObjs.Add(key, o);
                    }
                    isLoadFinish = true;
                }
            }
            // A short pause between paths spreads the loading of long arrays over several frames.
            yield return new WaitForSeconds(0.01f);
        }
        if (action != null)
        {
            action();
        }
    }

    /// <summary>
    /// Adds key only when no item with the same path exists. An index of 0 means append at the end,
    /// not insert at the front; any other index inserts there.
    /// </summary>
    private void AddList(CBundleListItem key, List<CBundleListItem> list, int index = 0)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (key.path == list[i].path)
            {
                return;
            }
        }
        if (index == 0)
        {
            list.Add(key);
        }
        else
        {
            list.Insert(index, key);
        }
    }
    /// <summary>
    /// 资源清理
    /// </summary>
    /// <param name="o"></param>
    /// <param name="path"></param>
    /// 
    private void Upload(Object o, string path)
    {
        AssetBundle assetBundle = (AssetBundle)o;
    }
    /// <summary>
    /// 加载依赖资源
    /// </summary>
    /// <param name="DependenciesName"></param>
    /// <param name="list"></param>
    /// 
    private void LoadDependency(string DependenciesName, List<CBundleListItem> list)
    {
        // Entries in m_dicBundleDependency carry the suffix, so the name is normalised before the
        // lookup.
        if (!DependenciesName.EndsWith(m_strBundleHouzhui))
        {
            DependenciesName += m_strBundleHouzhui;
        }
        CBundleDependency Dependency = null;
        if (m_dicBundleDependency.TryGetValue(DependenciesName, out Dependency))
        {
            for (int i = 0; i < Dependency.Dependency.Count; i++)
            {
                CBundleListItem item = new CBundleListItem();
                item.isDepend = true;
                item.path = Dependency.Dependency[i];
                list.Insert(0, item);
                LoadDependency(item.path, list);
            }
        }
    }

    public void LoadMainManifestIE()
    {
        m_dicBundleDependency.Clear();
        string path = PoolManager.GetBundlePath() + PoolManager.GetPlatformPath() + ".manifest";
    }

    /// <summary>
    /// Example: "ResExport/Sounds/Bgm01.assetbundle" gives "resexport/sounds/bgm01". Because
    /// RemoveHuizhui cuts at the first '.', a dot anywhere in the path shortens the key from there,
    /// e.g. "a.b/c.assetbundle" gives "a".
    /// </summary>
    public string GetKeyByPath(string key)
    {
        key = key.ToLower();
        //去掉生成assetbundle的后缀
        if (key.EndsWith(m_strBundleHouzhui))
        {
            key = RemoveHuizhui(key);
        }
        return key;
    }
    //查询 ab包依赖的资源
    public List<string> GetDependencies(string path, List<string> list1 = null)
    {
        List<string> list = null;
        if (list1 == null)
        {
            list = new List<string>();
        }
        else
        {
            list = list1;
        }
        list.Add(path);
        string fullname = path;
        if (!fullname.EndsWith(m_strBundleHouzhui))
        {
            fullname += m_strBundleHouzhui;
        }
        CBundleDependency Dependency = null;
        fullname = fullname.ToLower();
        if (m_dicBundleDependency.TryGetValue(fullname, out Dependency))
        {
            for (int i = 0; i < Dependency.Dependency.Count; i++)
            {
                GetDependencies(Dependency.Dependency[i], list);
            }
        }
        return list;
    }
    public static string RemoveHuizhui(string name)
    {
        // Returns the text before the first '.', e.g. "mailwin.assetbundle" gives "mailwin"; a
        // name with no dot comes back whole.
        return name.Split('.')[0];
    }

    public static string GetNameByPath(string path)
    {
        // Returns the last '/' segment, e.g. "a/b/c" gives "c"; a path with a trailing '/' gives
        // an empty string.
        string[] strArr = path.Split('/');
        return strArr[strArr.Length - 1];
    }
    //去掉名字
    public static string GePathRemoveName(string path)
    {
        string newPath = string.Empty;
        // Example: "a/b/c" gives "a/b/", keeping the trailing slash; a path with no '/' gives an
        // empty string.
        string[] OldArr = path.Split('/');

        for (int i = 0; i < OldArr.Length - 1; i++)
        {
            newPath += OldArr[i] + "/";
        }
        return newPath;
    }
    //去掉前面的的名字
    public static string GetPathRemoveFirstName(string path)
    {
        string newPath = string.Empty;
        // Trims, then drops the first segment, e.g. "a/b/c" gives "b/c"; a single segment is
        // returned trimmed.
        string[] OldArr = path.Trim().Split('/');
        if (OldArr.Length == 1)
        {
            return path.Trim();
        }
        for (int i = 1; i < OldArr.Length; i++)
        {
            newPath += OldArr[i];
            if (i != OldArr.Length - 1)
            {
                newPath += "/";
            }
        }
        return newPath;
    }
    public static string GetPathRemoveLastName(string path)
    {
        string newPath = string.Empty;
        string[] OldArr = path.Trim().Split('/');
        if (OldArr.Length == 1)
        {
            return path.Trim();
        }
        if (OldArr.Length >= 2)
        {
            for (int i = 0; i < OldArr.Length; i++)
            {
                if (i != OldArr.Length - 2)
                {
                    newPath += OldArr[i];
                }
                if (i != OldArr.Length - 1)
                {
                    newPath += "/";
                }
            }
        }
        return newPath;
    }

    public static bool IsExsitInArr(int key, int[] arr)
    {
        // Linear scan that returns true on the first match; an empty array gives false.
        for (int i = 0; i < arr.Length; i++)
        {
            if (key == arr[i])
            {
                return true;
            }
        }
        return false;
    }
    public static string GetBundlePath()
    {
        // Example result: streamingAssetsPath + "/Android/". Every bundle file path and the
        // manifest path are built from it.
        return Application.streamingAssetsPath + "/" + GetPlatformPath() + "/";
    }
    public static string GetPlatformPath()
    {
        // Used both as the bundle folder name and as the base name of the manifest.
        return "Android";
    }

    public static bool IsRealDevice()
    {
        return true;
    }
    public void Invoke(int time, System.Action<Object, string> action, Object o = null, string path = "")
    {
        // Always runs on the singleton, so the delayed call depends on the GameRoot object staying
        // alive, not on the PoolManager it was called on.
        Instance.StartCoroutine(InvokeIE(time, action, o, path));
    }
    private IEnumerator InvokeIE(int time, System.Action<Object, string> action, Object o = null, string path = "")
    {
        yield return new WaitForSeconds(time);
        // The action receives o and path exactly as they were passed in, after a delay of time
        // whole seconds.
        action(o, path);
    }
}

/// <summary>
/// A dependency entry: Dependency holds bundle paths relative to the bundle folder.
/// m_dicBundleDependency keys use the lowercase relative path plus suffix.
/// </summary>
public class CBundleDependency
{
    public string bundlename;
    public List<string> Dependency = new List<string>();
}

/// <summary>
/// One entry in PreLoadArrIE's load list. isDepend marks bundles loaded only so that the main
/// asset's bundle can use them.
/// </summary>
public class CBundleListItem
{
    public string path;
    public bool isDepend;
}
