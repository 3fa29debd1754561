// Stand-in for the maker's hub control library (no registry serves it): the base class
// through which the management console shows, invokes and follows a task.
using System;
using Sage.Constants;
using Sage.HubService;

namespace Sage.Windows.Forms.Controls.HubControl
{
    /// <summary>What the console tells a task about itself.</summary>
    public class TaskProperties
    {
        public string TaskId { get; set; }
    }

    /// <summary>Base class of the console's tasks.</summary>
    public abstract class TasksBase
    {
        public TaskProperties TaskProperties { get; set; }

        /// <summary>The task's state as the console saved it.</summary>
        public HubTaskState InitialState { get; set; }

        /// <summary>Raised when the task's status changes.</summary>
        public event EventHandler<TaskStatusEventArgs> UpdateTasksStatus;

        /// <summary>Asked by the console whether to show the task.</summary>
        public bool DisplayTask
        {
            get { return DetermineTaskDisplay(); }
        }

        /// <summary>Called by the console when the user invokes the task.</summary>
        public bool InvokeTask()
        {
            return OnInvokeTask();
        }

        protected abstract bool DetermineTaskDisplay();

        protected abstract bool OnInvokeTask();

        protected void FireUpdateTasksStatus(object sender, TaskStatusEventArgs e)
        {
            EventHandler<TaskStatusEventArgs> handler = UpdateTasksStatus;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
