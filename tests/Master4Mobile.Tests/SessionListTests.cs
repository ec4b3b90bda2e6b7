using System.Threading;
using Proxy.Mono.IOS.Master;
using Xunit;

namespace Master4Mobile.Tests
{
	public class SessionListTests
	{
		static RemoteControlSessionInfo Host(string Name) =>
			new RemoteControlSessionInfo("tcp", "127.0.0.1", 5500, RemoteControlSessionInfo.ItemTypeEnum.Host, Name, "user", "secret", Name, null);

		[Fact]
		public void RecentSessionsAreNewestFirstAndTrimmedToTheMaximum()
		{
			// Holds at most two sessions.
			var list = new RemoteControlSessionList(null, 2);
			var a = Host("a");
			var b = Host("b");
			var c = Host("c");
			foreach (var session in new[] { a, b, c })
			{
				list.AddExisting(session);
				// Spaces the adds apart so their order does not rest on equal times.
				Thread.Sleep(5);
			}

			// c is newest and a, the oldest, has been trimmed away.
			Assert.Equal(new[] { c.SessionKey, b.SessionKey }, list.Keys);
			Assert.Null(list[a.SessionKey]);
		}

		[Fact]
		public void AnEditedSessionIsFoundUnderItsNewKey()
		{
			var list = new RemoteControlSessionList(null, 5);
			var session = Host("a");
			list.AddExisting(session);
			var oldKey = session.SessionKey;

			// Changing the port changes the key, and the list must follow it.
			session.SetConnectionParameters("tcp", "127.0.0.1", 5600, RemoteControlSessionInfo.ItemTypeEnum.Host, "a", "user", "secret", "a", null);

			Assert.Same(session, list[session.SessionKey]);
			Assert.Null(list[oldKey]);
		}
	}
}
