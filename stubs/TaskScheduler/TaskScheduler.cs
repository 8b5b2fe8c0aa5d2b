// Stand-in for the Windows Task Scheduler (package TaskScheduler, Microsoft.Win32.TaskScheduler),
// whose TaskService throws NotSupportedException under Mono. Registered tasks are kept in the
// user's profile, one XML file per task: ~/.TaskScheduler/Tasks/<task name>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Win32.TaskScheduler
{
    public class TaskService : IDisposable
    {
        internal static string TasksPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".TaskScheduler", "Tasks"); }
        }

        public TaskFolder RootFolder { get; } = new TaskFolder();

        /// <summary>
        /// searchAllFolders is ignored here: the name is looked up only as a file directly under
        /// TasksPath. A missing task gives null, as in the library.
        /// </summary>
        public Task FindTask(string name, bool searchAllFolders)
        {
            string path = Path.Combine(TasksPath, name);
            return File.Exists(path) ? new Task(XDocument.Load(path)) : null;
        }

        public TaskDefinition NewTask()
        {
            return new TaskDefinition();
        }

        public void Dispose()
        {
        }
    }

    public class TaskFolder
    {
        public Task RegisterTaskDefinition(string path, TaskDefinition definition)
        {
            // Only the description, the battery setting, the triggers and the actions are written,
            // while the library registers the whole definition with Windows.
            XDocument xml = new XDocument(new XElement("Task",
                new XElement("RegistrationInfo", new XElement("Description", definition.RegistrationInfo.Description)),
                new XElement("Settings", new XElement("DisallowStartIfOnBatteries", definition.Settings.DisallowStartIfOnBatteries)),
                new XElement("Triggers", definition.Triggers.Select(t => t.ToXml())),
                new XElement("Actions", definition.Actions.Select(a => a.ToXml()))));
            Directory.CreateDirectory(TaskService.TasksPath);
            xml.Save(Path.Combine(TaskService.TasksPath, path));
            return new Task(xml);
        }

        public void DeleteTask(string name)
        {
            string path = Path.Combine(TaskService.TasksPath, name);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("The task does not exist.", name);
            }
            File.Delete(path);
        }
    }

    public class Task
    {
        private XDocument xml;

        internal Task(XDocument xml)
        {
            this.xml = xml;
        }

        // A registered task runs when it has a trigger to start it
        public bool IsActive
        {
            // True once the saved task has any trigger. The library also checks whether the task
            // and its triggers are enabled.
            get { return xml.Root.Element("Triggers").HasElements; }
        }
    }

    public class TaskDefinition
    {
        public RegistrationInfo RegistrationInfo { get; } = new RegistrationInfo();
        public TaskSettings Settings { get; } = new TaskSettings();
        public List<Trigger> Triggers { get; } = new List<Trigger>();
        public List<Action> Actions { get; } = new List<Action>();
    }

    public class RegistrationInfo
    {
        public string Description { get; set; }
    }

    public class TaskSettings
    {
        public bool DisallowStartIfOnBatteries { get; set; } = true;
    }

    public abstract class Trigger
    {
        internal abstract XElement ToXml();
    }

    public class LogonTrigger : Trigger
    {
        public string UserId { get; set; }

        internal override XElement ToXml()
        {
            return new XElement("LogonTrigger", new XElement("UserId", UserId));
        }
    }

    public abstract class Action
    {
        internal abstract XElement ToXml();
    }

    public class ExecAction : Action
    {
        private string path, arguments, workingDirectory;

        public ExecAction(string path, string arguments, string workingDirectory)
        {
            this.path = path;
            this.arguments = arguments;
            this.workingDirectory = workingDirectory;
        }

        internal override XElement ToXml()
        {
            return new XElement("Exec", new XElement("Command", path), new XElement("Arguments", arguments),
                new XElement("WorkingDirectory", workingDirectory));
        }
    }
}
