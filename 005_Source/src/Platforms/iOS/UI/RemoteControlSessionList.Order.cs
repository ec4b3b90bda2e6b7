#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;

namespace Proxy.Mono.IOS.Master
{
    public partial class RemoteControlSessionList
    {
        private int maximumItems;

        // The hosts and the recordings the user connected to, newest first.
        public static readonly RemoteControlSessionList RecentHosts = new RemoteControlSessionList("RecentHosts");
        public static readonly RemoteControlSessionList RecentRecordings = new RemoteControlSessionList("RecentRecordings");

        private partial class RemoteControlSessionSortByLastConnectComparer
        {
            // Orders session keys by their sessions' last connect time.
            public int Compare(String? x, String? y)
            {
                return sourceDictionary[x!].LastConnectTime.CompareTo(sourceDictionary[y!].LastConnectTime);
            }
        }

        private void RemoveOldestRecent()
        {
            Remove(Keys.Last());
        }
    }
}
