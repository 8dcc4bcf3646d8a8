/*
 * Supplies the contact details and question text that UIkefu shows. GetData builds a new CKefu on
 * every call, so a caller can change the result without affecting later calls. Instance lazily
 * keeps one shared KefuModel.
 */
using UnityEngine;

public class KefuModel : MonoBehaviour {

    private static KefuModel instance;

    public static KefuModel Instance
    {

        get
        {
            if (instance == null)
            {
                instance = new KefuModel();
            }
            return instance;
        }
    }

    public CKefu GetData()
    {
        CKefu k = new CKefu();

        k.phoneNum = "10000000000";
        k.qqNum = "10000000";
        k.emailAddress = "support@mail.example";
        k.weixin = "kefu_example";
        k.question = "1.如何进行xxxxxxxxxxxx？\n\txxxxxxxxxxxxxxxxxxxx\n2.如果xxxxxxxxxxxx？\n\txxxxxxxxxxxxxxxxxxxx\n3.在绘画工程中xxxxxxxx？\n\txxxxxxxxxxxxxxxxxxxx\n4.如何xxxxxxxxxxxx？\n\txxxxxxxxxxxxxxxxxxxx";

        return k;
    }
    



}
public class CKefu
{
    public string phoneNum;
    public string qqNum;
    public string emailAddress;
    public string weixin;
    public string question;
}
