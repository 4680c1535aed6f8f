/// <summary>
/// A callback that receives one bool result and returns nothing.
/// </summary>
public delegate void BoolCallback(bool result);
