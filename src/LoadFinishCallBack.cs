/// <summary>
/// Callback type that receives a loaded asset as a Unity Object.
/// </summary>
public delegate void LoadFinishCallBack(UnityEngine.Object asset);
