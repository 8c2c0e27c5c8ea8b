// Stands in for XNA's Microsoft.Xna.Framework.GamerServices.Guide (the Xbox Guide and marketplace,
// a billing and sign-in service MonoGame does not have). The game is unpaid: it stays in trial mode.
using System;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool IsTrialMode { get; internal set; } = true;

        public static bool IsVisible { get { return false; } }

        // No marketplace here: nothing is bought, trial mode stays on.
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        // Completes at once with the one storage device of this machine, calling the callback as XNA does.
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            IAsyncResult result = new DeviceSelected(state);
            if (callback != null)
                callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return StorageDevice.machine;
        }

        class DeviceSelected : IAsyncResult
        {
            readonly object state;
            public DeviceSelected(object state) { this.state = state; }
            public object AsyncState { get { return state; } }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}
