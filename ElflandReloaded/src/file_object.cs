/*
 * Opens one file at a time for binary reading or writing. get_file_name routes names with
 * save-type extensions to a container on the current storage device and all others to the title's
 * install folder. init_read or init_write then opens a BinaryReader or BinaryWriter, move seeks
 * forward, and close closes the stream and disposes the container. The container stays open
 * between a successful init and close, so each such init needs a close. Failures return false and,
 * except in get_file_name, record a message in Global.error.
 */
using System;
using System.IO;
using Math;
using Microsoft.Xna.Framework.Storage;

namespace ElflandReloaded
{
    public class file_object
    {
        public file_object()
        {
        }

        private string file_name;
        private bool write_mode;

        public bool get_file_name(string name)
        {
            // Backslashes become the platform separator, so on a system that uses '/', the name
            // DATA\GAME.SAV turns into DATA/GAME.SAV.
            name = name.Replace('\\', Path.DirectorySeparatorChar);
            // these currently write to storage:
            // TMP, SAV, CFG, NOR, EAS, VER, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9
            if (name.EndsWith(".TMP") || name.EndsWith(".SAV") || name.EndsWith(".CFG")
                || name.EndsWith(".NOR") || name.EndsWith(".EAS") || name.EndsWith(".VER")
                || name.EndsWith(".0") || name.EndsWith(".1") || name.EndsWith(".2")
                || name.EndsWith(".3") || name.EndsWith(".4") || name.EndsWith(".5")
                || name.EndsWith(".6") || name.EndsWith(".7") || name.EndsWith(".8")
                || name.EndsWith(".9"))
            {
                // The extension test is case-sensitive, so a name ending in ".sav" goes to the
                // title folder instead.
                storageFile = true;
                Xna.Storage storage = ElflandReloaded.Instance.Storage;
                // A missing or disconnected device fails without touching Global.error.
                if (storage.Device == null || !storage.Device.IsConnected)
                {
                    // no storage (disconnected).
                    return false;
                }
                try
                {
                    // The opened container is kept in the field; exists, init_delete and close
                    // dispose of it, and a failed open in init_read or init_write disposes of it
                    // at once.
                    container = storage.Device.OpenContainer(Global.AppName);
                }
                catch
                {
                    return false;
                }
                file_name = Path.Combine(container.Path, name);
            }
            else
            {
                storageFile = false;
                file_name = Path.Combine(StorageContainer.TitleLocation, name);
            }
            return true;
        }

        public bool exists(string name)
        {
            bool result = true;

            if (!get_file_name(name))
            {
                return false;
            }

            try
            {
                result = File.Exists(file_name);
            }
            catch
            {
                Global.error.init("Error: Cannot determine the existence of " + file_name);
                result = false;
            }

            // exists holds nothing open, so the container is disposed straight away.
            if (storageFile)
            {
                container.Dispose();
            }

            return result;
        }

        public bool init_read(string name)
        {
            bool result = true;

            if (!get_file_name(name))
            {
                return false;
            }

            try
            {
                // On success the container stays open for close to dispose; only a failed open
                // disposes it here.
                reader = new BinaryReader(File.Open(file_name, FileMode.Open, FileAccess.Read));
            }
            catch
            {
                Global.error.init("Error: Unable to open " + file_name);
                if (storageFile)
                {
                    container.Dispose();
                }
                result = false;
            }

            write_mode = false;

            return result;
        }

        public bool init_write(string name)
        {
            bool result = true;

            if (!get_file_name(name))
            {
                return false;
            }

            try
            {
                // FileMode.Create makes a new file or truncates an existing one to zero length.
                writer = new BinaryWriter(File.Open(file_name, FileMode.Create, FileAccess.Write));
            }
            catch
            {
                Global.error.init("Error: Unable to open " + file_name);
                if (storageFile)
                {
                    container.Dispose();
                }
                result = false;
            }

            write_mode = true;

            return result;
        }

        public bool init_delete(string name)
        {
            bool result = true;

            if (!get_file_name(name))
            {
                return false;
            }

            try
            {
                File.Delete(file_name);
            }
            catch
            {
                Global.error.init("Error: Unable to delete " + file_name);
                result = false;
            }

            if (storageFile)
            {
                container.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Seeks no_bytes forward from the current position in whichever stream the last init
        /// opened, chosen by write_mode; being unsigned, no_bytes ranges from 0 to 65535 and can't
        /// move backward.
        /// </summary>
        public bool move(ushort no_bytes)
        {
            bool result = true;
            if (write_mode)
            {
                try
                {
                    writer.Seek(no_bytes, SeekOrigin.Current);
                }
                catch
                {
                    Global.error.init("Error: Unable to move " + file_name);
                    result = false;
                }
            }
            else
            {
                try
                {
                    reader.BaseStream.Seek(no_bytes, SeekOrigin.Current);
                }
                catch
                {
                    Global.error.init("Error: Unable to move " + file_name);
                    result = false;
                }
            }

            return result;
        }
        /// <summary>
        /// Closes the reader or writer picked by write_mode, then disposes the container for
        /// storage files; either failure records a message and makes the result false.
        /// </summary>
        public bool close()
        {
            bool result = true;

            if (write_mode)
            {
                try
                {
                    writer.Close();
                }
                catch
                {
                    Global.error.init("Error: Unable to close " + file_name);
                    result = false;
                }
            }
            else
            {
                try
                {
                    reader.Close();
                }
                catch
                {
                    Global.error.init("Error: Unable to close " + file_name);
                    result = false;
                }
            }
            if (storageFile)
            {
                try
                {
                    container.Dispose();
                }
                catch
                {
                    Global.error.init("Error: Unable to close " + file_name);
                    result = false;
                }
            }
            return result;
        }

        public BinaryWriter writer;
        public BinaryReader reader;
        /// <summary>
        /// Set by each get_file_name call; it tells exists, the init methods and close whether
        /// there is a container to dispose.
        /// </summary>
        private bool storageFile = false;
        private StorageContainer container;
    }
}
