/// <summary>
/// A handler that receives one EventMsg and returns nothing.
/// </summary>
public delegate void EventHandleDelegate(EventMsg evtMsg);
