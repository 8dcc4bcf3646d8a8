using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GamePlayer
{
    /// <summary>
    /// The build settings and the root objects of the scenes whose files are not here, made as the scene files would.
    /// </summary>
    public static class Scenes
    {
        public const string Logo = "0_logo";
        /// <summary>
        /// The scenes of the build, in order, each with its roots: the logo, the main app, the drawing games (SimpleDraw is a
        /// name only: nothing sets Statue.IsSpeedSimpleDraw), the publish scene, the products of the picture-book hall
        /// (kami1, kami2) and of UIYizhitiandi (Xiaohongmao). MEADOW#NOSOURCE comes from a downloaded bundle.
        /// </summary>
        public static void Declare()
        {
            SceneManager.Declare(Logo, BuildLogo);
            SceneManager.Declare(SceneName.Main, BuildMain);
            SceneManager.Declare(SceneName.Ziyouhua, DrawingScenes.FreeDraw);
            SceneManager.Declare(SceneName.Xiangsuhua, PixelDrawScene.Build);
            SceneManager.Declare("SimpleDraw");
            SceneManager.Declare("4_Huazuofabu", DrawingScenes.Publish);
            SceneManager.Declare("kami1", BookReaderScene.Kami1);
            SceneManager.Declare("kami2", BookReaderScene.Kami2);
            SceneManager.Declare("Xiaohongmao", StoryScene.Build);
            SceneManager.DeclareBundled(SceneName.Jianbihua, MeadowScene.Build);
        }

        /// <summary>The logo scene: the kept LogoFade with its camera and logo, the guide voices, the play-time limit, the music and the click sounds.</summary>
        public static void BuildLogo()
        {
            var keep = new GameObject("DontDestroyObj");
            var logo = new GameObject("LogoFade");
            logo.SetActive(false);
            logo.transform.SetParent(keep.transform, false);
            var anim = logo.AddComponent<Animation>();
            anim.playAutomatically = false;
            anim.AddClip(new AnimationClip { name = "LogoFadeOut", length = 0.5f }, "LogoFadeOut");
            anim.AddClip(new AnimationClip { name = "LogoFadeIn", length = 0.5f }, "LogoFadeIn");
            var camera = new GameObject("Camera", typeof(Camera), typeof(AudioListener));
            camera.transform.SetParent(logo.transform, false);
            var image = new GameObject("ImgLogo", typeof(Image));
            image.transform.SetParent(logo.transform, false);
            logo.AddComponent<LogoFade>();
            keep.AddComponent<DontDestroyObj>();
            logo.SetActive(true);

            var voices = new GameObject("YindaoAudio");
            voices.SetActive(false);
            var source = voices.AddComponent<AudioSource>();
            source.playOnAwake = false;
            var yindao = voices.AddComponent<YoyoYindao>();
            yindao.yingdaoAudio = new AudioClip[19];
            for (int i = 0; i < yindao.yingdaoAudio.Length; i++)
            {
                yindao.yingdaoAudio[i] = Resources.Load<AudioClip>("Audio/Voice");
            }
            voices.SetActive(true);

            new GameObject("TimeCal", typeof(TimeCal));

            // The music and the click sounds keep themselves across scenes (AudioStart, AudioEffect), so they start here,
            // once: in 1_main they would be made again on every return.
            var music = new GameObject("Audio");
            music.SetActive(false);
            var musicSource = music.AddComponent<AudioSource>();
            musicSource.clip = Resources.Load<AudioClip>("Audio/Music");
            musicSource.loop = true;
            musicSource.playOnAwake = false;
            music.AddComponent<AudioStart>();
            music.SetActive(true);

            var clicks = new GameObject("AudioEffect");
            clicks.SetActive(false);
            clicks.AddComponent<AudioSource>().playOnAwake = false;
            clicks.AddComponent<AudioEffect>().defaultAudio = new[] { Resources.Load<AudioClip>("UI/Sounds/SingleClick") };
            clicks.SetActive(true);
        }

        /// <summary>
        /// 1_main: the GameManager with its exit hint, the PayingControl the phone answers, the back key and the
        /// download of the simple-drawing scene bundle.
        /// </summary>
        public static void BuildMain()
        {
            var manager = new GameObject("GameManager");
            manager.SetActive(false);
            var show = new GameObject("Show", typeof(Text));
            show.transform.SetParent(manager.transform, false);
            manager.AddComponent<GameManager>().Show = show.GetComponent<Text>();
            manager.AddComponent<PayingControl>();
            manager.AddComponent<MultistageReturnControl>();
            manager.AddComponent<DownLoad>();
            manager.SetActive(true);
        }
    }
}
