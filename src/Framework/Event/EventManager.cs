/*
 * The game's event hub. Fire queues an event with its arguments; Update, which Game calls every
 * frame, hands each queued event to the handlers registered for it at that moment, in firing
 * order. Events fired while handlers run wait for the next Update.
 */
using System.Collections.Generic;

namespace Framework.Event
{
    public delegate void EventHandler(EventDefine eventDefine, object[] args);

    public class EventManager
    {
        private Dictionary<EventDefine, List<EventHandler>> m_Handlers = new Dictionary<EventDefine, List<EventHandler>>();
        private List<KeyValuePair<EventDefine, object[]>> m_Queue = new List<KeyValuePair<EventDefine, object[]>>();

        public void RegisterEventHandler(EventDefine eventDefine, EventHandler handler)
        {
            if (!m_Handlers.ContainsKey(eventDefine))
                m_Handlers.Add(eventDefine, new List<EventHandler>());
            m_Handlers[eventDefine].Add(handler);
        }

        public void UnregisterEventHandler(EventDefine eventDefine, EventHandler handler)
        {
            if (m_Handlers.ContainsKey(eventDefine))
                m_Handlers[eventDefine].Remove(handler);
        }

        public void Fire(EventDefine eventDefine, params object[] args)
        {
            m_Queue.Add(new KeyValuePair<EventDefine, object[]>(eventDefine, args));
        }

        public void Update()
        {
            List<KeyValuePair<EventDefine, object[]>> queue = m_Queue;
            m_Queue = new List<KeyValuePair<EventDefine, object[]>>();
            foreach (KeyValuePair<EventDefine, object[]> e in queue)
            {
                if (!m_Handlers.ContainsKey(e.Key))
                    continue;
                foreach (EventHandler handler in m_Handlers[e.Key].ToArray())
                    handler(e.Key, e.Value);
            }
        }
    }
}
