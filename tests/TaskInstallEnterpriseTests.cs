/*
 * Tests of TaskInstallEnterprise. xUnit builds a fresh instance for each test, so the constructor
 * sets up a fresh temporary shared folder, enterprise mode, captured standard error and a state
 * recorder, and Dispose undoes them. The Invoke helper stands in for the console. It closes any
 * message box the task shows and records it, so asserts can check the exit result, the status
 * sequence, the log and the boxes together.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Sage.Configuration.Sql;
using Sage.Constants;
using Sage.Windows.Forms.Controls.HubControl;
using Xunit;

namespace Sage.STO.DataMgmtConfigurationHubTasks.Tests
{
    public class TaskInstallEnterpriseTests : IDisposable
    {
        /// <summary>
        /// A random subfolder under the temp path keeps one test's installer script from being seen
        /// by another.
        /// </summary>
        private readonly string _shared = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// Saved here so Dispose can restore it after the constructor redirects standard error into
        /// _log.
        /// </summary>
        private readonly TextWriter _stderr = Console.Error;
        private readonly StringWriter _log = new StringWriter();
        private readonly List<HubTaskState> _states = new List<HubTaskState>();
        private readonly List<string> _boxes = new List<string>();
        private readonly TaskInstallEnterprise _task = new TaskInstallEnterprise();

        public TaskInstallEnterpriseTests()
        {
            Directory.CreateDirectory(_shared);
            Environment.SetEnvironmentVariable("TSPATH_SHARED", _shared);
            EnterpriseInstallationInfo.IsEnterpriseInstallationMode = true;
            // The EventLogger stub writes to Console.Error, so log entries land in _log as "type,
            // tab, source, tab, message".
            Console.SetError(_log);
            _task.TaskProperties = new TaskProperties { TaskId = "InstallEnterprise" };
            _task.UpdateTasksStatus += (sender, e) => _states.Add(e.State);
        }

        public void Dispose()
        {
            Console.SetError(_stderr);
            Directory.Delete(_shared, true);
        }

        private void WriteInstaller(int exitCode)
        {
            string path = Path.Combine(_shared, Constants.DBInstallerExe);
            // A shell script named like the installer, exiting with the given code. WaitForExit
            // ensures chmod has made it executable before the task starts it, so this helper runs
            // only where sh and chmod exist.
            File.WriteAllText(path, "#!/bin/sh\nexit " + exitCode + "\n");
            Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
        }

        // Invokes the task as the console does, closing each message box it shows and
        // recording it as "caption: text" (Mono's box keeps its text in msgbox_text).
        private bool Invoke()
        {
            // A Windows Forms timer ticks on the message loop that a modal message box runs. It
            // can therefore close the box while InvokeTask is still blocked waiting on it.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form box in Application.OpenForms)
                    {
                        FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        _boxes.Add(box.Text + ": " + text.GetValue(box));
                        box.Close();
                        // Only one box is closed per tick. Any later box is caught by the next
                        // tick.
                        break;
                    }
                };
                timer.Start();
                return _task.InvokeTask();
            }
        }

        [Fact]
        public void ShownOnlyInEnterpriseModeWhileNotComplete()
        {
            Assert.True(_task.DisplayTask);
            EnterpriseInstallationInfo.IsEnterpriseInstallationMode = false;
            Assert.False(_task.DisplayTask);
            EnterpriseInstallationInfo.IsEnterpriseInstallationMode = true;
            _task.InitialState = HubTaskState.Complete;
            Assert.False(_task.DisplayTask);
        }

        [Fact]
        public void InstallerExitingZeroCompletesAndHidesTheTask()
        {
            WriteInstaller(0);
            Assert.True(Invoke());
            // With exit code 0, the status event fires Running and then Complete.
            Assert.Equal("Running Complete", string.Join(" ", _states));
            Assert.Contains(string.Format(Constants.ErrorCodeReturned, 0, Constants.InstallEnterpriseCommandLine), _log.ToString());
            Assert.False(_task.DisplayTask);

            // Once the task is Complete, a second invoke returns false and fires no status, so the
            // count stays 2.
            Assert.False(Invoke());
            Assert.Equal(2, _states.Count);
        }

        [Fact]
        public void InstallerExitingNonZeroLeavesTheTaskWaiting()
        {
            WriteInstaller(3);
            Assert.False(Invoke());
            Assert.Equal("Running WaitingExecution", string.Join(" ", _states));
            Assert.True(_task.DisplayTask);
        }

        [Fact]
        public void MissingInstallerIsReported()
        {
            // No installer is written here, so the task finds the file missing.
            Assert.False(Invoke());
            string path = Path.Combine(_shared, Constants.DBInstallerExe);
            Assert.Equal(new[] { Constants.Configuration + ": " + string.Format(Constants.CantLocateDBInstaller, path) }, _boxes);
            Assert.Contains("FailureAudit\tSage.STO.DataMgmtConfigurationHubTasks\t" + Constants.CantFindDBInstaller, _log.ToString());
            Assert.Equal("Running WaitingExecution", string.Join(" ", _states));
        }

        [Fact]
        public void FailingPathLookupIsReported()
        {
            Environment.SetEnvironmentVariable("TSPATH_SHARED", null);
            Assert.False(Invoke());
            // Formatting with an empty string yields only the text before the exception message.
            // The rest of the box text depends on the thrown message.
            Assert.StartsWith("Execute Task: " + string.Format(Constants.FailedToExecuteTask, string.Empty), Assert.Single(_boxes));
            Assert.Equal("Running WaitingExecution", string.Join(" ", _states));
        }

        [Fact]
        public void OnlyPaintMessagesPassTheFilter()
        {
            Message paint = Message.Create(IntPtr.Zero, 0x000F, IntPtr.Zero, IntPtr.Zero);
            Message click = Message.Create(IntPtr.Zero, 0x0201, IntPtr.Zero, IntPtr.Zero);
            // Under the IMessageFilter contract, false lets the paint message through and true
            // swallows the click.
            Assert.False(_task.PreFilterMessage(ref paint));
            Assert.True(_task.PreFilterMessage(ref click));
        }
    }
}
