/*
 * Lazily creates one shared UserData on first access; SetData swaps the whole user record, so
 * earlier references to user keep the old object.
 */
using UnityEngine;


public class UserData
{
    private static UserData instance;

    public CGerenxinxi user = new CGerenxinxi();

    public static UserData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UserData();
            }
            return instance;
        }
    }

    public void SetData(CGerenxinxi data)
    {
        user = data;
    }
}
