/*
 * Keeps one process-wide manager, built by the static constructor, holding a recent-session list
 * looked up by key and an active-session list. Each list raises OnCollectionChanged to two
 * handlers, which both receive the same list. Changes to the recent list trim it to the 50
 * sessions with the latest LastSuccessfulUtc. Changes to the active list, removals reported by key
 * and status changes of active sessions all raise ActiveListChanged.
 */
using System;
using System.Collections.Generic;
using Proxy.NetCommon;

namespace Proxy.Mono.IOS.Master;

public class RemoteControlSessionManager
{
	public static RemoteControlSessionManager Instance;

	private RemoteControlSessionList activeSessions;

	private RemoteControlSessionList recentSessions;

	public RemoteControlSessionInfo this[string SessionKey] => recentSessions[SessionKey];

	public event EventHandler ActiveListChanged;

	public RemoteControlSessionManager()
	{
		recentSessions = new RemoteControlSessionList();
		recentSessions.OnCollectionChanged += RemoteControlSessionListItemsAdded;
		recentSessions.OnCollectionChanged += RemoteControlSessionListItemsRemoved;
		activeSessions = new RemoteControlSessionList();
		activeSessions.OnCollectionChanged += ActiveRemoteControlSessionListItemsAdded;
		activeSessions.OnCollectionChanged += ActiveRemoteControlSessionListItemsRemoved;
		activeSessions.OnItemsRemove += OnSessionRemove;
	}

	/// <summary>
	/// Removes only when the key lookup yields a session.
	/// </summary>
	public void RemoveRecentSession(string SessionKey)
	{
		if (recentSessions[SessionKey] != null)
		{
			recentSessions.Remove(recentSessions[SessionKey]);
		}
	}

	private int MaxRecentItems
	{
		get
		{
			return 50;
		}
	}

	private void RemoteControlSessionStatusChanged(RemoteControlSessionInfo sender, RemoteControlSessionInfo.RemoteControlSessionStatus e)
	{
		NotifyActiveListChanged();
	}

	private void TrimRecentItems()
	{
		// Sorts newest first (y compared against x), then drops from the end, so with 53 entries
		// the three oldest go.
		recentSessions.Sort((RemoteControlSessionInfo x, RemoteControlSessionInfo y) => y.LastSuccessfulUtc.CompareTo(x.LastSuccessfulUtc));
		while (recentSessions.Count > 50)
		{
			recentSessions.Remove(recentSessions[^1]);
		}
	}

	private void RemoteControlSessionListItemsAdded(object sender, List<RemoteControlSessionInfo> ItemsAdded)
	{
		if (ItemsAdded != null)
		{
			foreach (RemoteControlSessionInfo itemsAdded in ItemsAdded)
			{
				recentSessions.NotifySessionListSendChanged(itemsAdded);
			}
		}
		TrimRecentItems();
	}

	private void RemoteControlSessionListItemsRemoved(object sender, List<RemoteControlSessionInfo> ItemsRemoved)
	{
		if (ItemsRemoved != null)
		{
			foreach (RemoteControlSessionInfo itemsRemoved in ItemsRemoved)
			{
				itemsRemoved.RemoveStatusChangedHandler(RemoteControlSessionStatusChanged);
			}
		}
		TrimRecentItems();
	}

	private void ActiveRemoteControlSessionListItemsAdded(object sender, List<RemoteControlSessionInfo> ItemsAdded)
	{
		if (ItemsAdded != null)
		{
			foreach (RemoteControlSessionInfo itemsAdded in ItemsAdded)
			{
				itemsAdded.AddStatusChangedHandler(RemoteControlSessionStatusChanged);
			}
		}
		NotifyActiveListChanged();
	}

	private void ActiveRemoteControlSessionListItemsRemoved(object sender, List<RemoteControlSessionInfo> ItemsRemoved)
	{
		ItemsRemoved?.ForEach(itemsRemoved => itemsRemoved.RemoveStatusChangedHandler(RemoteControlSessionStatusChanged));
		NotifyActiveListChanged();
	}

	private void NotifyActiveListChanged()
	{
		// Copying the delegate to a local means an unsubscribe between the null check and the call
		// cannot cause a null invocation.
		EventHandler eventHandler = ActiveListChanged;
		eventHandler?.Invoke(this, new EventArgs());
	}

	static RemoteControlSessionManager()
	{
		Instance = new RemoteControlSessionManager();
	}

	/// <summary>
	/// Called by the active list with a removed key; the sessions found for it are unhooked from
	/// status changes and listeners are notified.
	/// </summary>
	private void OnSessionRemove(string key)
	{
		ActiveRemoteControlSessionListItemsRemoved(null, activeSessions.GetItemsByKey(key));
	}
}
