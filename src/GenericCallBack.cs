/// <summary>
/// A parameterless void callback, used for the advertising interface's finished, skipped and failed
/// outcomes.
/// </summary>
public delegate void GenericCallBack();
