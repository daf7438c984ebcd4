/*
 * Unpacks a bundled Java runtime archive into the install directory and registers an
 * "ixrolia-sketch" URL protocol whose open command runs iSketch.jar with that runtime. Install
 * does all the work; the other overrides only pass through to the base class.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Linq;

namespace Ias.ISketchInstallerHelper
{
    /// <summary>
    /// The attribute lets installer tooling find and run this class.
    /// </summary>
    [RunInstaller(true)]
    public class ISketchInstaller : Installer
    {
        private IContainer components;

        public ISketchInstaller()
        {
            InitializeComponent();
        }
        public override void Install(IDictionary savedState)
        {
            // Doubled backslashes in the target directory parameter are collapsed to single ones.
            String path = Context.Parameters["targetdir"].Replace(@"\\", @"\");
            String jreZipPath = System.IO.Path.Combine(path, @"OpenJDK17U-jre_x86-32_windows_hotspot_17.0.6_10.zip");
            String extractedFolderPath = ""; 
            using (var zipToOpen = new System.IO.FileStream(jreZipPath, System.IO.FileMode.Open))
            {
                using (var archive = new System.IO.Compression.ZipArchive(zipToOpen))
                {
                    // The runtime folder name comes from the first archive entry's directory. If
                    // that entry sits at the archive root, this is empty, the folder becomes the
                    // install directory itself, and extraction below is skipped.
                    var entryPath = System.IO.Path.GetDirectoryName(archive.Entries.First().FullName);
                    extractedFolderPath = System.IO.Path.Combine(path, entryPath);
                }
            }
            string binPath = System.IO.Path.Combine(extractedFolderPath, "bin");
            // Extraction runs only when that folder is absent, so existing files are never
            // overwritten.
            if (!System.IO.Directory.Exists(extractedFolderPath)) {
                System.IO.Compression.ZipFile.ExtractToDirectory(jreZipPath, path);
            }
            // The archive is removed afterwards, so a second Install run fails when it tries to
            // open it.
            System.IO.File.Delete(jreZipPath);
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64))
            {
                using (Microsoft.Win32.RegistryKey subKey = key.CreateSubKey(@"Software\Microsoft\Internet Explorer\ProtocolExecute", true))
                {
                    using (Microsoft.Win32.RegistryKey sketchkey = subKey.CreateSubKey("ixrolia-sketch"))
                    {
                        // A value of 0 turns off the prompt shown before the protocol opens.
                        sketchkey.SetValue("WarnOnOpen", 0, Microsoft.Win32.RegistryValueKind.DWord);
                    }
                }
            }
            // The jar path is built by plain concatenation, so it lands inside the install
            // directory only if that path ends with a backslash.
            Microsoft.Win32.Registry.SetValue(@"HKEY_CLASSES_ROOT\ixrolia-sketch\shell\open\command", "", "\""+binPath+ @"\javaw.exe"" -jar """ + path + @"iSketch.jar"" ""%1""");
            base.Install(savedState);
        }
        public override void Commit(IDictionary savedState)
        {
            base.Commit(savedState);
        }
        public override void Rollback(IDictionary savedState)
        {
            base.Rollback(savedState);
        }
        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
