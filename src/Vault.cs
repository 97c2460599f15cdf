using System;
using System.IO;

namespace ShreeEwayBill
{
    /// <summary>
    /// A locked vault is a folder whose entries are moved into a hidden store inside it. Each call
    /// returns "ok::" on success, otherwise the message of what stopped it; mode 2 deletes the vault.
    /// </summary>
    public class Vault
    {
        const string Store = ".vault";

        public static string LockVault(string key, string folder)
        {
            try
            {
                // Entries are listed before the store is made, so a new store is never moved into
                // itself; MoveAll also skips one left from an earlier lock.
                string[] entries = Directory.GetFileSystemEntries(folder);
                DirectoryInfo store = Directory.CreateDirectory(Path.Combine(folder, Store));
                store.Attributes |= FileAttributes.Hidden;
                MoveAll(entries, store.FullName);
            }
            catch (Exception ex)
            {
                // A failure partway leaves entries split between the folder and the store.
                return ex.Message;
            }
            return "ok::";
        }

        public string CheckVault(string key, string folder)
        {
            return Directory.Exists(Path.Combine(folder, Store)) ? "ok::" : folder + " is not a locked vault.";
        }

        public string CopyVault(string key, string folder, string target, int mode)
        {
            try
            {
                string store = Path.Combine(folder, Store);
                if (mode == 2)
                {
                    // Recursive, so the store and everything in it go with the folder.
                    Directory.Delete(folder, true);
                }
                else
                {
                    MoveAll(Directory.GetFileSystemEntries(store), folder);
                    // Not recursive: if anything is still in the store, this throws and its
                    // message is returned.
                    Directory.Delete(store);
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "ok::";
        }

        static void MoveAll(string[] entries, string to)
        {
            foreach (string entry in entries)
            {
                if (Path.GetFileName(entry) != Store)
                {
                    // Directory.Move moves files as well as folders, so one call covers both.
                    Directory.Move(entry, Path.Combine(to, Path.GetFileName(entry)));
                }
            }
        }
    }
}
