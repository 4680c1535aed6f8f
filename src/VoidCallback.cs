/// <summary>
/// A callback with no arguments; BattleMsgUi calls one when its message ends.
/// </summary>
public delegate void VoidCallback();
