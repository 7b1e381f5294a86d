// Stand-in for the uniSWF renderer, written for this project: EventDispatcher, an object that
// keeps listeners by event type and calls them when an event is dispatched to it. A display
// object passes a bubbling event on to its parents (see DisplayObject.dispatchEvent).
using System.Collections.Generic;

namespace pumpkin.events
{
    public class EventDispatcher
    {
        public delegate void EventCallback(CEvent e);

        private readonly Dictionary<string, List<EventCallback>> m_listeners = new Dictionary<string, List<EventCallback>>();

        /// <summary>Adds a listener for events of that type (a listener already there is not added twice).</summary>
        public void addEventListener(string type, EventCallback listener)
        {
            if (listener == null) return;
            if (!m_listeners.TryGetValue(type, out List<EventCallback> list))
            {
                list = new List<EventCallback>();
                m_listeners[type] = list;
            }
            if (!list.Contains(listener)) list.Add(listener);
        }

        public void removeEventListener(string type, EventCallback listener)
        {
            if (m_listeners.TryGetValue(type, out List<EventCallback> list)) list.Remove(listener);
        }

        public bool hasEventListener(string type)
        {
            return m_listeners.TryGetValue(type, out List<EventCallback> list) && list.Count > 0;
        }

        /// <summary>Sends the event to this object's listeners; true if any was called.</summary>
        public virtual bool dispatchEvent(CEvent e)
        {
            return CallListeners(e);
        }

        /// <summary>Calls this object's listeners for the event, as they were when the call began.</summary>
        internal bool CallListeners(CEvent e)
        {
            if (!m_listeners.TryGetValue(e.type, out List<EventCallback> list) || list.Count == 0) return false;
            e.currentTarget = this;
            foreach (EventCallback listener in list.ToArray())
                listener(e);
            return true;
        }
    }
}
