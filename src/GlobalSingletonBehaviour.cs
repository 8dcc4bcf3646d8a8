using UnityEngine;
using System;

/// <summary>
/// Global singleton/синглтон.
/// Класс, гарантирующий наличие и уникальность компонента на вызывающем объекте и его создание, при необходимости.
/// Строится, как потомок MonoBehaviour, отражает уникального представителя его потомка в глобальной
/// области видимости - свойством instance или методом Run
/// </summary>
/// <typeparam name="T">Наследуемый тип</typeparam>
public class GlobalSingletonBehaviour<T> : MonoBehaviour where T : GlobalSingletonBehaviour<T> {

    /// <summary>
    /// One static slot per closed generic type, so each subclass T gets its own instance and flags.
    /// </summary>
    protected static T _instance = null;
    protected static bool _destroyed = false;
    protected static HideFlags _objectHideFlags = HideFlags.None;/*HideFlags.None или HideFlags.HideAndDontSave*/

    /// <summary>
    /// The instance object
    /// <value>The instance.</value>
    /// </summary>
    public static T instance {
        get {
            // Returns null while the current instance is tearing down, so no new object is created
            // from inside OnDestroy.
            return (_instance == null && !_destroyed) ? Load() : _instance;
        }
        set {
            _instance = value;
        }
    }
    /// <summary>
    /// устарело, use instance
    /// The instance object
    /// <value>The instance.</value>
    /// </summary>
    [Obsolete ("use property: instance!")]
    public static T Instance {
        get {
            return (_instance == null && !_destroyed) ? Load() : _instance;
        }
        set {
            _instance = value;
        }
    }

    /// <summary>
    /// Проверка запуска синглтона, если не локализован - загружает автоматически
    /// </summary>
    public static bool Run(bool forceActivateObject = false) {
        // Load never returns null, so the later null check only reports an instance that was
        // already destroyed.
        T inst = instance; // в inst пытаемся получить/загрузить ссылку на объект
        if (forceActivateObject && !inst.gameObject.activeSelf) {
            inst.gameObject.SetActive(true);
        }
        return inst != null; // готов ли класс соединиться
    }

    /// <summary>
    /// Release the specified justComponent.
    /// </summary>
    /// <param name="justComponent">If set to <c>true</c> just destroy the component</param>
    public static void Release(bool justComponent = false) {
        if (_instance != null && !_destroyed) {
            if (justComponent) {
                // Removes only the component; the GameObject stays alive and persistent.
                Destroy(_instance);
            } else {
                Destroy(_instance.gameObject);
            }
        }
    }

    /// <summary>
    /// Загружает объект автоматически в случае необходимости
    /// </summary>
    private static T Load() {
        // Reuses an object already in the scene before creating one, so a hand-placed component
        // keeps its Inspector values.
        T inst = FindObjectOfType<T>();
        if (inst == null) {
            GameObject found = new GameObject("_auto_" + typeof (T).Name ); // атосоздание объекта, если его нет
            inst = found.AddComponent<T>();
            if (_objectHideFlags != HideFlags.None) {
                found.hideFlags = _objectHideFlags; // чтобы не надоедал в иерархии
            }
        }
        // Awake is run by hand because access can come before Unity calls it; the _awaken guard
        // makes the later Unity call a no-op.
        inst.Awake();
        return inst;
    }

    /// <summary>
    /// Это вызывается для компонента, фактически создавая экземпляр класса,
    /// </summary>
    protected virtual void DoAwake() {
    }

    /// <summary>
    /// Это вызывается для компонента, фактически удаляя экземпляр класса,
    /// </summary>
    protected virtual void DoDestroy() {
    }

    /// <summary>
    /// Not serialized, so a copied or reloaded object starts unawakened.
    /// </summary>
    [NonSerialized]
    private bool _awaken = false;

    /// <summary>
    /// Unity callback Awake
    /// </summary>
    void Awake() {
        if (_awaken) {
            return;
        }
        _awaken = true;

        // A second copy, for example from a reloaded scene, destroys its whole GameObject,
        // including any other components on it.
        if (_instance != null && _instance != this) {
            UnityEngine.Object.Destroy(this.gameObject); // устранения дубля
            return;
        }
        _instance = (T)this;
        // DontDestroyOnLoad applies only to root objects, so the singleton should sit at the
        // hierarchy root.
        UnityEngine.Object.DontDestroyOnLoad(this.gameObject); // переживает смену сцены
        DoAwake();
    }

    /// <summary>
    /// Unity callback Destroy
    /// </summary>
    void OnDestroy() {
        if(_destroyed) {
            return;
        }
        // Only the registered instance clears the slot; destroyed duplicates leave it alone.
        if (_instance == this) {
            // Set during DoDestroy so instance accesses made from there return null instead of
            // recreating the object.
            _destroyed = true;
            DoDestroy();
            _instance = null;
            _destroyed = false;
        }
    }
}
