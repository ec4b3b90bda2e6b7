/*
 * Keeps a set of sessions keyed by their session key, optionally persisted under a configuration
 * key through StaticConfig. The list subscribes to each stored session's PropertyChange, so a
 * session whose key changes is moved to its new key and the configuration is rewritten. Adding
 * past the size limit calls RemoveOldestRecent. Callers learn of additions and removals through
 * the ItemsAdded and ItemsRemoved events.
 */
#nullable enable

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Proxy.Mono.IOS.Master
{
    public partial class RemoteControlSessionList
    {
        public delegate void ItemsAddedHandler(object sender, List<RemoteControlSessionInfo> ItemsAdded);
        public delegate void ItemsRemovedHandler(object sender, List<RemoteControlSessionInfo> ItemsRemoved);

        public event ItemsAddedHandler ItemsAdded;
        public event ItemsRemovedHandler ItemsRemoved;

        /// <summary>
        /// Every entry is stored under the session's current SessionKey; the PropertyChange
        /// subscription keeps that true when a key changes.
        /// </summary>
        private Dictionary<String, RemoteControlSessionInfo> sessionList;
        private String configurationKey;

        private partial class RemoteControlSessionSortByLastConnectComparer : IComparer<String>
        {
            /// <summary>
            /// The comparer gets the whole dictionary so it can look up the session behind each key
            /// it compares.
            /// </summary>
            private Dictionary<String, RemoteControlSessionInfo> sourceDictionary;

            public RemoteControlSessionSortByLastConnectComparer(Dictionary<String, RemoteControlSessionInfo> SourceDictionary)
            {
                sourceDictionary = SourceDictionary;
            }
        }

        /// <summary>
        /// With a null ConfigurationKey, Save writes nothing, but RefreshListFromConfig still fills
        /// the list from ReadConfig.
        /// </summary>
        public RemoteControlSessionList(String ConfigurationKey = null, int MaximumItems = 0)
        {
            sessionList = new Dictionary<String, RemoteControlSessionInfo>();
            configurationKey = ConfigurationKey;

            // Zero or a negative limit falls back to the general settings' MaximumListSize; for
            // example MaximumItems -1 with a setting of 10 gives a limit of 10.
            if (MaximumItems <= 0)
                maximumItems = MaxRecentItems;
            else
                maximumItems = MaximumItems;

            RefreshListFromConfig();
        }

        /// <summary>
        /// A session whose key is already present is left as it is: its LastConnectTime and the
        /// stored entry stay unchanged and no event fires. A new one is time-stamped, subscribed,
        /// stored, saved and announced, in that order.
        /// </summary>
        public void AddExisting(RemoteControlSessionInfo Session)
        {
            String key;

            key = Session.SessionKey;
            if (!sessionList.ContainsKey(key))
            {
                Session.LastConnectTime = DateTime.Now;
                Session.PropertyChange += RemoteControlSessionInfoPropertyChange;
                sessionList[key] = Session;
                Save();
                NotifyItemsAdded(Session);
            }

            // The limit is checked after every add, duplicates included; with a limit of 10, the
            // eleventh distinct session triggers RemoveOldestRecent.
            if (sessionList.Count > maximumItems)
            {
                RemoveOldestRecent();
            }
        }

        private void RefreshListFromConfig()
        {
            List<RemoteControlSessionInfo> removedItems;

            // The values are copied into a list first because entries are removed from the
            // dictionary inside the loop.
            removedItems = new List<RemoteControlSessionInfo>(sessionList.Values);

            foreach (var item in removedItems)
            {
                // Unsubscribing keeps a discarded session from moving entries in this list if its
                // key changes later.
                item.PropertyChange -= RemoteControlSessionInfoPropertyChange;
                sessionList.Remove(item.SessionKey);
            }
            // The removal event is raised only for lists backed by configuration.
            if (configurationKey != null)
                NotifyItemsRemoved(removedItems);

            // Items read from configuration are stored with no new LastConnectTime, no save and no
            // ItemsAdded event; a later item with the same key replaces an earlier one.
            foreach (var item in ReadConfig())
            {
                item.PropertyChange += RemoteControlSessionInfoPropertyChange;
                sessionList[item.SessionKey] = item;
            }
        }

        /// <summary>
        /// Returns null for an unknown key instead of throwing.
        /// </summary>
        public RemoteControlSessionInfo this[String SessionKey]
        {
            get
            {
                if (sessionList.ContainsKey(SessionKey))
                {
                    return sessionList[SessionKey];
                }
                else
                {
                    return (null);
                }
            }
        }

        /// <summary>
        /// An unknown key does nothing; otherwise the session is unsubscribed, removed, saved, then
        /// announced.
        /// </summary>
        public void Remove(String SessionKey)
        {
            RemoteControlSessionInfo session;

            session = this[SessionKey];

            if (session != null)
            {
                session.PropertyChange -= RemoteControlSessionInfoPropertyChange;
                sessionList.Remove(session.SessionKey);
                Save();
                NotifyItemsRemoved(session);
            }
        }

        public IEnumerable<String> Keys
        {
            get
            {
                // OrderByDescending is deferred, so the sort runs each time the result is
                // enumerated, against the dictionary as it is then.
                return sessionList.Keys.OrderByDescending(c => c, new RemoteControlSessionSortByLastConnectComparer(sessionList));
            }
        }

        public void Save()
        {
            UpdateConfig();
        }

        private void UpdateConfig()
        {
            // Lists without a configuration key stay in memory only.
            if (configurationKey != null)
                StaticConfig.Set(configurationKey, WriteConfig());
        }

        private int MaxRecentItems
        {
            get { return (GeneralSettings.Instance.MaximumListSize); }
        }

        /// <summary>
        /// Moves the session from its old key to its new one and saves; without this the entry
        /// would stay under a key the session no longer reports.
        /// </summary>
        private void RemoteControlSessionInfoPropertyChange(RemoteControlSessionInfo sender, String OldSessionKey)
        {
            sessionList.Remove(OldSessionKey);
            sessionList[sender.SessionKey] = sender;
            Save();
        }

        

        /// <summary>
        /// Wraps the single item in a one-element list so handlers always get the list form.
        /// </summary>
        private void NotifyItemsAdded(RemoteControlSessionInfo Item)
        {
            ItemsAddedHandler h = ItemsAdded;
            if (h != null)
                h(this, new List<RemoteControlSessionInfo>(new RemoteControlSessionInfo[] { Item }));
        }

        private void NotifyItemsRemoved(RemoteControlSessionInfo Item)
        {
            ItemsRemovedHandler h = ItemsRemoved;
            if (h != null)
                h(this, new List<RemoteControlSessionInfo>(new RemoteControlSessionInfo[] { Item }));
        }

        private void NotifyItemsAdded(List<RemoteControlSessionInfo> Items)
        {
            ItemsAddedHandler h = ItemsAdded;
            if (h != null)
                h(this, Items);
        }

        private void NotifyItemsRemoved(List<RemoteControlSessionInfo> Items)
        {
            ItemsRemovedHandler h = ItemsRemoved;
            if (h != null)
                h(this, Items);
        }

        /// <summary>
        /// Returns the live dictionary itself, so changes a subclass makes through it skip saving
        /// and the events.
        /// </summary>
        protected Dictionary<String, RemoteControlSessionInfo> RawSessionList
        {
            get { return (sessionList); }
        }
    }
}
