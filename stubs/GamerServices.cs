// Stand-in for Microsoft.Xna.Framework.GamerServices, the Xbox 360's sign-in, billing and system
// UI (the Guide), which the desktop host does not have. No sign-in service: no gamer is ever
// signed in and the sign-in events are never raised. No billing: the game stays in trial mode
// (unpaid) unless a test's own call sets it otherwise, and the marketplace sells nothing. The
// Guide's keyboard and message box complete at once, as if the player accepted them.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum GamerPresenceMode
    {
        AtMenu,
        CustomizingPlayer,
        ExplorationMode,
        WatchingCredits,
    }

    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning,
        Alert,
    }

    public class GamerServicesNotAvailableException : Exception
    {
    }

    public class GuideAlreadyVisibleException : Exception
    {
    }

    public class SignedInEventArgs : EventArgs
    {
    }

    public class SignedOutEventArgs : EventArgs
    {
    }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
        public int PresenceValue { get; set; }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
    }

    public class Gamer
    {
        public string Gamertag { get; internal set; }
    }

    public class SignedInGamer : Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        /// <summary>
        /// Always empty: there is no sign-in service here.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }

        // No gamer ever signs in or out, so these events are never raised.
        public static event EventHandler<SignedInEventArgs> SignedIn { add { } remove { } }
        public static event EventHandler<SignedOutEventArgs> SignedOut { add { } remove { } }

        public PlayerIndex PlayerIndex { get; internal set; }
        public GamerPresence Presence { get; internal set; }
        public GamerPrivileges Privileges { get; internal set; }
    }

    public class SignedInGamerCollection
    {
        readonly List<SignedInGamer> gamers = new List<SignedInGamer>();

        public int Count
        {
            get { return gamers.Count; }
        }

        public SignedInGamer this[int index]
        {
            get { return gamers[index]; }
        }
    }

    /// <summary>
    /// Registered by the game in its constructor. On the console it ran the gamer services; here
    /// it attaches the game pad stand-in once the window exists.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            Microsoft.Xna.Framework.Input.VirtualGamePad.AttachIfNoPad();
            base.Initialize();
        }
    }

    /// <summary>
    /// The result of a Guide call that has already completed.
    /// </summary>
    class GuideResult : IAsyncResult
    {
        public object AsyncState { get; set; }
        public object Value { get; set; }

        public WaitHandle AsyncWaitHandle
        {
            get { return new ManualResetEvent(true); }
        }

        public bool CompletedSynchronously
        {
            get { return true; }
        }

        public bool IsCompleted
        {
            get { return true; }
        }
    }

    public static class Guide
    {
        static bool isTrialMode = true;
        static readonly Queue<string> keyboardReplies = new Queue<string>();
        static readonly Storage.StorageDevice storageDevice = new Storage.StorageDevice();

        /// <summary>
        /// True: the game is not bought. Only a test's own call to SetTrialModeForTest changes it.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return isTrialMode; }
        }

        public static void SetTrialModeForTest(bool trialMode)
        {
            isTrialMode = trialMode;
        }

        /// <summary>
        /// The Guide completes every call at once, so it is never on screen.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// The marketplace sells nothing here: the call returns and the game stays in trial mode.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// No message service here: nothing is sent.
        /// </summary>
        public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients)
        {
        }

        /// <summary>
        /// A test's own call queues the text the next keyboard returns, as if the player typed it.
        /// </summary>
        public static void QueueKeyboardInputForTest(string text)
        {
            lock (keyboardReplies)
            {
                keyboardReplies.Enqueue(text);
            }
        }

        /// <summary>
        /// Completes at once and calls back with the default text as if the player accepted it,
        /// unless a test queued a reply.
        /// </summary>
        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description,
            string defaultText, AsyncCallback callback, object state)
        {
            GuideResult result = new GuideResult();
            result.AsyncState = state;
            lock (keyboardReplies)
            {
                result.Value = keyboardReplies.Count > 0 ? keyboardReplies.Dequeue() : defaultText;
            }
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return (string)((GuideResult)result).Value;
        }

        /// <summary>
        /// Completes at once with the first button, as if the player pressed it.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            GuideResult result = new GuideResult();
            result.AsyncState = state;
            result.Value = 0;
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)((GuideResult)result).Value;
        }

        /// <summary>
        /// The device selector hands over this machine's one storage device while it is connected;
        /// with the device disconnected there is nothing to select, as if the player cancelled.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            GuideResult result = new GuideResult();
            result.AsyncState = state;
            result.Value = storageDevice.IsConnected ? storageDevice : null;
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        public static Storage.StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (Storage.StorageDevice)((GuideResult)result).Value;
        }
    }
}
