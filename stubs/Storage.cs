// Stand-in for Microsoft.Xna.Framework.Storage, the Xbox 360's storage devices (hard disk, memory
// unit), which the desktop host does not have. The one device is a real folder on this machine:
// StorageDevice under the user's local data folder ($XDG_DATA_HOME on Linux, which a test may
// point elsewhere), a container a folder inside it. TitleLocation is the program's own folder,
// where its data files ship. Only a test's own call disconnects the device.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        bool isConnected = true;

        public bool IsConnected
        {
            get { return isConnected; }
        }

        /// <summary>
        /// A test's own call pulls the device out (false) or puts it back (true).
        /// </summary>
        public void SetConnectedForTest(bool connected)
        {
            isConnected = connected;
        }

        /// <summary>
        /// Creates the container's folder if needed. Throws while the device is disconnected.
        /// </summary>
        public StorageContainer OpenContainer(string titleName)
        {
            if (!isConnected)
            {
                throw new InvalidOperationException("The storage device is not connected.");
            }
            string path = System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
                "StorageDevice", titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }

    public class StorageContainer : IDisposable
    {
        readonly string path;

        internal StorageContainer(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// The program's own folder.
        /// </summary>
        public static string TitleLocation
        {
            get { return AppContext.BaseDirectory; }
        }

        public string Path
        {
            get { return path; }
        }

        public void Dispose()
        {
        }
    }
}
