// Stand-in for Windows' local account store, which System.DirectoryServices and
// System.DirectoryServices.AccountManagement reach only on Windows. It keeps the accounts in
// the folder ShVaultAccounts under the system's temp folder, one file an account.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.DirectoryServices
{
    public class DirectoryEntry
    {
        internal static string AccountFile(string name) => Path.Combine(Path.GetTempPath(), "ShVaultAccounts", name);

        readonly string path;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public DirectoryEntry(string path)
        {
            this.path = path;
        }

        public DirectoryEntries Children => new DirectoryEntries();

        public void Invoke(string methodName, params object[] args)
        {
            values[methodName == "Put" ? (string)args[0] : methodName] = args[^1];
        }

        public void CommitChanges()
        {
            string file = AccountFile(path);
            if (File.Exists(file))
            {
                throw new InvalidOperationException("The account already exists.");
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, values.Select(value => value.Key + "=" + value.Value));
        }
    }

    public class DirectoryEntries
    {
        /// <summary>
        /// schemaClassName is ignored here, while the real Add creates an entry of that schema
        /// class.
        /// </summary>
        public DirectoryEntry Add(string name, string schemaClassName) => new DirectoryEntry(name);
    }
}

namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType { Machine }

    public class PrincipalContext
    {
        public PrincipalContext(ContextType contextType) { }
    }

    public class UserPrincipal
    {
        string file;

        public static UserPrincipal FindByIdentity(PrincipalContext context, string identityValue)
        {
            string file = DirectoryEntry.AccountFile(identityValue);
            return File.Exists(file) ? new UserPrincipal { file = file } : null;
        }

        public void Delete() => File.Delete(file);
    }
}
