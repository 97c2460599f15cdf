using System;
using System.DirectoryServices.AccountManagement;
using System.IO;
using ShreeEwayBill;
using Xunit;

public class ProgramTests
{
    static string Run(params string[] args)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        // Runs the program's entry point in-process, so its output lands in the writer set above.
        typeof(Vault).Assembly.EntryPoint.Invoke(null, new object[] { args });
        return output.ToString();
    }

    static string FolderOfTwoFiles()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(folder, "a.txt"), "first");
        Directory.CreateDirectory(Path.Combine(folder, "sub"));
        File.WriteAllText(Path.Combine(folder, "sub", "b.txt"), "second");
        return folder;
    }

    static UserPrincipal FindUser() => UserPrincipal.FindByIdentity(new PrincipalContext(ContextType.Machine), "ShVaultUser");

    [Fact]
    public void LockHidesTheFilesAndUnlockBringsThemBack()
    {
        string folder = FolderOfTwoFiles();
        // A successful command prints nothing. Only a failure message is printed.
        Assert.Equal("", Run("lock", folder));
        // After locking, only the hidden store is left at the top level.
        Assert.StartsWith(".", Path.GetFileName(Assert.Single(Directory.GetFileSystemEntries(folder))));

        // Commands match regardless of case: "lock" and "UNLOCK" both work.
        Assert.Equal("", Run("UNLOCK", folder));
        Assert.Equal("first", File.ReadAllText(Path.Combine(folder, "a.txt")));
        Assert.Equal("second", File.ReadAllText(Path.Combine(folder, "sub", "b.txt")));
    }

    [Fact]
    public void DeleteVaultRemovesALockedFolder()
    {
        string folder = FolderOfTwoFiles();
        Run("LOCK", folder);
        Assert.Equal("", Run("DELETEVAULT", folder));
        Assert.False(Directory.Exists(folder));
    }

    [Fact]
    public void UnlockOfAFolderNotLockedPrintsTheCheckAndLeavesTheFiles()
    {
        string folder = FolderOfTwoFiles();
        Assert.Equal(new Vault().CheckVault("tst", folder), Run("UNLOCK", folder));
        // The count of 3 is a.txt, sub and sub/b.txt, all still in place.
        Assert.Equal(3, Directory.GetFileSystemEntries(folder, "*", SearchOption.AllDirectories).Length);
    }

    [Fact]
    public void LockOfAMissingFolderPrintsAMessage()
    {
        Assert.NotEqual("", Run("LOCK", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())));
    }

    [Fact]
    public void NoArgumentsCreatesTheAccountOnce()
    {
        // Accounts outlive a run, so any one left by earlier tests is removed first.
        FindUser()?.Delete();
        Assert.Equal("", Run());
        Assert.NotNull(FindUser());
        // A second run fails because the account already exists.
        Assert.NotEqual("", Run());
    }

    [Fact]
    public void DeleteUserCreatesTheAccountAgain()
    {
        // The result is ignored. This only makes sure the account exists before DELETEUSER.
        Run();
        Assert.Equal("", Run("DELETEUSER", "x"));
        Assert.NotNull(FindUser());
    }
}
