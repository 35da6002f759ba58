/// <summary>
/// Same parameterless shape as Window.show's raise(OnShow) call, which passes nothing.
/// </summary>
public delegate void OnShowWindowEventHendler();
