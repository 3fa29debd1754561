namespace Sage.STO.DataMgmtConfigurationHubTasks
{
    /// <summary>
    /// Strings used by the hub tasks.
    /// </summary>
    public static class Constants
    {
        /// <summary>Arguments the enterprise database installer is started with.</summary>
        public const string InstallEnterpriseCommandLine = "/InstallEnterprise";

        /// <summary>File name of the enterprise database installer in the shared folder.</summary>
        public const string DBInstallerExe = "DBInstaller.exe";

        /// <summary>Logged when the installer exits: {0} the exit code, {1} the arguments.</summary>
        public const string ErrorCodeReturned = "The database installer returned exit code {0} (arguments: {1}).";

        /// <summary>Shown when the installer is missing: {0} the path looked for.</summary>
        public const string CantLocateDBInstaller = "Cannot locate the database installer at {0}.";

        /// <summary>Caption of the message box shown when the installer is missing.</summary>
        public const string Configuration = "Configuration";

        /// <summary>Logged when the installer is missing.</summary>
        public const string CantFindDBInstaller = "Cannot find the database installer.";

        /// <summary>Shown when the task fails: {0} the exception's message.</summary>
        public const string FailedToExecuteTask = "Failed to execute the task: {0}";
    }
}
