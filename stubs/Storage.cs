// Stand-in for Microsoft.Xna.Framework.Storage and the Guide's storage-device selector, which
// MonoGame does not have. The one storage device is this machine's disk: a container is a folder
// under the user's local application data folder. The selector completes a moment after it is
// asked, as the Xbox's does once a player has chosen a device.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        // Raised when a device is plugged in or pulled out; this machine's disk never is.
        public static event EventHandler<EventArgs> DeviceChanged { add { } remove { } }

        public bool IsConnected
        {
            get { return true; }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        // Files in a folder on disk are written as their streams close: nothing is held back to commit.
        public void Dispose()
        {
        }
    }
}

namespace Microsoft.Xna.Framework.GamerServices
{
    using Microsoft.Xna.Framework.Storage;

    public static partial class Guide
    {
        // The Guide's own screens never show here.
        public static bool IsVisible
        {
            get { return false; }
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            var selection = new TaskCompletionSource<StorageDevice>(state);
            Task.Delay(100).ContinueWith(_ =>
            {
                selection.SetResult(new StorageDevice());
                if (callback != null)
                    callback(selection.Task);
            });
            return selection.Task;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }
    }
}
