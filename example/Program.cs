// Example that plays the management console's part: it creates the task, shows it as a
// button while the task says so, invokes it on a click and shows the task's latest status.
using System;
using System.Windows.Forms;
using Sage.Configuration.Sql;
using Sage.Constants;
using Sage.STO.DataMgmtConfigurationHubTasks;
using Sage.Windows.Forms.Controls.HubControl;

namespace HubExample
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            EnterpriseInstallationInfo.IsEnterpriseInstallationMode = Array.IndexOf(args, "/enterprise") >= 0;
            TaskInstallEnterprise task = new TaskInstallEnterprise();
            task.TaskProperties = new TaskProperties { TaskId = "InstallEnterprise" };
            task.InitialState = HubTaskState.WaitingExecution;

            Form form = new Form { Text = "Management Console" };
            Label status = new Label { Dock = DockStyle.Bottom, Text = "Status: " + task.InitialState };
            Button button = new Button { Text = "Install Enterprise", AutoSize = true, Visible = task.DisplayTask };
            task.UpdateTasksStatus += (sender, e) => status.Text = "Status: " + e.State;
            button.Click += (sender, e) =>
            {
                task.InvokeTask();
                button.Visible = task.DisplayTask;
            };
            form.Controls.Add(button);
            form.Controls.Add(status);
            Application.Run(form);
        }
    }
}
