/*
 * Command-line entry point that acts on a verb in the first of exactly two arguments (LOCK,
 * UNLOCK, DELETEUSER or DELETEVAULT, compared case-insensitively) and passes the second argument
 * on to the Vault calls. Vault methods and CreateUser report success by returning "ok::"; any
 * other string is written to the console as the message. With any other argument count, it only
 * tries to create the local account.
 */
using System;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;

using ShreeEwayBill;

namespace ShVaultApp
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length == 2)
            {

                // Each verb is tested with its own if, so an unmatched verb does nothing and
                // prints nothing.
                string Req = args[0];
                if (Req.ToUpper() == "LOCK")
                {
                    string result = Vault.LockVault("tst", args[1]);

                    if (result != "ok::")
                    {                       
                        Console.Write(result);
                    }
                }

                if (Req.ToUpper() == "UNLOCK")
                {
                    Vault vault = new Vault();
                    // UNLOCK copies only after CheckVault succeeds; on failure it returns before
                    // CopyVault is reached.
                    string result = vault.CheckVault("tst", args[1]);

                    if (result != "ok::")
                    {
                        Console.Write(result);
                        return;
                    }
                    // UNLOCK and DELETEVAULT make the same CopyVault call except for the last
                    // argument, 0 here and 2 for DELETEVAULT.
                    result = vault.CopyVault("test", args[1], "test", 0);
                    if (result != "ok::")
                    {
                        Console.Write(result);
                    }
                }

                if (Req.ToUpper() == "DELETEUSER")
                {

                    PrincipalContext context = new PrincipalContext(ContextType.Machine);
                    // An existing account is deleted first, so CreateUser adds it again with the
                    // fixed password and description.
                    UserPrincipal oUserPrincipal = UserPrincipal.FindByIdentity(context, "ShVaultUser");

                    if (oUserPrincipal != null)
                    {
                        oUserPrincipal.Delete();
                    }

                    string result = CreateUser();
                    if (result != "ok::")
                    {                        
                        Console.Write(result);
                    }

                }

                if (Req.ToUpper() == "DELETEVAULT")
                {                                       

                    Vault vault = new Vault();
                    string result = vault.CheckVault("tst", args[1]);

                    if (result != "ok::")
                    {

                        Console.Write(result);
                        return;
                    }
                    
                    result = vault.CopyVault("test", args[1], "test", 2);
                    if (result != "ok::")
                    {

                        Console.Write(result);
                        return;
                    }

                }
            }

            else
            {
                string result = CreateUser();
                if (result != "ok::") { 
                    
                    Console.Write(result);
                }
            }

        }

        public static string CreateUser() {

            try
            {
                string compPath = "WinNT://" + System.Environment.MachineName + ",computer";

                DirectoryEntry localDirectory = new DirectoryEntry(compPath);
                // The new "user" child is saved to the machine only when CommitChanges runs.
                DirectoryEntry newUser = localDirectory.Children.Add("ShVaultUser", "user");

                newUser.Invoke("SetPassword", new object[] { "<VAULT_USER_PASSWORD>" });
                newUser.Invoke("Put", new object[] { "Description", "Northwind Vault User" });                
                newUser.CommitChanges();

            }

            catch (Exception ex) {
                // Any failure from these ADSI calls is returned as its message in place of "ok::".
                return ex.Message;
            }
            return "ok::";
        }
    }
}
