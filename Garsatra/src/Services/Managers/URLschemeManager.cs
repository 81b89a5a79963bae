using System;
using Microsoft.Win32;
using Garsatra.Services.Managers.Logger;

namespace Garsatra.Services.Managers
{
    /// <summary>
    /// Base for registering a per-user link protocol under HKCU\Software\Classes\{Scheme}.
    /// Subclasses supply the scheme, description, open command and icon line. Writing under HKCU
    /// needs no elevation.
    /// </summary>
    public abstract class URLschemeManager
    {
        public const string ProcessArgument = "process";
        protected string PathToExe;

        // URL schemes should consist of only letters and numbers and be all lowercase.
        protected abstract string Scheme { get; }
        protected abstract string ProtocolDescription { get; }

        // Argument string should contain %1, which represents the full URI.
        protected abstract string CreateShellOpenLine();
        protected abstract string CreateIconLine();

        protected string Software = "Software";
        protected string SoftwareClasses = "Classes";
        protected string URLprotocolName = "URL Protocol";
        protected string DefaultIcon = "DefaultIcon";
        protected string ShellSubKey = "shell";
        protected string ShellOpen = "open";
        protected string ShellOpenCommand = "command";
        protected int ProgramIconNumber = 32512;

        /// <summary>
        /// A new instance of the URLprotocol class.  PathToExe should specify which application to
        /// run with which argument when the scheme is encountered.
        /// </summary>
        protected URLschemeManager(string thePathToExe)
        {
            PathToExe = thePathToExe;
        }

        /// <summary>
        /// This reads "HKCU\Software\Classes\{Scheme}\shell\open\command\" and returns true if the value is
        /// what we would expect it to be, specifically the result of CreateShellOpenLine.
        /// </summary>
        protected bool CheckLocalRegistryHandler()
        {
            try
            {
                using (var currentUser = Registry.CurrentUser)
                {
                    using (var software = currentUser.OpenSubKey(Software))
                    {
                        using (var classes = software?.OpenSubKey(SoftwareClasses))
                        {
                            using (var websnap = classes?.OpenSubKey(Scheme))
                            {
                                using (var shell = websnap?.OpenSubKey(ShellSubKey))
                                {
                                    using (var open = shell?.OpenSubKey(ShellOpen))
                                    {
                                        using (var command = open?.OpenSubKey(ShellOpenCommand))
                                        {
                                            // This is an exact string match against
                                            // CreateShellOpenLine. If the exe path or the argument
                                            // format changes, the check fails and CheckAndCorrect
                                            // rewrites the key. The empty value name is the key's
                                            // default value.
                                            if (command != null && (string)command.GetValue("") == CreateShellOpenLine())
                                            {
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any registry read error counts as "not registered", which makes CheckAndCorrect
                // attempt a write.
                return false;
            }
            return false;
        }

        /// <summary>
        ///  This tries to make "HKCU\Software\Classes\{Scheme}\shell\open\command\" have the correct string value,
        ///  which is the result of CreateShellOpenLine.
        /// </summary>
        private bool WriteLocalRegistryHandler()
        {
            bool isSucceed = false;

            try
            {
                using (var currentUser = Registry.CurrentUser)
                {
                    using (var software = currentUser.CreateSubKey(Software))
                    {
                        using (var classes = software?.CreateSubKey(SoftwareClasses))
                        {
                            using (var websnap = classes?.CreateSubKey(Scheme))
                            {
                                // The default value holds the display description. The presence of
                                // the empty "URL Protocol" value is what makes the shell treat
                                // this key as a URL scheme.
                                websnap?.SetValue("", ProtocolDescription);
                                websnap?.SetValue(URLprotocolName, "");

                                using (var defaultIcon = websnap?.CreateSubKey(DefaultIcon))
                                {
                                    defaultIcon?.SetValue("", CreateIconLine());
                                }

                                using (var shell = websnap?.CreateSubKey(ShellSubKey))
                                {
                                    using (var open = shell?.CreateSubKey(ShellOpen))
                                    {
                                        using (var command = open?.CreateSubKey(ShellOpenCommand))
                                        {
                                            command?.SetValue("", CreateShellOpenLine());
                                            isSucceed = true;
                                        }                                        
                                    }                                    
                                }                                
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(nameof(WriteLocalRegistryHandler), ex);
            }
            return isSucceed;
        }

        /// <summary>
        /// Calls to check if our local registry needs correcting and it does,
        /// makes the correction and then calls CheckLocalRegistryHandler once more to see if it was successful.  
        /// </summary>
        /// <returns>True if the correction was successful, false if not</returns>
        public bool CheckAndCorrect()
        {
            try
            {
                return TryCheckAndCorrect();
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(nameof(CheckAndCorrect), ex);
                return false;
            }
        }

        private bool TryCheckAndCorrect()
        {
            if (CheckLocalRegistryHandler())
            {
                return true;
            }
            // The write result is ignored on purpose. The second check re-reads the registry, so
            // the return value reflects what is actually stored.
            WriteLocalRegistryHandler();
            return CheckLocalRegistryHandler();
        }
    }
}
