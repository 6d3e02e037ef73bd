// Stand-in for System.Messaging's Message and BinaryMessageFormatter (see MessageQueue.cs).
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace System.Messaging
{
    /// <summary>
    /// A message: a body and the formatter that writes it
    /// </summary>
    public class Message
    {
        public BinaryMessageFormatter Formatter { get; set; } = new BinaryMessageFormatter();

        public object Body { get; set; }

        /// <summary>
        /// Set when the message is sent: {guid}\number, as MSMQ gives it (here the guid is always the empty one)
        /// </summary>
        public string Id { get; internal set; }

        /// <summary>
        /// The Id of the message with the given number (its file name)
        /// </summary>
        internal static string IdOf(string number)
        {
            return Guid.Empty.ToString("B") + "\\" + number;
        }

        internal void Write(string file)
        {
            using (FileStream stream = File.Create(file))
            {
                Formatter.Write(stream, Body);
            }
        }

        internal static Message Read(string file)
        {
            Message message = new Message();
            using (FileStream stream = File.OpenRead(file))
            {
                message.Body = message.Formatter.Read(stream);
            }
            message.Id = IdOf(Path.GetFileNameWithoutExtension(file));
            return message;
        }
    }

    /// <summary>
    /// Writes a message body with the binary serializer
    /// </summary>
    public class BinaryMessageFormatter
    {
        internal void Write(Stream stream, object body)
        {
            new BinaryFormatter().Serialize(stream, body);
        }

        internal object Read(Stream stream)
        {
            return new BinaryFormatter().Deserialize(stream);
        }
    }
}
