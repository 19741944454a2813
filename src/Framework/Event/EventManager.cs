/*
 * The game's event hub. Fire queues an event with its arguments and the handlers registered for it
 * at that moment; Update, which Game calls every frame, hands each queued event, in firing order,
 * to those of them that are still registered. Events fired while handlers run wait for the next
 * Update.
 */
using System.Collections.Generic;

namespace Framework.Event
{
    public delegate void EventHandler(EventDefine eventDefine, object[] args);

    public class EventManager
    {
        private Dictionary<EventDefine, List<EventHandler>> m_Handlers = new Dictionary<EventDefine, List<EventHandler>>();
        private List<System.Action> m_Queue = new List<System.Action>();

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
            EventHandler[] handlers = m_Handlers.ContainsKey(eventDefine) ? m_Handlers[eventDefine].ToArray() : new EventHandler[0];
            m_Queue.Add(delegate
            {
                foreach (EventHandler handler in handlers)
                    if (m_Handlers[eventDefine].Contains(handler))
                        handler(eventDefine, args);
            });
        }

        public void Update()
        {
            List<System.Action> queue = m_Queue;
            m_Queue = new List<System.Action>();
            foreach (System.Action deliver in queue)
                deliver();
        }
    }
}
