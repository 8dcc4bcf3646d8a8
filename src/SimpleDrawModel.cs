/*
 * Singleton that holds one GameObject reference, m_objCur.
 */
using UnityEngine;

public class SimpleDrawModel : CSingleton<SimpleDrawModel> {
    public GameObject m_objCur = null;
}
