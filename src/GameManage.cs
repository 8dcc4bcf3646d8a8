/*
 * Drives level selection and the keyboard and TV-remote menus for a picture-book scene. Every
 * level change goes through SelectLevelsOther, which stops the level sounds, blocks further
 * requests and starts SelectLevels. SelectLevels picks the level object from KamiLevels, starts
 * the page flip in BookPage, moves the camera, shows the matching UI panel and plays the level.
 * BookPageJudge waits for the flip to change the book's page, then hides the book and clears
 * booking. CloseGame finds the open screen by object name and moves a static highlight index
 * through that screen's entries, running the highlighted entry on a confirm key; other scripts
 * reach this component through the static instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManage : MonoBehaviour
{
    public SpriteRenderer heimu;

    public Image starBlack;
    public GameObject playUI;

    public PlayUIControl playUIControl;
    public StartUIControl startUIControl;

    /// <summary>
    /// Cleared while a level change is being applied, so SelectLevelsOther ignores further
    /// requests. SelectLevels sets it back when it finishes.
    /// </summary>
    private bool uiCanBeSelect = true;

    /// <summary>
    /// Level currently shown, or null on the start page (level 0). PlayUIControl and PlayHumenVoice
    /// read its levelID and sound, so they expect a level to be active.
    /// </summary>
    public LevelPlay objLevel;
    public GameObject book;
    /// <summary>
    /// One panel per level index, with index 0 for the start page; SelectLevels leaves only
    /// uis[level] active.
    /// </summary>
    public GameObject[] uis;

    /// <summary>
    /// True from the start of an animated page flip until BookPageJudge sees the page change.
    /// PageChangeBoutton refuses page turns while it is set.
    /// </summary>
    public bool booking;

    /// <summary>
    /// Highlight objects for CloseGame's navigation, indexed by the matching static counter.
    /// mainMenu and zhuanjiaMenu need at least three entries and playMenu four.
    /// </summary>
    public GameObject[] mainMenu;
    public GameObject[] zhuanjiaMenu;
    public GameObject[] playMenu;

    /// <summary>
    /// Being static, these keep the highlighted entry between calls and across instances. The shown
    /// code only moves them within 0–2, or 0–3 for tvplayNum.
    /// </summary>
    static int tvmainNum;//TV遥控器定位用的数值
    static int tvzhuanjiaNum;
    static int tvplayNum;

    /// <summary>
    /// Key code made from the raw value 10. CloseGame accepts it as a confirm press, alongside
    /// JoystickButton0 and Return.
    /// </summary>
    KeyCode DPAD_CENTER = (KeyCode)10;

    /// <summary>
    /// Manual mode, set through PlayUIControl.Shoudong. When it is false, both page buttons are
    /// hidden and PlayUIControl ignores page changes and audio toggles.
    /// </summary>
    public bool shoudong = true;

    public static GameManage instance;

    void Awake()
    {
        // Set before ScreenJudge so other scripts can reach this component from their Start. A
        // second GameManage would replace it.
        instance = this;
        ScreenJudge();
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Escape acts on whichever screen is open. GameObject.Find only returns active objects, so
        // the start menu (PlayBoutton) counts only while neither the Zhuanjia nor the Info panel
        // is showing. On the start menu it reloads the main scene with the picture-book UI;
        // otherwise it closes the open panel or, during play, turns a page left.
        if (Input.GetKeyDown(KeyCode.Escape))
        {

            if (GameObject.Find("PlayBoutton") && !GameObject.Find("Zhuanjia")&&!GameObject.Find("Info"))
            {
                RPGPoolManager.Instance.m_strCurUI = "UI/UIHuibenguan";
                RPGPoolManager.Instance.ChangeScene("1_main", false);
            }
            else if (GameObject.Find("Zhuanjia"))
            {
                startUIControl.ZhuanjiaControl(false);
                startUIControl.BackgroundMusicControl(true);
            }
            else if (GameObject.Find("Info"))
            {
                startUIControl.InfoControl(false);
            }

            else
            {
                Debug.Log("fanhui");
                // During play, Escape first switches manual mode on if the Shoudong object is
                // active, because PageChangeBoutton does nothing outside that mode.
                if (GameObject.Find("Shoudong"))
                {
                    playUIControl.Shoudong(true);
                    playUIControl.PageChangeBoutton(true);
                }
                else
                {
                    playUIControl.PageChangeBoutton(true);
                }
            }
        }


    }

    /// <summary>
    /// Resizes the book for two aspect ratios, each matched within 0.01. A 1920x1280 screen gives
    /// 1.5 (3:2) and 1024x768 gives 1.3333 (4:3). Any other ratio keeps the book's layout as
    /// authored. The two ranges, 1.49–1.51 and 1.323–1.343, cannot both match.
    /// </summary>
    public void ScreenJudge()
    {
        float aspectRatio = (float)Screen.width / (float)Screen.height;

        if (Mathf.Abs(aspectRatio - 1.5f) <= 0.01f)
        {
            Debug.Log(book.GetComponent<RectTransform>().anchoredPosition3D);
            Debug.Log(book.GetComponent<RectTransform>().sizeDelta);
            // The book is shifted left by a quarter of its new width (1138 / 4 = 284.5); the 4:3
            // case below follows the same rule (1280 / 4 = 320).
            book.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-284.5f, 0, 0);
            book.GetComponent<RectTransform>().sizeDelta = new Vector2(1138, 320.5f);
        }
        if (Mathf.Abs(aspectRatio - 1.333f) <= 0.01f)
        {
            book.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-320, 0, 0);
            book.GetComponent<RectTransform>().sizeDelta = new Vector2(1280, 360);
        }
    }

    /// <summary>
    /// true reloads the main scene, marks the current level as not playing and returns to the start
    /// page, which requires objLevel to be set. false opens level 1 without an animated flip.
    /// </summary>
    public void PlayStarButton(bool retun)
    {
        if (retun)
        {
            RPGPoolManager.Instance.m_strCurUI = "UI/UIHuibenguan";
            RPGPoolManager.Instance.ChangeScene("1_main", false);
            objLevel.playing = false;
            SelectLevelsOther(0, false);
        }
        else
        {
            SelectLevelsOther(1, false);
        }
    }

    /// <summary>
    /// Entry point for every level change. levels is 0 for the start page or a 1-based level
    /// number, and left tells BookPage which way to flip. Calls made while a previous change is
    /// still running are dropped.
    /// </summary>
    public void SelectLevelsOther(int levels, bool left)
    {
        if (uiCanBeSelect)
        {
            StopAllAudio();
            uiCanBeSelect = false;
            StartCoroutine(SelectLevels(levels, left));
        }
    }

    /// <summary>
    /// Stops the main sound of every level in KamiLevels, so only one level's audio plays after a
    /// switch or a voice clip.
    /// </summary>
    public void StopAllAudio()
    {
        for (int i = 0; i < KamiLevels.instance.levels.Length; i++)
        {
            KamiLevels.instance.levels[i].sound.Stop();
        }
    }

    /// <summary>
    /// Stops every voice source in KamiLevels; PlayUIControl.Shoudong calls it on each mode change.
    /// </summary>
    public void StopAllHumenAudio()
    {
        for (int i = 0; i < KamiLevels.instance.levelsOfHumenAudio.Length; i++)
        {
            KamiLevels.instance.levelsOfHumenAudio[i].Stop();
        }
    }

    public IEnumerator SelectLevels(int level, bool left)
    {
        Debug.Log(level);
        // The outgoing level's voice source is stopped before objLevel is replaced.
        if (objLevel != null)
            objLevel.levelHumenSpeak.GetComponent<AudioSource>().Stop();

        // Out-of-range numbers fall back to the start page. With 5 levels, 6 and 0 both become 0
        // and clear objLevel, while 5 maps to levels[4].
        if (level > KamiLevels.instance.levels.Length || level == 0)
        {
            level = 0;
            objLevel = null;
        }
        else
        {
            objLevel = KamiLevels.instance.levels[level - 1];
        }

        // BookPage runs as its own coroutine, so the camera and panels switch at once while the
        // flip animates.
        StartCoroutine(BookPage(level, left));
        // Each level sits 30 units further along x. Level 3 puts the camera at (90, 0, -10) and
        // the start page at (0, 0, -10).
        Camera.main.transform.position = Vector3.right * level * 30 - Vector3.forward * 10;

        // Every panel is hidden first and only uis[level] is turned back on. Index 0 also hides
        // the play UI; other indices set the page buttons, show the play UI and update the page
        // counter.
        for (int i = 0; i < uis.Length; i++)
        {
            if (uis[i] != null)
            {
                uis[i].SetActive(false);
            }
            if (i == level)
            {
                uis[i].SetActive(true);
                if (i == 0)
                {
                    playUI.SetActive(false);
                }
                else
                {
                    LeftAndRightButtonJoudge(i);
                    playUI.SetActive(true);
                    playUIControl.PageControl(i);
                }
            }
        }

        if (level != 0)
        {
            KamiLevels.instance.levels[level - 1].Play();
        }

        // Selection is re-enabled before the coroutine's only yield, so the whole change finishes
        // inside the call to SelectLevelsOther.
        uiCanBeSelect = true;
        yield return null;
    }

    /// <summary>
    /// Shows the page-turn buttons for 1-based page i. In manual mode the first page hides left,
    /// the last page hides right and middle pages show both; outside manual mode both are hidden.
    /// With 4 levels, page 1 shows only right and page 4 only left.
    /// </summary>
    public void LeftAndRightButtonJoudge(int i)
    {

        if (shoudong)
        {
            if (i == 1)
            {
                playUIControl.leftPageButton.gameObject.SetActive(false);
                playUIControl.rightPageButton.gameObject.SetActive(true);

                // Reached only when there is a single level; that page then also counts as the
                // last and shows only left.
                if (i == KamiLevels.instance.levels.Length)
                {
                    playUIControl.leftPageButton.gameObject.SetActive(true);
                    playUIControl.rightPageButton.gameObject.SetActive(false);
                }
            }
            else if (i == KamiLevels.instance.levels.Length)
            {
                playUIControl.leftPageButton.gameObject.SetActive(true);
                playUIControl.rightPageButton.gameObject.SetActive(false);
            }
            else
            {
                playUIControl.leftPageButton.gameObject.SetActive(true);
                playUIControl.rightPageButton.gameObject.SetActive(true);
            }
        }
        else
        {
            playUIControl.leftPageButton.gameObject.SetActive(false);
            playUIControl.rightPageButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Plays the page-turn animation for a move to level. The start page and a forward move to
    /// level 1 skip the animation: the book is set to page 0 and hidden after one frame. Other
    /// moves set currentPage and ask AutoFlip for one turn, and BookPageJudge later hides the book.
    /// </summary>
    public IEnumerator BookPage(int level, bool left)
    {
        book.SetActive(true);
        if (level == 0)
        {
            book.GetComponent<Book>().currentPage = 0;
            yield return null;
        }
        else if (level == 1 && !left)
        {
            book.GetComponent<Book>().currentPage = 0;
            yield return null;
        }
    else
        {
            booking = true;

            if (left)
            {
                // Going left to level 3 starts the book at page 6 before flipping back; going
                // right to level 3 starts at 3 * 2 - 4 = 2 before flipping forward.
                book.GetComponent<Book>().currentPage = level * 2;
                book.GetComponent<AutoFlip>().FlipLeftPage();
                // A zero-second wait still delays BookPageJudge by at least a frame after the flip
                // call.
                yield return new WaitForSeconds(0f);
                StartCoroutine(BookPageJudge());


            }
            else
            {
                book.GetComponent<Book>().currentPage = level * 2 - 4;
                book.GetComponent<AutoFlip>().FlipRightPage();
                yield return new WaitForSeconds(0f);
                StartCoroutine(BookPageJudge());
            }

        }

        // Only the cases without animation hide the book here; animated flips are hidden by
        // BookPageJudge.
        if (level == 0 || (level == 1 && !left))
        {
            book.SetActive(false);
        }
    }

    /// <summary>
    /// Checks once a frame for up to 10000 frames; in Unity, yielding a float just waits one frame.
    /// Once currentPage differs from its starting value, it waits one more frame, hides the book
    /// and clears booking. If the page never changes, booking stays true after the loop.
    /// </summary>
    public IEnumerator BookPageJudge()
    {
        int oldNum = book.GetComponent<Book>().currentPage;
        for (int i = 0; i < 10000; i++)
        {
            yield return Time.deltaTime;
            if (book.GetComponent<Book>().currentPage != oldNum)
            {
                yield return Time.deltaTime;
                book.SetActive(false);
                booking = false;
                yield break;
            }
        }
    }

    /// <summary>
    /// Keyboard and TV-remote navigation across the start menu, Info, Zhuanjia and play screens. It
    /// reads GetKeyDown, so it only reacts when called during a frame update. The open screen is
    /// found by active object names in the same order as Update. Arrow keys move a wrapping
    /// highlight, and JoystickButton0, DPAD_CENTER or Return runs the highlighted entry.
    /// </summary>
    public void CloseGame()
    {
        if (GameObject.Find("PlayBoutton") && !GameObject.Find("Zhuanjia") && !GameObject.Find("Info"))
        {

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // On the start menu, Escape quits the application; Application.Quit has no effect
                // in the editor.
                Application.Quit();
            }
            if (tvmainNum >= 0)
            {
                if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    // Right from 2 wraps to 0 and left from 0 wraps to 2, so the three entries
                    // cycle.
                    if (tvmainNum == 2)
                    {
                        tvmainNum = 0;
                    }
                    else
                    {
                        tvmainNum++;
                    }
                }
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    if (tvmainNum == 0)
                    {
                        tvmainNum = 2;
                    }
                    else
                    {
                        tvmainNum--;
                    }
                }
            }

            // Each call rewrites all three highlights so only the selected entry's object stays
            // active.
            if (tvmainNum == 0)
            {
                mainMenu[0].SetActive(true);
                mainMenu[1].SetActive(false);
                mainMenu[2].SetActive(false);
                // Entry 0 opens the Zhuanjia panel and silences the start screen's audio, entry 1
                // opens Info, and entry 2 starts level 1.
                if (Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(DPAD_CENTER) || Input.GetKeyDown(KeyCode.Return))
                {
                    startUIControl.RestoreZhunjia();
                    startUIControl.ZhuanjiaControl(true);
                    startUIControl.KamiAudioPlay(false);
                    startUIControl.BackgroundMusicControl(false);
                }
            }
            else if (tvmainNum == 1)
            {
                mainMenu[0].SetActive(false);
                mainMenu[1].SetActive(true);
                mainMenu[2].SetActive(false);
                if (Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(DPAD_CENTER) || Input.GetKeyDown(KeyCode.Return))
                {
                    startUIControl.InfoControl(true);
                }

            }
            else
            {
                mainMenu[0].SetActive(false);
                mainMenu[1].SetActive(false);
                mainMenu[2].SetActive(true);
                if (Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(DPAD_CENTER) || Input.GetKeyDown(KeyCode.Return))
                {
                    SelectLevelsOther(1, false);
                }
            }

        }
        else if (GameObject.Find("Info"))
        {

            // In Info, both Escape and confirm close the panel, and the arrow keys do nothing.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                startUIControl.InfoControl(false);
            }
            if (Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(DPAD_CENTER) || Input.GetKeyDown(KeyCode.Return))
            {
                startUIControl.InfoControl(false);
            }
        }
        else if (GameObject.Find("Zhuanjia"))
        {
            // In Zhuanjia, Escape and entry 0 both close the panel and restore the background
            // music; entries 1 and 2 call InfoMove with false and true.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                startUIControl.ZhuanjiaControl(false);
                startUIControl.BackgroundMusicControl(true);
            }
            if (tvzhuanjiaNum >= 0)
            {
                if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    if (tvzhuanjiaNum == 2)
                    {
                        tvzhuanjiaNum = 0;
                    }
                    else
                    {
                        tvzhuanjiaNum++;
                    }
                }
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    if (tvzhuanjiaNum == 0)
                    {
                        tvzhuanjiaNum = 2;
                    }
                    else
                    {
                        tvzhuanjiaNum--;
                    }
                }
            }

            if (tvzhuanjiaNum == 0)
            {
                zhuanjiaMenu[0].SetActive(true);
                zhuanjiaMenu[1].SetActive(false);
                zhuanjiaMenu[2].SetActive(false);
                if (Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(DPAD_CENTER) || Input.GetKeyDown(KeyCode.Return))
                {
                    startUIControl.ZhuanjiaControl(false);
                    startUIControl.BackgroundMusicControl(true);
                }
            }
            else if (tvzhuanjiaNum == 1)
            {
                zhuanjiaMenu[0].SetActive(false);
                zhuanjiaMenu[1].SetActive(true);
                zhuanjiaMenu[2].SetActive(false);
                if (Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(DPAD_CENTER) || Input.GetKeyDown(KeyCode.Return))
                {
                    startUIControl.InfoMove(false);
                }

            }
            else
            {
                zhuanjiaMenu[0].SetActive(false);
                zhuanjiaMenu[1].SetActive(false);
                zhuanjiaMenu[2].SetActive(true);
                if (Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(DPAD_CENTER) || Input.GetKeyDown(KeyCode.Return))
                {
                    startUIControl.InfoMove(true);
                }
            }

        }
        else
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (GameObject.Find("Shoudong"))
                {
                    playUIControl.Shoudong(true);
                    playUIControl.PageChangeBoutton(true);
                }
                else
                {
                    playUIControl.PageChangeBoutton(true);
                }
            }
            if (tvplayNum >= 0)
            {
                // Four entries wrap over 0–3. While the Shoudong object is active, right always
                // lands on 1 and left on 0, which keeps the highlight on the first two entries.
                if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    if (tvplayNum == 3)
                    {
                        tvplayNum = 0;
                    }
                    else
                    {
                        tvplayNum++;
                    }
                    if (GameObject.Find("Shoudong"))
                    {
                        tvplayNum = 1;
                    }
                }
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    if (tvplayNum == 0)
                    {
                        tvplayNum = 3;
                    }
                    else
                    {
                        tvplayNum--;
                    }
                    if (GameObject.Find("Shoudong"))
                    {
                        tvplayNum = 0;
                    }
                }
            }

            if (tvplayNum == 0)
            {
                playMenu[0].SetActive(true);
                playMenu[1].SetActive(false);
                playMenu[2].SetActive(false);
                playMenu[3].SetActive(false);
                // Entry 0 leaves play: it reloads the main scene, stops the level, returns to the
                // start page and resumes the start screen's audio. objLevel must not be null here.
                if (Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(DPAD_CENTER) || Input.GetKeyDown(KeyCode.Return))
                {
                    RPGPoolManager.Instance.m_strCurUI = "UI/UIHuibenguan";
                    RPGPoolManager.Instance.ChangeScene("1_main", false);
                    objLevel.playing = false;
                    SelectLevelsOther(0, false);
                    startUIControl.KamiAudioPlay(true);
                }
            }
            else if (tvplayNum == 1)
            {
                playMenu[0].SetActive(false);
                playMenu[1].SetActive(true);
                playMenu[2].SetActive(false);
                playMenu[3].SetActive(false);
                if (Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(DPAD_CENTER) || Input.GetKeyDown(KeyCode.Return))
                {
                    
                    // Entry 1 sets manual mode from whether the Shoudong object is active: on when
                    // it is found, off otherwise.
                    if (GameObject.Find("Shoudong"))
                    {
                        playUIControl.Shoudong(true);
                    }
                    else
                    {
                        playUIControl.Shoudong(false);
                    }
                }

            }
            else if (tvplayNum == 2)
            {
                playMenu[0].SetActive(false);
                playMenu[1].SetActive(false);
                playMenu[2].SetActive(true);
                playMenu[3].SetActive(false);
                if (Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(DPAD_CENTER) || Input.GetKeyDown(KeyCode.Return))
                {
                    // Entries 2 and 3 turn a page left and right, subject to PageChangeBoutton's
                    // manual-mode and booking checks.
                    playUIControl.PageChangeBoutton(true);
                }
            }
            else
            {
                playMenu[0].SetActive(false);
                playMenu[1].SetActive(false);
                playMenu[2].SetActive(false);
                playMenu[3].SetActive(true);
                if (Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(DPAD_CENTER) || Input.GetKeyDown(KeyCode.Return))
                {
                    playUIControl.PageChangeBoutton(false);
                }
            }
        }
    }
}
