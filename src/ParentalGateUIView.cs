using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The parental gate's view (UI/parentalGateUIView_L): shows the three digits the gate asks, its
/// nine digit buttons call Pick and its close button Close. A digit not asked, or the third one,
/// answers the gate (a wrong answer asks new digits); the gate removes the view when it closes.
/// </summary>
public class ParentalGateUIView : MonoBehaviour
{
    public Text digits;

    readonly List<int> _picked = new List<int>();

    AppState.ParentalGate Gate
    {
        get { return AppState.instance.parentalGateSvc; }
    }

    void Awake()
    {
        Show();
    }

    void Show()
    {
        digits.text = string.Join(" ", Gate.digits);
    }

    public void Pick(int digit)
    {
        _picked.Add(digit);
        if (_picked.Count == 3 || Array.IndexOf(Gate.digits, digit) < 0)
        {
            int[] picked = _picked.ToArray();
            _picked.Clear();
            Gate.Answer(picked);
            Show();
        }
    }

    public void Close()
    {
        Gate.Cancel();
    }
}
