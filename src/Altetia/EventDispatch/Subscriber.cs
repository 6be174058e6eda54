/*
 * Keeps one lazily created registry that maps string keys to lists of parameterless callbacks.
 * Subscribe appends a callback under a key, Unsubscribe removes one and drops keys whose lists
 * become empty, and Issue runs a key's callbacks in the order they were subscribed. All three
 * methods work on the one shared dictionary reached through Instance.
 */
using System;
using System.Collections.Generic;

namespace Altetia.EventDispatch
{
    public class Subscriber
    {
        /*
        * Private static.
        */
        private static Subscriber sz_instance;
        
        /*
        * Private.
        */
        private Dictionary<string, List<Action>> m_Subscriptions;
        
        /*
        * Constructor
        */
        private Subscriber()
        {
            m_Subscriptions = new Dictionary<string, List<Action>>();
        }

        /*
        * Static.
        */
        public static Subscriber Instance
        {
            get
            {
                if(sz_instance == null)
                {
                    sz_instance = new Subscriber();
                }
                return sz_instance;
            }
        }
        
        public void Subscribe(string _key, Action _callback)
        {
            List<Action> subscribers;
            // The first Subscribe for a key creates its list, and later ones reuse that list.
            if(!m_Subscriptions.ContainsKey(_key))
            {
                subscribers = new List<Action>();
                m_Subscriptions.Add(_key, subscribers);
            }
            else
            {
                subscribers = m_Subscriptions[_key];
            }

            // No duplicate check: the same callback subscribed twice runs twice per Issue and
            // needs two Unsubscribe calls.
            subscribers.Add(_callback);
        }
        public void Unsubscribe(string _key, Action _callback)
        {
            if(!m_Subscriptions.ContainsKey(_key))
            {
                return;
            }

            List<Action> subscribers = m_Subscriptions[_key];
            // List.Remove drops only the first equal delegate, meaning the same method on the same
            // target, and does nothing if there is none.
            subscribers.Remove(_callback);

            // Removing emptied keys means an Issue on that key later returns at the ContainsKey
            // check.
            if(subscribers.Count == 0)
                m_Subscriptions.Remove(_key);
        }
        public void Issue(string _key)
        {
            if(!m_Subscriptions.ContainsKey(_key))
            {
                return;
            }

            // A copy of the list is walked, so a callback that unsubscribes during Issue skips no
            // other callback, and callbacks added during Issue are not run.
            List<Action> subscribers = new List<Action>(m_Subscriptions[_key]);
            for (int i = 0, len = subscribers.Count; i<len; i++)
            {
                Action action = subscribers[i];
                // A null callback that was subscribed is stored but skipped here.
                if (action != null)
                {
                    action();
                }
            }
        }
    }
} // namespace Altetia
