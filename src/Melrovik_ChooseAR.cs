/*
 * Switches a scene between a main view, where a carrot model plays its animation, and an AR camera
 * view, and controls when an upload object is shown. ChooseAR flips the static Is_ARCamera flag.
 * Turning it on only sets isMusicOver, and Update performs the switch once AS_music has stopped;
 * turning it off restores the main view at once. LoadPic and ChooseAR look for active entries of
 * mainSceneObject among indices 0–29 and use that index as a PlayerPrefs key, hiding the carrot
 * unless the stored value is 11. ShangchuanShow polls objAnimations, filled by GetObjAnimations,
 * and shows the upload object only when none is playing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using FullInspector;
using System.Security.Cryptography;

public class Melrovik_ChooseAR : MonoBehaviour
{
		public static bool Is_ARCamera = false;
		public GameObject isMainCamera;
		public GameObject isARCamera;
		public GameObject AnimGUI;
		public GameObject MainSceneObject;
        public GameObject isARModel;
        public GameObject iscarrot;
        private Animator animator;

        public AudioSource AS_music; 
        public AudioClip bg;
        public AudioSource AS_music2;
        public AudioClip bg2;

        public GameObject carrotPic;
        public GameObject[] mainSceneObject;
        public Texture2D[] myTexture;
        public GameObject camera2;

        public GameObject Shangchuan;
        public Animation aniTest;
        public List<Animation> objAnimations;
        public bool uping;

        public bool ARfinish;
        public bool BtnReturnKind;

    public static Melrovik_ChooseAR  instance;//单实例
    private bool isMusicOver;

    private void Awake()
    {
        instance = this;
    }


    void Start() {
        }

    private void LoadPic() {
            if (!Statue.IsSpeedSimpleDraw)
            {
                // mainSceneObject and myTexture need at least 30 entries. Only the first active
                // object picks the texture and sounds, and then the loop stops.
                for (int i = 0; i < 30; i++)
                {
                    if (mainSceneObject[i].activeSelf == true)
                    {
                        carrotPic.GetComponent<MeshRenderer>().material.mainTexture = myTexture[i];
                        AS_music.clip = bg;
                    AS_music2.clip = bg2;
                        // PlayerPrefs returns 0 for a missing key, so an index that was never
                        // saved hides the carrot.
                        if (PlayerPrefs.GetInt(i + "") != 11)
                        {
                            iscarrot.SetActive(false);
                        }
                        Debug.Log("over");

                    if (ARfinish)
                    {
                        StartCoroutine(ShangchuanShow());
                    }
                    break;
                    }
                }
            }
        }
        /// <summary>
        /// 点击投射按钮
        /// </summary>
     public void ChangePic() {
            Debug.Log("true");
            LoadPic();
        }

        IEnumerator GoAR() {
            yield return new WaitForSeconds(7f);
            ChooseAR();
        }

        public void GoToAR() {
            // After 7 seconds ChooseAR toggles the mode, so this enters or leaves AR depending on
            // the current flag.
            StartCoroutine("GoAR");
        }

        // Update is called once per frame
        void Update()
        {
        //胡萝卜唱完之后进入AR界面
        if (AS_music.isPlaying == false && isMusicOver)
        {
            // Cleared first so the switch runs once per ChooseAR call. If the music is already
            // stopped, the switch happens on the next frame.
            isMusicOver = false;
            isMainCamera.SetActive(false);
            isARCamera.SetActive(true);
            AnimGUI.SetActive(false);
            MainSceneObject.SetActive(false);
            isARModel.SetActive(true);

            Transform SHGC = Shangchuan.transform.parent;
            // Return and ARReturn are looked up as siblings of the upload object, so both must be
            // children of its parent.
            SHGC.Find("Return").gameObject.SetActive(false);
            SHGC.Find("ARReturn").gameObject.SetActive(true);

            animator = MgUnityExtension.FindChild(isARModel, "carrot").GetComponent<Animator>();
            // The carrot's animation is frozen in AR and is re-enabled by ChooseAR or
            // Play_MelrovikAnim.
            animator.enabled = false;
            if (iscarrot.activeSelf == false) {
                iscarrot.SetActive(true);
            }
        }
        }

    //点击AR按钮时
    public void Play_MelrovikAnim()
    {
        isMainCamera.SetActive(true);
        isARCamera.SetActive(false);
        AnimGUI.SetActive(true);
        MainSceneObject.SetActive(true);
        isARModel.SetActive(true);
        animator = MgUnityExtension.FindChild(isARModel, "carrot").GetComponent<Animator>();
        animator.enabled = true;
    }

    public void getIsCameraOpen(string isOpen) {
                // Any string other than "true" leaves the mode unchanged and only starts the
                // upload check when ARfinish is set.
                if (isOpen == "true")
                {
                    ChooseAR();
                }
                else
                {
                //上传前置条件
                if (ARfinish)
                    StartCoroutine( ShangchuanShow());
            }
            }

            public void ChooseAR() {
            // camera2 is hidden in both directions of the toggle.
            camera2.SetActive(false);
            Is_ARCamera = !Is_ARCamera;
            Debug.Log(" unity jdoe Is_ARCamera:" + Is_ARCamera);
            if (Is_ARCamera)
                {
                    isMusicOver = true;
                }
                else
                {
                    isMainCamera.SetActive(true);
                    isARCamera.SetActive(false);
                    AnimGUI.SetActive(true);
                    MainSceneObject.SetActive(true);
                    isARModel.SetActive(true);


                Transform SHGC = Shangchuan.transform.parent;
                SHGC.Find("Return").gameObject.SetActive(true);
                SHGC.Find("ARReturn").gameObject.SetActive(false);
                StartCoroutine(ShangchuanShow());
                animator = MgUnityExtension.FindChild(isARModel, "carrot").GetComponent<Animator>();
                    animator.enabled = true;
                    if (AS_music.isPlaying)
                    {
                        AS_music.Stop();
                    }
                    // Unlike LoadPic, this loop does not stop at the first active object, so any
                    // active index without the value 11 hides the carrot.
                    for (int i = 0; i < 30; i++)
                    {
                        if (mainSceneObject[i].activeSelf == true)
                        {
                            if (PlayerPrefs.GetInt(i + "") != 11)
                            {
                                iscarrot.SetActive(false);
                            }
                        }
                    }
            }
        }
        //获取子物体对应的动画
        public void GetObjAnimations(Transform obj)
        {
      
             // Walks the hierarchy depth-first and appends every descendant's Animation without
             // clearing the list. Calling it again on the same object therefore adds each entry a
             // second time.
             foreach (Transform child in obj)
             {
              
               if (child.gameObject.GetComponent<Animation>() != null) {
                        objAnimations.Add(child.gameObject.GetComponent<Animation>());
                  }

                  GetObjAnimations(child);

             }
        }


        public IEnumerator ShangchuanShow() {
            // uping keeps a single polling loop: the first call waits 3 s and then never returns.
            // Later calls fall through to the final yield and end.
            if (!uping)
            {
            yield return new WaitForSeconds(3f);
             uping = true;
             while (true)
             {
                 yield return new WaitForSeconds(.3f);
                  //设置变量存放非法对象，遍历列表时不能直接移除，所以先存放，再移除
                List<Animation> ani = new List<Animation>();
                  foreach (Animation j in objAnimations)
                {
                  // Destroyed components compare equal to null in Unity, and this check is what
                  // catches them.
                  if (j == null) {
                        ani.Add(j);
                  }
                  }
                //移除非法物体
                for(int k = 0; k<ani.Count;k++) {
                    objAnimations.Remove(ani[k]);
                }

                for(int j=0;j<objAnimations.Count;j++) {
                        if (objAnimations[j].isPlaying)
                        {
                            //有正在播放的动画，不允许上传
                            Shangchuan.SetActive(false);
                            iscarrot.GetComponent<BoxCollider>().enabled = true;
                            break;
                        }
                        else
                        {
                            // Upload is enabled only when the last index is reached with no
                            // animation playing. With an empty list neither branch runs, and the
                            // upload object keeps its current state.
                            if (j == objAnimations.Count - 1)
                            {
                                //没有正在播放的动画，允许上传
                                Shangchuan.SetActive(true);
                                iscarrot.GetComponent<BoxCollider>().enabled = false;
                            }

                        }
                }
            }
        }
        // Reached only when uping was already set on entry.
        yield return null;
        }
	}
