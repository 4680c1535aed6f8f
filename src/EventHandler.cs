/*
 * A queued event bus: listeners register one multicast delegate per GameEventType, PushEventMsg
 * enqueues EventMsg objects, and DispatchEventMsg delivers them in arrival order. Posting and
 * handling are separate, so a message is handled only on a later DispatchEventMsg call. Clear
 * drops both listeners and pending messages.
 */
using Res;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sender and receiver indices default to 0, and _params stays null unless the Hashtable
/// constructor is used.
/// </summary>
public class EventMsg
{
    public GameEventType _evtType;
    public long _receverIndex = 0;
    public long _senderIndex = 0;
    public System.Collections.Hashtable _params;

    public EventMsg(GameEventType evtType, long senderIndex = 0, long receiverIndex = 0)
    {
        _evtType = evtType;
        _senderIndex = senderIndex;
        _receverIndex = receiverIndex;
    }

    public EventMsg(GameEventType evtType, System.Collections.Hashtable param, long senderIndex = 0, long receiverIndex = 0)
    {
        _evtType = evtType;
        _params = param;
        _senderIndex = senderIndex;
        _receverIndex = receiverIndex;
    }
}

public class EventHandler : MonoBehaviour
{
    Dictionary<GameEventType, EventHandleDelegate> _eventHandlerList = new Dictionary<GameEventType, EventHandleDelegate>();
    Queue<EventMsg> _eventQueue = new Queue<EventMsg>();

    bool _isInitialized = false;

    void Awake()
    {
        _isInitialized = true;
    }

    public void RegisterEventListener(GameEventType eventType, EventHandleDelegate handleDelegate)
    {
        EventHandleDelegate evtHandlerDelegate;

        bool isExisted = _eventHandlerList.TryGetValue(eventType, out evtHandlerDelegate);
        if (isExisted == true)
        {
            // Delegates are immutable, so the combined delegate is written back to the dictionary.
            // Registering the same handler twice makes it run twice per message.
            evtHandlerDelegate += handleDelegate;
            _eventHandlerList[eventType] = evtHandlerDelegate;
        }
        else
        {
            evtHandlerDelegate = handleDelegate;
            _eventHandlerList.Add(eventType, evtHandlerDelegate);
        }
    }

    public void UnregisterEventListener(GameEventType eventType, EventHandleDelegate handleDelegate)
    {
        EventHandleDelegate evtHandlerDelegate;

        bool isExisted = _eventHandlerList.TryGetValue(eventType, out evtHandlerDelegate);
        if (isExisted == true)
        {
            // Removes the last matching registration. Once none remain, the key is deleted.
            evtHandlerDelegate -= handleDelegate;
            if (evtHandlerDelegate == null)
            {
                _eventHandlerList.Remove(eventType);
            }
            else
            {
                _eventHandlerList[eventType] = evtHandlerDelegate;
            }
        }
    }

    public void Clear()
    {
        _eventHandlerList.Clear();
        _eventQueue.Clear();
    }

    /// <summary>
    /// Handles at most one message per call. A message with no listener is dequeued and dropped.
    /// </summary>
    public void DispatchEventMsg()
    {
        if (_eventQueue.Count > 0)
        {
            EventMsg evtMsg = _eventQueue.Dequeue();

            EventHandleDelegate handleDelegate;

            bool isExisted = _eventHandlerList.TryGetValue(evtMsg._evtType, out handleDelegate);
            if (isExisted == true)
            {
                if (handleDelegate != null)
                {
                    handleDelegate(evtMsg);
                }
            }
        }
    }

    public void PushEventMsg(EventMsg eventMsg)
    {
        _eventQueue.Enqueue(eventMsg);
    }
}
