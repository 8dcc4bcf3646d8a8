//CSingleton类是一个单例类，提供对单个对象的访问
public class CSingleton<T> 
{
    /// <summary>
    /// A static field in a generic class exists once per closed type, so each T gets its own
    /// instance.
    /// </summary>
    static T m_instance = default(T);
    static readonly object m_lockObj = new object();
    //如果对象已经存在了就返回一个对象，如果没有对象，就创建一个，然后返回这个对象。
    public static T Instance
    {
        get
        {
            //此属性可以在多线程应用时保护对象，如果不多线程应用，这些工作看你能不能看出来而已，并没有什么用
            //比如这种场景，对象需要创建时，在创建这个对象的时候锁住此对象，结束之后解锁，这个时候jis想要访问这个对象就不行了，必须得等创建完。
            if (m_instance == null)
            {
                //使用lock()来实现同步机制，使当前只有一个线程进入lock包裹的代码块，这样得到的就是一个同步的队列，也可以说是一个线程安全的队列
                lock (m_lockObj)
                {
                    // Checked again inside the lock because another thread may have created the
                    // instance while this one waited.
                    if (m_instance == null)
                    {
                        // The true argument allows a non-public parameterless constructor to be
                        // used.
                        m_instance = (T)System.Activator.CreateInstance(typeof(T), true);
                    }
                }
            }
            //返回对象
            return m_instance;
        }
    }
}
