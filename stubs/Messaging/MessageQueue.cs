// Stand-in for System.Messaging (MSMQ private queues), which Mono does not implement and this machine does not have.
// A private queue is a folder under the folder that appSettings "PrivateQueuesFolder" names (missing or empty: the
// folder PrivateQueues in the temp folder); a message is a file in it holding the body serialized by the message's
// formatter. Only the members the Import page calls. The service that works the queues off is not part of this project.
using System.Configuration;
using System.IO;
using System.Linq;

namespace System.Messaging
{
    /// <summary>
    /// A private queue on this machine, kept as a folder
    /// </summary>
    public class MessageQueue : IDisposable
    {
        /// <summary>
        /// The folder that holds one folder per private queue
        /// </summary>
        private static string Root
        {
            get
            {
                string folder = ConfigurationManager.AppSettings["PrivateQueuesFolder"];
                return string.IsNullOrEmpty(folder) ? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "PrivateQueues") : folder;
            }
        }

        private readonly string name;

        /// <summary>
        /// Opens the queue of a path such as .\private$\name
        /// </summary>
        public MessageQueue(string path)
        {
            name = path.Substring(path.LastIndexOf('\\') + 1);
        }

        /// <summary>
        /// The queue's path as MSMQ gives it: FormatName:DIRECT=OS:machine\private$\name
        /// </summary>
        public string Path
        {
            get { return "FormatName:DIRECT=OS:" + Environment.MachineName.ToLower() + "\\private$\\" + name; }
        }

        private string Folder
        {
            get { return System.IO.Path.Combine(Root, name); }
        }

        /// <summary>
        /// The private queues of the machine, one for each folder under the root
        /// </summary>
        public static MessageQueue[] GetPrivateQueuesByMachine(string machineName)
        {
            if (!Directory.Exists(Root))
            {
                return new MessageQueue[0];
            }
            return Directory.GetDirectories(Root).OrderBy(d => d).Select(d => new MessageQueue(".\\private$\\" + System.IO.Path.GetFileName(d))).ToArray();
        }

        /// <summary>
        /// The messages waiting in the queue, oldest first
        /// </summary>
        public Message[] GetAllMessages()
        {
            if (!Directory.Exists(Folder))
            {
                return new Message[0];
            }
            return Directory.GetFiles(Folder, "*.msg").OrderBy(f => f).Select(f => Message.Read(f)).ToArray();
        }

        /// <summary>
        /// Puts a message (or any object, as the body of a new message) at the end of the queue, in the file
        /// number.msg; the number (the time it is sent, in ticks) ends the message's Id
        /// </summary>
        public void Send(object obj)
        {
            Message message = obj as Message ?? new Message { Body = obj };
            Directory.CreateDirectory(Folder);
            string number = DateTime.UtcNow.Ticks.ToString();
            message.Write(System.IO.Path.Combine(Folder, number + ".msg"));
            message.Id = Message.IdOf(number);
        }

        /// <summary>
        /// Frees the queue's handles; a folder holds none
        /// </summary>
        public void Dispose()
        {
        }
    }
}
