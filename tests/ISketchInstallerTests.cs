/*
 * Tests ISketchInstaller against a fresh temporary folder, with a small zip in it holding a
 * jre/bin/javaw.exe entry, running Install then Commit as setup would and checking the files and
 * registry values left behind. The static constructor points MONO_REGISTRY_PATH at a temporary
 * path for registry storage under Mono.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.IO.Compression;
using Ias.ISketchInstallerHelper;
using Microsoft.Win32;
using Xunit;

public class ISketchInstallerTests
{
    const string ZipName = "OpenJDK17U-jre_x86-32_windows_hotspot_17.0.6_10.zip";
    /// <summary>
    /// xUnit builds a new instance per test, so each test gets its own folder; the trailing slash
    /// lets paths be joined by plain concatenation.
    /// </summary>
    readonly string target = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName + "/";

    static ISketchInstallerTests()
    {
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
    }

    public ISketchInstallerTests()
    {
        using (var zip = ZipFile.Open(target + ZipName, ZipArchiveMode.Create))
        {
            zip.CreateEntry("jre/");
            // The entry's text, "zipped", tells an extracted file apart from one already present.
            using (var writer = new StreamWriter(zip.CreateEntry("jre/bin/javaw.exe").Open())) writer.Write("zipped");
        }
    }

    void Install()
    {
        var installer = new ISketchInstaller { Context = new InstallContext() };
        installer.Context.Parameters["targetdir"] = target;
        var savedState = new Hashtable();
        installer.Install(savedState);
        installer.Commit(savedState);
    }

    [Fact]
    public void InstallUnpacksTheJreDeletesTheZipAndRegistersTheProtocol()
    {
        Install();
        Assert.Equal("zipped", File.ReadAllText(target + "jre/bin/javaw.exe"));
        Assert.False(File.Exists(target + ZipName));
        Assert.Equal(0, Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Microsoft\Internet Explorer\ProtocolExecute\ixrolia-sketch", "WarnOnOpen", null));
        Assert.Equal($"\"{target}jre/bin\\javaw.exe\" -jar \"{target}iSketch.jar\" \"%1\"", Registry.GetValue(@"HKEY_CLASSES_ROOT\ixrolia-sketch\shell\open\command", "", null));
    }

    [Fact]
    public void InstallDoesNotUnpackAnAlreadyUnpackedJre()
    {
        Directory.CreateDirectory(target + "jre/bin");
        // If the zip were extracted, this text would become "zipped"; the zip must still be
        // deleted.
        File.WriteAllText(target + "jre/bin/javaw.exe", "unpacked");
        Install();
        Assert.Equal("unpacked", File.ReadAllText(target + "jre/bin/javaw.exe"));
        Assert.False(File.Exists(target + ZipName));
    }
}
