/*
 * Holds one event: a type string, any data object, and optionally the GameObject that triggered it
 * and an RMetaEventHandler. All four are set once in the constructor and exposed only through
 * read-only properties.
 */
using UnityEngine;

/// <summary>
/// 元事件，所有UI内的事件都由这个类传递
/// </summary>
public class RMetaEvent
{
    private string _type;
    private object _data;
    //trigger引起事件的gameobject、
    private GameObject _gameObject;

    private RMetaEventHandler _handler;

    public RMetaEvent(string type, object data, GameObject gameObject = null, RMetaEventHandler handler = null)
    {
        _type = type;
        _data = data;
        _gameObject = gameObject;
        _handler = handler;
    }

    public string type
    {
        get
        {
            return _type;
        }
    }

    public object data
    {
        get
        {
            return _data;
        }
    }

    public GameObject GameObject
    {
        get { return _gameObject; }
    }

    public RMetaEventHandler Handler
    {
        get { return _handler; }
    }
}
