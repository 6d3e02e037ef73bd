// Stand-in for System.Messaging's Message and BinaryMessageFormatter (see MessageQueue.cs).
using System;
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
        /// Set when the message is sent: {guid}\number
        /// </summary>
        public string Id { get; internal set; }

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
            message.Id = Path.GetFileNameWithoutExtension(file);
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
