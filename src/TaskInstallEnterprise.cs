using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using Sage.HubService;
using Sage.Constants;
using Sage.Diagnostics;
using Sage.Configuration;
using Sage.Configuration.Sql;
using System.IO;

namespace Sage.STO.DataMgmtConfigurationHubTasks
{
    /// <summary>
    /// Executes the task to launch the STO Enterprise installation process.
    /// </summary>
    public class TaskInstallEnterprise : Sage.Windows.Forms.Controls.HubControl.TasksBase, IMessageFilter
    {
        #region Private Fields
        private string _saveFile = Path.Combine(Path.GetTempPath(), "__installhelper__" + ".InstallRoot" + ".__installhelper");

        private const uint WM_PAINT = 0x000F;
        #endregion
        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public TaskInstallEnterprise()
        {
        }
        #endregion
        #region Instance Fields
        /// <summary>
        /// Flag used to prevent message box from displaying again after we fail to invoke the task.
        /// </summary>
        protected bool _display = true;
        #endregion

        #region Protected Methods and Procedures
        /// <summary>
        /// Determines whether the task is visible in the 
        /// Management Console.  
        /// </summary>
        /// <returns>
        /// True if the task should be displayed, false otherwise.
        /// </returns>
        protected override bool DetermineTaskDisplay()
        {

            //check to see if enterprise install mode, if not hide
            if (EnterpriseInstallationInfo.IsEnterpriseInstallationMode == false)
            {
                return false;
            }

            if (_display)
            {
                // Once the task is hidden it stays hidden: a false value is never reset to true
                // here.
                _display = InitialState != HubTaskState.Complete;
            }

            return _display;
        }

        /// <summary>
        /// Run the Install Enterprise - InstallCaller which displays
        /// options to the user.
        /// </summary>
        /// <returns>A message string indicating status.</returns>
        protected override bool OnInvokeTask()
        {
            bool retv = false;
            try
            {
                if (!_display)
                {
                    return false;
                }

                FireUpdateTasksStatus(this, new TaskStatusEventArgs(TaskProperties.TaskId, HubTaskState.Running));

                ProcessStartInfo si;
                Process ep;
                try
                {
                    si = new ProcessStartInfo();
                    si.Arguments = Constants.InstallEnterpriseCommandLine;
                    // The runas verb needs UseShellExecute; before major version 6 the process is
                    // started without either setting.
                    if (System.Environment.OSVersion.Version.Major >= 6)
                    {
                        // Specifying 'runas' will cause UAC to prompt only on Windows 6.0 or later.
                        si.Verb = "runas";
                        si.UseShellExecute = true;
                    }
                    si.FileName = System.IO.Path.Combine(
                        Sage.Configuration.PathRegistrar.ResolveUrl("tspath://shared"),
                        Constants.DBInstallerExe);
                    // If the installer is missing, the user is told and the failure is logged, and
                    // retv stays false.
                    if (System.IO.File.Exists(si.FileName))
                    {
                        //changed to support winSrv2k12 UAC workAround process
                        ep = Process.Start(si);

                        // The wait runs on a separate thread so the UI thread can keep pumping
                        // paint messages instead of blocking.
                        ParameterizedThreadStart pts = new ParameterizedThreadStart(RunProcess);
                        Thread process = new Thread(pts);

                        process.Start(ep);

                        // While the filter is installed, every message except WM_PAINT is dropped,
                        // so the console repaints but ignores input until the installer exits.
                        Application.AddMessageFilter(this);
                        // Busy loop on the UI thread: DoEvents keeps painting alive while the
                        // worker thread blocks in WaitForExit; the loop ends only when that thread
                        // finishes.
                        while (process.IsAlive)
                        {
                            System.Windows.Forms.Application.DoEvents();
                        }
                        // Must run after the loop, or the console would keep swallowing all input
                        // after the task returns.
                        Application.RemoveMessageFilter(this);

                        // ExitCode is read only after the worker thread has seen the process exit,
                        // so it is available here. A logging failure is ignored so it cannot fail
                        // the task.
                        try { EventLogger.WriteMessage("Sage.STO.DataMgmtConfigurationHubTasks", string.Format(CultureInfo.CurrentCulture, Constants.ErrorCodeReturned, ep.ExitCode, si.Arguments), MessageType.Information); }
                        catch { }

                        // Support auto-refresh for Data Management when attempting to install 9.0SP3
                        if (ep.ExitCode == 0)
                        {
                            //signal task needing refresh.
                            FireUpdateTasksStatus(this, new TaskStatusEventArgs(TaskProperties.TaskId, HubTaskState.Complete));
                            // Hides the task and makes later invocations return false without
                            // launching the installer again.
                            _display = false;
                            retv = true;
                        }
                        ep.Dispose();
                    }
                    else
                    {
                        MessageBox.Show(
                            string.Format(CultureInfo.CurrentCulture, Constants.CantLocateDBInstaller, si.FileName),
                            Constants.Configuration,
                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        try { EventLogger.WriteMessage("Sage.STO.DataMgmtConfigurationHubTasks", string.Format(CultureInfo.CurrentCulture, Constants.CantFindDBInstaller), MessageType.FailureAudit); }
                        catch { }
                    }
                }
                finally
                {
                    // Any path that did not see exit code 0, including an exception or a missing
                    // installer, puts the task back to waiting execution.
                    if (!retv)
                    {
                        FireUpdateTasksStatus(this, new TaskStatusEventArgs(TaskProperties.TaskId, HubTaskState.WaitingExecution));
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the block above, such as a cancelled elevation prompt or a
                // failing path lookup, end up here after the finally block has reset the task
                // state.
                MessageBox.Show(string.Format(CultureInfo.CurrentCulture, Constants.FailedToExecuteTask, ex.Message),
                    "Execute Task",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            return retv;
        }//end func


        private void RunProcess(object o)
        {
            Process p = o as Process;
            p.WaitForExit();
        }//end proc

        /// <summary>
        /// Returning true removes the message; returning false lets it be dispatched.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {

            if ((uint)m.Msg == WM_PAINT)
            {
                //allow paint messages to continue on their way
                return false;
            }

            //swallow all other messages
            return true;
           

        }
        #endregion

    }//end class
}//end namespace
