#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;

namespace Proxy.Mono.IOS.Master
{
    public partial class RemoteControlSessionList
    {
        /// <summary>
        /// This is the cap enforced by AddExisting. RunningSessions passes int.MaxValue, so it is
        /// never trimmed in practice.
        /// </summary>
        private int maximumItems;

        // The hosts and the recordings the user connected to, newest first.
        public static readonly RemoteControlSessionList RecentHosts = new RemoteControlSessionList("RecentHosts");
        public static readonly RemoteControlSessionList RecentRecordings = new RemoteControlSessionList("RecentRecordings");

        // The sessions open now.
        public static readonly RemoteControlSessionList RunningSessions = new RemoteControlSessionList(null, int.MaxValue);

        private partial class RemoteControlSessionSortByLastConnectComparer
        {
            // Orders session keys by their sessions' last connect time.
            public int Compare(String? x, String? y)
            {
                // This throws KeyNotFoundException for a key that is not in sourceDictionary. Keys
                // only passes keys taken from that same dictionary.
                return sourceDictionary[x!].LastConnectTime.CompareTo(sourceDictionary[y!].LastConnectTime);
            }
        }

        // The list's entries as the configuration keeps them (no passwords: those are the credential storage's).
        private record ConfigEntry(string Protocol, string Address, int Port, RemoteControlSessionInfo.ItemTypeEnum Type, string Key, string User, string Host, DateTime LastConnect, double Length);

        /// <summary>
        /// This is lazy and yields nothing when there is no configuration key or nothing is stored.
        /// Password and token come back null.
        /// </summary>
        private IEnumerable<RemoteControlSessionInfo> ReadConfig()
        {
            var stored = configurationKey == null ? null : StaticConfig.Get(configurationKey, null);
            if (stored == null)
                yield break;
            foreach (var entry in System.Text.Json.JsonSerializer.Deserialize<List<ConfigEntry>>(stored)!)
                yield return new RemoteControlSessionInfo(entry.Protocol, entry.Address, entry.Port, entry.Type, entry.Key, entry.User, null, entry.Host, null) { LastConnectTime = entry.LastConnect, RecordingLength = entry.Length };
        }

        /// <summary>
        /// Entries are written in dictionary order, not by time. Keys re-sorts them by LastConnect
        /// after reading.
        /// </summary>
        private string WriteConfig()
        {
            return System.Text.Json.JsonSerializer.Serialize(sessionList.Values.Select(s =>
                new ConfigEntry(s.GatewayProtocol, s.GatewayAddress, s.GatewayPort, s.ItemType, s.ItemKey, s.Username, s.Hostname, s.LastConnectTime, s.RecordingLength)).ToList());
        }

        // The session of a row of the list (newest first).
        public RemoteControlSessionInfo ItemAt(int Index) => this[Keys.ElementAt(Index)];

        /// <summary>
        /// Keys is newest first, so Last is the oldest. Last throws on an empty list, and this is
        /// only called when Count exceeds the cap.
        /// </summary>
        private void RemoveOldestRecent()
        {
            Remove(Keys.Last());
        }
    }
}
