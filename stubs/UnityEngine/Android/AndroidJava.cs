// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject): a device that records each call.
// Where the phone answers through a message to an object (the billing call YouYouPay, the drawing camera check
// isFreeDrawCamera), it answers as an unpaid device without a camera would; only a test's own call to
// AndroidDevice.Answer may change that. A call that returns a value (an installed-app query) gets the type's
// default (false, null) unless a test's own call to AndroidDevice.Returns says else.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class AndroidCall
    {
        public string className, method;
        public object[] args;
        public override string ToString() { return method + "(" + string.Join(", ", args) + ")"; }
    }

    public static class AndroidDevice
    {
        public static readonly List<AndroidCall> Calls = new List<AndroidCall>();
        static readonly Dictionary<string, string[]> answers = new Dictionary<string, string[]>();
        static readonly Dictionary<string, Func<object[], object>> returns = new Dictionary<string, Func<object[], object>>();

        /// <summary>What the phone returns to a call of the method, from its arguments.</summary>
        public static void Returns(string method, Func<object[], object> answer) { returns[method] = answer; }

        internal static T Result<T>(string className, string method, object[] args)
        {
            Record(className, method, args);
            return returns.TryGetValue(method, out Func<object[], object> f) ? (T)f(args ?? new object[0]) : default(T);
        }

        /// <summary>The phone's answer to a call: a message to the objects holding a component of the given type.</summary>
        public static void Answer(string method, string componentType, string message, string argument)
        {
            answers[method] = new[] { componentType, message, argument };
        }

        internal static void Reset()
        {
            Calls.Clear();
            answers.Clear();
            returns.Clear();
            Answer("YouYouPay", "PayingControl", "ResponePayInfo", "failed");
            Answer("isFreeDrawCamera", "DdDrawing", "getMessage", "false");
        }

        internal static void Record(string className, string method, object[] args)
        {
            Calls.Add(new AndroidCall { className = className, method = method, args = args ?? new object[0] });
            Debug.Log("Android " + method + "(" + string.Join(", ", args ?? new object[0]) + ")");
            if (!answers.TryGetValue(method, out string[] answer)) return;
            foreach (GameObject go in GameObject.AllInScene().Where(g => g.activeInHierarchy))
                if (go.GetComponent(answer[0]) != null) go.SendMessage(answer[1], answer[2], SendMessageOptions.DontRequireReceiver);
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string methodName, params object[] args) { AndroidDevice.Record(className, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return AndroidDevice.Result<T>(className, methodName, args); }
        public void CallStatic(string methodName, params object[] args) { AndroidDevice.Record(className, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return AndroidDevice.Result<T>(className, methodName, args); }
        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + fieldName);
            return default(T);
        }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
