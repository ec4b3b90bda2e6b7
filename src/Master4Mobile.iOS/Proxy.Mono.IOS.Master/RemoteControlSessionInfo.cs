/*
 * Holds one remote-control connection target, a gateway plus an optional host or recording key,
 * and tracks whether a session to it is running. Its identity is the session key built from
 * protocol, gateway address, port, item type and item key. SetConnectionParameters raises
 * PropertyChange with the old key whenever that key changes, so a list that stores sessions by key
 * can move the entry. Restart builds a RemoteControlScreen from the Main storyboard and listens to
 * its ConnectionBegin and ConnectionDone events. Those events flip the running flag, add the
 * session to or remove it from RemoteControlSessionList.RunningSessions, and raise StatusChange.
 */
#nullable enable

using System;
using Proxy.Mono.IOS.CommonControls;
using Tizen = Proxy.Mono.LogServices.Tizen;

namespace Proxy.Mono.IOS.Master
{
    public class RemoteControlSessionInfo
    {
        public delegate void RemoteControlSessionStatusChangeHandler(RemoteControlSessionInfo sender, RemoteControlSessionStatus status);
        public delegate void RemoteControlSessionPropertyChangeHandler(RemoteControlSessionInfo sender, string OldSessionKey);

        public enum RemoteControlSessionStatus
        {
            Idle,
            Active
        }

        /// <summary>
        /// Flag values are distinct powers of two, so several capabilities combine with bitwise OR;
        /// for example ScreenCapture | InputControl is 4 + 8 = 12.
        /// </summary>
        [Flags]
        public enum HostCapsEnum
        {
            ScreenCapture = 4,
            InputControl = 8,
            GatewayEnabled = 16,
            P2PEnabled = 32,
            FileTransfer = 64,
            RemotePrinting = 128,
            ClipboardTransfer = 256,
            Recording = 512,
            FIPSmode = 1024,
            Chat = 2048,
            Inventory = 4096
        }

        public enum ItemTypeEnum
        {
            Host,
            Recording
        }

        /// <summary>
        /// Raised after the running flag changes when a connection begins or ends; the status
        /// passed is derived from IsRunning at that moment.
        /// </summary>
        public event RemoteControlSessionStatusChangeHandler StatusChange;
        /// <summary>
        /// Raised only when SetConnectionParameters changes the session key; the handler receives
        /// the key the session had before the change.
        /// </summary>
        public event RemoteControlSessionPropertyChangeHandler PropertyChange;

        private HostCapsEnum hostCaps;

        private String gatewayProtocol;
        private String gatewayAddress;
        private int gatewayPort;
        private String itemKey;
        private ItemTypeEnum itemType;
        private String username;
        private String password;
        private String token;
        private String hostName;
        private Boolean running;
        private Boolean viewOnly;
        private DateTime lastConnectTime;

        /// <summary>
        /// No handler can be attached yet, so the key comparison in SetConnectionParameters raises
        /// nothing here.
        /// </summary>
        public RemoteControlSessionInfo(String Protocol, String GatewayAddress, int Port, ItemTypeEnum ItemType, String ItemKey, String Username, String Password, String Hostname, String Token)
        {
            SetConnectionParameters( Protocol, GatewayAddress, Port, ItemType, ItemKey, Username, Password, Hostname, Token);
        }
        public String SessionKey
        {
            get { return getSessionKey(gatewayProtocol, gatewayAddress, gatewayPort, itemType, itemKey); }
        }

        /// <summary>
        /// Builds the key that RemoteControlSessionList stores sessions under. For example,
        /// protocol "https", address "gw", port 443, type Host and item key "abc" give
        /// "https:/gw:443/Host/abc"; with a null item key the type is left out and the result is
        /// "https:/gw:443".
        /// </summary>
        private static String getSessionKey(String Protocol, String GatewayAddress, int Port, ItemTypeEnum ItemType, String ItemKey)
        {
            if (ItemKey == null)
                return (Protocol + ":/" + GatewayAddress + ":" + Port);
            return (Protocol + ":/" + GatewayAddress + ":" + Port + "/" + ItemType.ToString() + "/" + ItemKey);
        }

        public String Username
        {
            get { return (username); }
            set
            {
                username = value;
            }
        }

        public String Password
        {
            get { return (password); }
            set
            {
                password = value;
            }
        }
        public String Token
        {
            set
            {
                token = value;
            }
        }

        public String GatewayAddress
        {
            get
            {
                if (gatewayAddress == null)
                    return (null);
                return (gatewayAddress);
            }
        }
        public String GatewayProtocol
        {
            get
            {
                if (gatewayProtocol == null)
                    return (null);
                return (gatewayProtocol);
            }
        }
        public String ItemKey
        {
            get
            {
                if (itemKey == null)
                    return (null);
                return (itemKey);
            }
        }
        public String Hostname
        {
            get
            {
                if (hostName == null)
                    return (null);
                return (hostName);
            }
        }

        public int GatewayPort
        {
            get { return (gatewayPort); }
        }

        public ItemTypeEnum ItemType
        {
            get { return (itemType); }
        }

        public Boolean IsRunning
        {
            get { return (running); }
        }

        /// <summary>
        /// Same text as the session key of a session whose ItemKey is null: protocol, ":/",
        /// address, ":" and port.
        /// </summary>
        public String GatewayDisplayString
        {
            get
            {
                return gatewayProtocol + ":/" + gatewayAddress + ":" + gatewayPort;
            }
        }

        public DateTime LastConnectTime
        {
            get { return (lastConnectTime); }
            set
            {
                lastConnectTime = value;
            }
        }

        // The length of a recording, in seconds, as its playback tells it.
        public Double RecordingLength { get; set; }

        public Boolean ViewOnly
        {
            set 
            {
                viewOnly = value;
            }
        }

        public HostCapsEnum HostCaps
        {
            set
            {
                hostCaps = value;
            }
        }

        public void SetConnectionParameters(String Protocol, String GatewayAddress, int Port, ItemTypeEnum ItemType, String ItemKey, String Username, String Password, String Hostname, String Token)
        {
            String oldSessionKey;

            // The old key must be taken before any field is overwritten, because the key is
            // computed from those fields.
            oldSessionKey = getSessionKey(gatewayProtocol, gatewayAddress, gatewayPort, itemType, itemKey);
            this.gatewayProtocol = Protocol;
            this.gatewayAddress = GatewayAddress;
            this.gatewayPort = Port;
            this.itemType = ItemType;
            this.itemKey = ItemKey;
            this.username = Username;
            this.password = Password;
            this.token = Token;
            this.hostName = Hostname;
            // Only the five key fields count here; changing just the username, password, token or
            // host name keeps the key and raises no event.
            if (!oldSessionKey.Equals(getSessionKey(gatewayProtocol, gatewayAddress, gatewayPort, itemType, itemKey)))
                NotifyPropertyChange(oldSessionKey);
        }

        public void Restart()
        {
            StartSession();
        }

        /// <summary>
        /// Each call creates a new screen, subscribes this session to its connection events, hands
        /// it the session and replaces Screen with it.
        /// </summary>
        private void StartSession()
        {
            var screen = (RemoteControlScreen)UIKit.UIStoryboard.FromName("Main", null).InstantiateViewController("RemoteControlScreen");
            screen.ConnectionBegin += RemoteControlScreenConnectionBegin;
            screen.ConnectionDone += RemoteControlScreenConnectionDone;
            screen.Session = this;
            Screen = screen;
        }

        // The remote-control screen of the session's last start.
        public RemoteControlScreen Screen { get; private set; }

        /// <summary>
        /// Marks the session running and registers it in the shared running list before notifying,
        /// so StatusChange handlers see Active and can already find it there; AddExisting ignores a
        /// key it already holds.
        /// </summary>
        private void RemoteControlScreenConnectionBegin(object sender, RemoteControlSessionInfo e)
        {
            running = true;
            RemoteControlSessionList.RunningSessions.AddExisting(this);
            NotifyStatusChange();
        }

        /// <summary>
        /// Mirrors the begin handler: the session is dropped from the running list under its
        /// current SessionKey, then handlers see Idle.
        /// </summary>
        private void RemoteControlScreenConnectionDone(object sender, RemoteControlSessionInfo e)
        {
            running = false;
            RemoteControlSessionList.RunningSessions.Remove(SessionKey);
            NotifyStatusChange();
        }

        private void NotifyStatusChange()
        {
            // Copying the event to a local keeps the null check and the call on the same delegate
            // even if a handler unsubscribes in between.
            RemoteControlSessionStatusChangeHandler h = StatusChange;

            if (h != null)
            {
                if (IsRunning)
                    h(this, RemoteControlSessionStatus.Active);
                else
                    h(this, RemoteControlSessionStatus.Idle);
            }
        }

        private void NotifyPropertyChange(String OldSessionKey)
        {
            RemoteControlSessionPropertyChangeHandler h = PropertyChange;
            if (h != null)
                h(this, OldSessionKey);
        }
    }

}
