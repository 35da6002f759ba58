/// <summary>
/// Parameterless void callback, the shape Window.raise invokes without any arguments.
/// </summary>
public delegate void OnHideWindowEventHendler();
