using UnityEngine;
using System;

public static class MgAudioHelper {
  private const String defAudioObjectName = @"_auto_AudioClick";
  private static AudioSource _audioSourceClick;
  private static bool _InitAudioClick(String audioObjectName = defAudioObjectName, String audioClip = "") {
    // An empty clip path falls back to the click path from AppSettings, which may auto-create that
    // singleton.
    if (String.IsNullOrEmpty(audioClip)) {
      audioClip = AppSettings.instance.UI.UriClick;
    }
    // Looked up by name, so an object reused after a scene change keeps its first clip even if
    // another path is passed.
    GameObject objAudio = GameObject.Find(audioObjectName);
    if (objAudio == null) {
      objAudio = new GameObject(audioObjectName, typeof(AudioSource));
      UnityEngine.Object.DontDestroyOnLoad(objAudio);
      _audioSourceClick = objAudio.GetComponent<AudioSource>();
      _audioSourceClick.playOnAwake = false;
      // Custom rolloff with a huge max distance keeps the click audible wherever the listener is.
      _audioSourceClick.rolloffMode = AudioRolloffMode.Custom;
      _audioSourceClick.maxDistance = 1000000;
      _audioSourceClick.clip = Resources.Load<AudioClip>(audioClip);
    }
    else {
      _audioSourceClick = objAudio.GetComponent<AudioSource>();
    }
    return _audioSourceClick != null;
  }
  /// <summary>
  /// Иницилизирует возможность воспроизведения с данного объекта, если ссылка UI не локализована
  /// </summary>
  /// <param name="audioObject"></param>
  /// <returns></returns>
  public static bool InitAudioClick(GameObject audioObject) {
    // A given object that has no AudioSource leaves the source null, and Click reports nothing.
    if (audioObject) {
      _audioSourceClick = audioObject.GetComponent<AudioSource>();
    }
    else {
      _InitAudioClick();
    }
    return _audioSourceClick != null;
  }
  /// <summary>
  /// Для смены аудиисточника на другой, например после открытия новой сцены
  /// </summary>
  public static void ResetAudioClick() {
    _audioSourceClick = null;
  }
  /// <summary>
  /// Играет щелчок на текущем или заданном устройстве
  /// </summary>
  /// <param name="volume">Громкость воспроизведения [0..1]</param>
  /// /// <param name="audioObject">Объект, имеющий AudioSource, например Camera.main</param>
  public static void Click(float volume = 1.0f, GameObject audioObject = null) {
    bool failure = false;
    // Unity's null check also catches a source whose object was destroyed, so it is rebuilt on the
    // next click.
    if (!_audioSourceClick) {
      failure = !InitAudioClick(audioObject);
    }
    if (!failure) {
      _audioSourceClick.volume = volume;
      _audioSourceClick.Play();
    }
  }

  /// <summary>
  /// Воспроизводит заданный клип на заданном объекте
  /// самый простой вариант: MgAudioHelper.Play(audio.clip);
  /// </summary>
  /// <param name="clip"></param>
  /// <param name="volume"></param>
  /// <param name="loop"></param>
  /// <param name="speed"></param>
  /// <param name="autoDestroy"></param>
  /// <param name="audioObject"></param>
  /// <param name="maxDistance"></param>
  /// <returns></returns>
  public static AudioSource Play(AudioClip clip, float volume = 1.0f, bool loop = false, float speed = 1.0f, bool autoDestroy = true, GameObject audioObject = null, float maxDistance = 1000000) {
    if (clip == null) {
      return null;
    }
    if (!audioObject) {
      var camera = Camera.main;
      if (camera == null) {
        return null;
      }
      // A fresh child of the main camera puts the sound at the listener.
      audioObject = new GameObject("_auto__audio_" + clip.name);
      audioObject.transform.parent = camera.transform;
      audioObject.transform.localPosition = Vector3.zero;
      audioObject.transform.localScale = Vector3.one;
      audioObject.transform.localRotation = Quaternion.identity;
    }
    AudioSource audioComponent = audioObject.GetComponent<AudioSource>();
    if (audioComponent == null) {
      audioObject.AddComponent<AudioSource>();
      audioComponent = audioObject.GetComponent<AudioSource>();
      audioComponent.playOnAwake = false;
      audioComponent.rolloffMode = AudioRolloffMode.Custom;
      audioComponent.maxDistance = maxDistance;
    }
    audioComponent.clip = clip;
    audioComponent.volume = volume;
    // Pitch scales playback speed, so a 2 s clip at speed 2 lasts 1 s; a speed of zero yields an
    // infinite lifetime.
    float lifetime = clip.length / speed;
    audioComponent.loop = loop;
    audioComponent.pitch = speed;
    if (autoDestroy) {
      // The extra 0.2 s keeps the clip from being cut off. Looping sounds are destroyed after one
      // pass too, and a passed-in audioObject is destroyed as well.
      GameObject.Destroy(audioObject, lifetime + 0.2f);
    }
    audioComponent.Play();
    return audioComponent;
  }
}
