using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a drawing item's scenario. Scenario variables ("[t]", "[choose]", "[toplay]", …) are
/// strings in one table shared by every scenario.
/// </summary>
public class ScenarioPlayer : MonoBehaviour
{
    public static Dictionary<string, string> global_vars = new Dictionary<string, string>();

    /// <summary>
    /// Sets (or adds) a variable; log writes the change to the log.
    /// </summary>
    public static void SetVar(string name, string value, bool log)
    {
        global_vars[name] = value;
        if (log)
        {
            Debug.Log("Scenario var " + name + " = " + value);
        }
    }
}
