using FullInspector;
using UnityEngine;

/// <summary>
/// Инкапсулирует все настройки приложения в одном ассете
/// </summary>
public class AppSetingsHolder : BaseBehavior<FullSerializerSerializer> {
  [InspectorTooltip("Ассет для настройки параметров приложения")]
  public AppSettings appSettings;

  protected override void Awake() {
    base.Awake();
    // An asset set in the Inspector wins; the shared AppSettings instance is only a fallback.
    if (appSettings == null) {
      appSettings = AppSettings.instance;
    }
  }
}
