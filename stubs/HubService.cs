// Stand-in for the maker's hub service library (no registry serves it): task states and
// the arguments of a task's status event.
using System;
using Sage.Constants;

namespace Sage.Constants
{
    public enum HubTaskState
    {
        WaitingExecution,
        Running,
        Complete
    }
}

namespace Sage.HubService
{
    public class TaskStatusEventArgs : EventArgs
    {
        public TaskStatusEventArgs(string taskId, HubTaskState state)
        {
            TaskId = taskId;
            State = state;
        }

        public string TaskId { get; private set; }

        public HubTaskState State { get; private set; }
    }
}
