using System;

/// <summary>
/// Which UI views are open, as bits of AppState.UIViewMode; None when no view is open.
/// </summary>
[Flags]
public enum MageAppUIViewMode
{
    None = 0,
    CrossPromotionView = 1,
    ParentalGateView = 2,
    InAppView = 4,
    BuyFullVersionView = 8,
    AboutView = 16,
}
