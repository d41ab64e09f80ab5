/*
 * Installer custom actions for the scheduling GUI. Install rewrites the application's .config
 * file: it drops marked template blocks and fills in placeholders from installer parameters. It
 * then adds two CA certificate files from the application folder to the local machine's
 * third-party root store through X509CertificateHelperClass, logging each step to a file. After
 * install, OnAfterInstall grants BUILTIN\Users read access to the folder. On uninstall, the code
 * deletes that log and a shared data folder under %ALLUSERSPROFILE%.
 */
using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Security.Principal;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Configuration.Install;
using System.Reflection;
using System.ComponentModel;
using System.Collections;

namespace InstallerCustomActions
{
    /// <summary>
    /// RunInstaller(true) lets the install tooling find this Installer subclass and run its
    /// overrides as custom actions.
    /// </summary>
    [RunInstaller(true)]
    public class Actions : Installer
    {
        private const string ShortCutFile = @"\Vista Scheduling GUI.lnk";

        /// <summary>
        /// Runs after Install. It adds an Allow ReadAndExecute rule for the built-in Users group to
        /// the folder that holds this assembly, which the code treats as the application folder.
        /// </summary>
        protected override void OnAfterInstall(IDictionary savedState)
        {
            // Give Users read access to the apps Directory
            string sAppDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            SecurityIdentifier users = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
			// This constructor sets no inheritance flags, so the rule covers the directory object
			// itself and not the files beneath it.
			FileSystemAccessRule readrule = new FileSystemAccessRule(users, FileSystemRights.ReadAndExecute, AccessControlType.Allow);
			if ((!string.IsNullOrEmpty(sAppDirectory) && Directory.Exists(sAppDirectory)))
			{
				// The ACL is read, changed and written back as a whole. Existing rules are kept,
				// and the new rule is merged into them.
				DirectorySecurity ds = Directory.GetAccessControl(sAppDirectory);
				ds.AddAccessRule(readrule);
				Directory.SetAccessControl(sAppDirectory, ds);
			}
            base.OnAfterInstall(savedState);
        }

        /// <summary>
        /// Reports whether the directory's subdirectories can be listed. Any exception, such as a
        /// missing folder or denied access, gives false.
        /// </summary>
        private bool IsAccessible(string realPath)
        {
            var d = new DirectoryInfo(realPath);
            try
            {
                var dirs = d.GetDirectories();
                return true;
            } catch(Exception)
            {
                return false;
            }
        }

        public override void Commit(IDictionary savedState)
        {
            base.Commit(savedState);
        }

        /// <summary>
        /// The base Install runs first. Each parameter is then read from Context.Parameters with
        /// its spaces stripped, and a missing parameter becomes an empty string. For example, HOST
        /// "a b" becomes "ab", and an absent PORT makes "{PORT}" disappear from the config.
        /// </summary>
        public override void Install(IDictionary stateSaver) {
            base.Install(stateSaver);
            string sAppDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string sConnectionString = string.Empty;
            string host = null == Context.Parameters["HOST"] ? string.Empty : Context.Parameters["HOST"].ToString().Replace(" ", "");
            string vistaNamespace = null == Context.Parameters["NAMESPACE"] ? string.Empty : Context.Parameters["NAMESPACE"].ToString().Replace(" ", "");
            string port = null == Context.Parameters["PORT"] ? string.Empty : Context.Parameters["PORT"].ToString().Replace(" ", "");
            string vaosHost = null == Context.Parameters["VAOSHOST"] ? string.Empty : Context.Parameters["VAOSHOST"].ToString().Replace(" ", "");
            string vaosPath = null == Context.Parameters["VAOSPATH"] ? string.Empty : Context.Parameters["VAOSPATH"].ToString().Replace(" ", "");
            string vaosAuthPath = null == Context.Parameters["VAOSAUTHPATH"] ? string.Empty : Context.Parameters["VAOSAUTHPATH"].ToString().Replace(" ", "");
            string[] mailList = new string[3];


            // update config file
            try
            {
                // Fixed at false here, so every BEGIN_IDENTITY block is removed the same way as a
                // BEGIN_REMOVE block.
                bool isUpgrade = false;
                string[] config = File.ReadAllLines(sAppDirectory + @"\VistaSchedulingGUI.exe.config");
                List<string> keeplines = new List<string>();
                // When keep is true, the current line is inside a block being dropped; the name
                // does not mean the lines are kept. The begin and end marker lines themselves are
                // never written out.
                bool keep = false;
                bool keepIdentity = false;
                foreach (string line in config)
                {
                    if (keep)
                    {
                        if (line.Contains("<!-- END_REMOVE -->"))
                            keep = false;
                        // Either END_REMOVE or END_IDENTITY closes an identity block. If
                        // END_REMOVE closes it, keepIdentity stays true, but only a line inside a
                        // block ever reads it.
                        if (keepIdentity && line.Contains("<!-- END_IDENTITY -->"))
                        {
                            keep = false;
                            keepIdentity = false;
                        }
                        continue;
                    }
                    else {
                        if (line.Contains("<!-- BEGIN_REMOVE -->"))
                            keep = true;
                        else if (line.Contains("<!-- BEGIN_IDENTITY -->"))
                        {
                            keep = !isUpgrade;
                            keepIdentity = !isUpgrade;
                        }
                        else
                        { 
                           // Single-line markers containing "<!-- REMOVE" or "REMOVE -->" are
                           // dropped. So is a stray END_IDENTITY outside a block. All other lines
                           // are kept.
                           if ((line.Contains("<!-- REMOVE") || line.Contains("REMOVE -->")) || line.Contains("<!-- END_IDENTITY -->"))
                                continue;

                            // Placeholders are substituted only on kept lines. Text inside removed
                            // blocks is never substituted.
                            string newline = line.Replace("{NAMESPACE}", vistaNamespace)
                                        .Replace("{HOST}", host)
                                        .Replace("{PORT}", port)
                                        .Replace("{VAOSHOST}", vaosHost)
                                        .Replace("{VAOSPATH}", vaosPath)
                                        .Replace("{VAOSAUTHPATH}", vaosAuthPath);
                            keeplines.Add(newline);
                        }
                    }
                }
                // The whole file is replaced with the filtered lines. Any exception while reading
                // or writing only shows the warning below and lets the certificate step run.
                File.WriteAllLines(sAppDirectory + @"\VistaSchedulingGUI.exe.config", keeplines);
            }
            catch (Exception ex)
            {
                MessageBox.Show("There was a problem updating the VistaSchedulingGUI.exe.config file in the application folder:\n" +
                                ex.Message + "\nThe host, port, namespace and VAOS settings must be entered in that file by hand.",
                                "Configuration Update Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // install certificates
            List<string> logMessages = new List<string>();

            logMessages.Add("Adding \"VAInternalRootCA.cer\"");
            // Both certificates go to the local machine's AuthRoot store. Each call appends its
            // own messages to the shared list, and the empty entry between the calls separates
            // them in the log.
            bool isRootCAInstalled = X509CertificateHelperClass.AddCertificateToStore(StoreName.AuthRoot,
                StoreLocation.LocalMachine,
                sAppDirectory + @"\VAInternalRootCA.cer", logMessages);

            logMessages.Add("");
            logMessages.Add("Adding \"VAInternalSubordinateCA1.cer\"");
            bool isSubordinateCA = X509CertificateHelperClass.AddCertificateToStore(StoreName.AuthRoot,
                StoreLocation.LocalMachine,
                sAppDirectory + @"\VAInternalSubordinateCA1.cer", logMessages);

            // This overwrites any log from an earlier install, joining the entries with bare "\n"
            // line feeds.
            File.WriteAllText(sAppDirectory + @"\VAR Service Certificate Install.log", String.Join("\n", logMessages.ToArray()));

            if (!isRootCAInstalled || !isSubordinateCA)
                MessageBox.Show("There was a problem installing one or more of the VA Root Certificates for the VAR Mobile Web Service.\n" +
                                "Please see the VAR Service Certificate Install.log file in the application folder for details.\nAny issues must" +
                                " be resolved and the certificate files manually installed to the \n" +
                                "Certificates (Local Computer)\\Third-Party Root Certificate Authorities\\Certificates store\n" +
                                "before the VAR Mobile Web Service will be available on this computer.\n\n" +
                                "The VA Root certificate files can be found in the application folder and are called:\n" +
                                "    VAInternalRootCA.cer" + "\n" +
                                "    VAInternalSubordinateCA1.cer",
                                "VA Root Certificate installation Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Only runs if sAppDirectory is non-empty. A trailing '|' is trimmed and a directory
        /// separator is ensured before file names are combined onto the path.
        /// </summary>
        protected override void OnAfterUninstall(IDictionary savedState)
        {
            base.OnAfterUninstall(savedState);
            string sAppDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (!String.IsNullOrEmpty(sAppDirectory))
            {
                if (sAppDirectory.EndsWith("|")) sAppDirectory = sAppDirectory.Substring(0, sAppDirectory.Length - 1);
            }
            else
                return;
            if (!sAppDirectory.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                sAppDirectory += System.IO.Path.DirectorySeparatorChar;
            }

            // remove files
            string[] filesToDelete = new string[] { "VAR Service Certificate Install.log" };
            foreach (string strFile in filesToDelete)
            {
                string full_path = Path.Combine(sAppDirectory, strFile);
                if (File.Exists(full_path))
                    File.Delete(full_path);
            }
            // Removes the shared data folder under the all-users profile, including everything
            // inside it.
            RemoveFolder(Environment.ExpandEnvironmentVariables("%ALLUSERSPROFILE%" + System.IO.Path.DirectorySeparatorChar + "VA VistA Scheduler" + System.IO.Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// Depth-first delete. Files go first, then each subfolder recursively, then the folder
        /// itself, because Directory.Delete without the recursive flag requires an empty folder. A
        /// missing folder is skipped.
        /// </summary>
        void RemoveFolder(string folderName)
        {
            if (Directory.Exists(folderName))
            {
                DirectoryInfo folder = new DirectoryInfo(folderName);
                foreach (FileInfo file in folder.GetFiles()) file.Delete();
                foreach (DirectoryInfo subFolder in folder.GetDirectories()) RemoveFolder(subFolder.FullName);
                Directory.Delete(folderName);
            }
        }

        /// <summary>
        /// Disposes the designer container only when one was created.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code	
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion
    }


    /// <summary>
    /// Static certificate-store helpers. AddCertificateToStore is the entry point the installer
    /// calls; the other members open stores and look up certificates for it.
    /// </summary>
    public static class X509CertificateHelperClass
    {
        /// <summary>
        /// Searches a store opened read-only by subject name. The store is closed in finally even
        /// if Find throws. validOnly is false, so untrusted or expired certificates also count as
        /// present.
        /// </summary>
        private static bool ContainsCertificate(StoreName name, StoreLocation location, String subjectName)
        {
            var contains = false;
            var certificatesStore = OpenCertStore(name, location, OpenFlags.ReadOnly);
            try
            {
                var certificates = certificatesStore.Certificates.Find(X509FindType.FindBySubjectName, subjectName, false);
                contains = certificates.Count > 0;
            }
            finally
            {
                certificatesStore.Close();
            }
            return contains;
        }

        /// <summary>
        /// Same lookup as above, with the store chosen by location alone.
        /// </summary>
        private static bool ContainsCertificate(StoreLocation location, String subjectName)
        {
            var contains = false;
            var certificatesStore = OpenCertStore(location, OpenFlags.ReadOnly);
            try
            {
                var certificates = certificatesStore.Certificates.Find(X509FindType.FindBySubjectName, subjectName, false);
                contains = certificates.Count > 0;
            }
            finally
            {
                certificatesStore.Close();
            }
            return contains;
        }

        /// <summary>
        /// Same lookup as above, with the store chosen by name alone. X509Store(StoreName) opens
        /// the current user's store.
        /// </summary>
        private static bool ContainsCertificate(StoreName name, String subjectName)
        {
            var contains = false;
            var certificatesStore = OpenCertStore(name, OpenFlags.ReadOnly);
            try
            {
                var certificates = certificatesStore.Certificates.Find(X509FindType.FindBySubjectName, subjectName, false);
                contains = certificates.Count > 0;
            }
            finally
            {
                certificatesStore.Close();
            }
            return contains;
        }

        /// <summary>
        /// Returns an opened store that the caller must Close.
        /// </summary>
        private static X509Store OpenCertStore(StoreName name, StoreLocation location, OpenFlags openFlags = OpenFlags.ReadOnly)
        {
            var store = new X509Store(name, location);
            store.Open(openFlags);

            return store;
        }



        private static X509Store OpenCertStore(StoreLocation location, OpenFlags openFlags = OpenFlags.ReadOnly)
        {
            var store = new X509Store(location);
            store.Open(openFlags);

            return store;
        }

        private static X509Store OpenCertStore(StoreName name, OpenFlags openFlags = OpenFlags.ReadOnly)
        {
            var store = new X509Store(name);
            store.Open(openFlags);

            return store;
        }

        /// <summary>
        /// Returns true if the certificate was already present or was added. Any failure, including
        /// an unreadable file or an unparsable subject, is logged and gives false instead of
        /// throwing.
        /// </summary>
        public static bool AddCertificateToStore(StoreName name, StoreLocation location, string fileName , IList<string> logMessages)
        {
            bool iscertificateinstalled = false;
            try
            {
                logMessages.Add(string.Format("Loading the \"{0}\" certificate.", fileName));
                var cert = new X509Certificate2(fileName);
                // Takes the value of the first relative distinguished name as the subject name.
                // For example, "CN=Example CA, O=Org" splits at the comma to "CN=Example CA" and
                // then at '=' to "Example CA". A subject with no '=' in its first part makes
                // parts[1] throw, and the catch logs it.
                var subjectParts = cert.SubjectName.Name.Split(new char[] { ',' });
                var parts = subjectParts[0].Trim().Split(new char[] { '=' });
                var subjectName = parts[1].Trim();

                logMessages.Add(string.Format("Checking if the {0} certificate has already been installed.", subjectName));
                // The existence check uses the current user's Root store, not the name and
                // location passed in. A match there skips the add and still counts as installed.
                if (ContainsCertificate(StoreName.Root, subjectName))
                {
                    logMessages.Add(string.Format("  The {0} certificate has already been installed.", subjectName));
                    iscertificateinstalled = true;
                }
                else
                {
                    logMessages.Add(string.Format("Opening the {0}\\{1} certificate store for writting.", name.ToString(), location.ToString()));
                    // Opened read-write so that Add can change the store. The finally block closes
                    // it whether Add succeeds or throws.
                    var store = OpenCertStore(name, location, OpenFlags.ReadWrite);
                    try
                    {
                        logMessages.Add(string.Format("Adding the {0} certificate.", subjectName));
                        store.Add(cert);
                        logMessages.Add("  Added");
                        iscertificateinstalled = true;
                    }
                    finally
                    {
                        logMessages.Add("Closing the Certificate Store.");
                        store.Close();
                    }
                }
            }
            catch(Exception ex)
            {
                // The message names the file and target store, and the exception text follows as a
                // separate log entry.
                logMessages.Add(string.Format("There was a problem adding the \"{0}\" certificate to the {1}\\{2} certificate store.", fileName, name.ToString(), location.ToString()));
                logMessages.Add(ex.Message);
            }
            return iscertificateinstalled;
        }
    }
}
