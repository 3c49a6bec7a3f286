/*
 * Runs the service end of a named pipe. One listening thread accepts clients, and each accepted
 * client gets its own reader thread that raises MessageReceived. The clients list doubles as the
 * lock for the list, the waiting stream and Running. The static framing helpers are shared with
 * PipeClient, so both ends use the same length-prefixed format.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;

namespace MXreport.Scheduler
{
    /// <summary>
    /// Named-pipe server of the scheduler service: any number of clients at once. Byte-mode pipe
    /// (Mono has no message mode), so each message travels as a 4-byte length and its UTF-8 text.
    /// </summary>
    public class PipeServer
    {
        /// <summary>One connected client.</summary>
        public class Client
        {
            internal readonly PipeStream Stream;
            internal Client(PipeStream stream) { Stream = stream; }
        }

        public delegate void MessageReceivedHandler(Client client, string message);
        /// <summary>
        /// Raised on each client's own reader thread, so handlers for different clients can run at
        /// the same time.
        /// </summary>
        public event MessageReceivedHandler MessageReceived;

        readonly List<Client> clients = new List<Client>();
        /// <summary>
        /// The server instance now blocked in WaitForConnection. Stop disposes it to wake the
        /// listener.
        /// </summary>
        NamedPipeServerStream waiting;

        public PipeServer(string pipeName)
        {
            PipeName = pipeName;
        }

        public string PipeName { get; private set; }
        public bool Running { get; private set; }

        public void Start()
        {
            Running = true;
            new Thread(Listen) { IsBackground = true, Name = "PipeServer" }.Start();
        }

        public void Stop()
        {
            lock (clients)
            {
                Running = false;
                // Disposing the stream that waits for a connection ends the listening thread.
                waiting?.Dispose();
                foreach (Client c in clients)
                    c.Stream.Dispose();
                clients.Clear();
            }
        }

        /// <summary>Sends to all clients.</summary>
        public void SendMessage(string message)
        {
            SendMessage(message, null);
        }

        /// <summary>Sends to the given client, or to all when client is null.</summary>
        public void SendMessage(string message, Client client)
        {
            // The list is copied under the lock and written to outside it, so a slow client does
            // not hold up Listen or Drop.
            List<Client> targets;
            lock (clients)
                targets = client != null ? new List<Client> { client } : new List<Client>(clients);
            foreach (Client c in targets)
            {
                try
                {
                    WriteMessage(c.Stream, message);
                }
                catch (Exception)
                {
                    // A client can be dropped both here and by its reader thread. The second
                    // Remove finds nothing, and disposing a stream twice is harmless.
                    Drop(c);
                }
            }
        }

        void Listen()
        {
            while (true)
            {
                NamedPipeServerStream stream;
                lock (clients)
                {
                    // Checking Running and setting waiting under Stop's lock means that either
                    // Stop disposes this stream, or Listen returns before creating one.
                    if (!Running)
                        return;
                    // A fresh instance on each pass lets further clients connect while earlier
                    // ones stay connected.
                    stream = waiting = new NamedPipeServerStream(LocalName(PipeName), PipeDirection.InOut,
                        NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte);
                }
                try
                {
                    stream.WaitForConnection();
                }
                catch (Exception)
                {
                    stream.Dispose();
                    // A failed or disposed wait loops back to the Running check, which ends the
                    // thread after Stop.
                    continue;
                }
                var client = new Client(stream);
                lock (clients)
                    clients.Add(client);
                new Thread(() => Read(client)) { IsBackground = true, Name = "PipeServer.Client" }.Start();
            }
        }

        void Read(Client client)
        {
            string message;
            while ((message = ReadMessage(client.Stream)) != null)
                MessageReceived?.Invoke(client, message);
            Drop(client);
        }

        void Drop(Client client)
        {
            lock (clients)
                clients.Remove(client);
            client.Stream.Dispose();
        }

        /// <summary>The pipe name without the Windows "\\.\pipe\" prefix, as the pipe classes want it.</summary>
        internal static string LocalName(string pipeName)
        {
            // For example, "\\.\pipe\Sched" gives "Sched". A name with no backslash is returned
            // whole, since LastIndexOf gives -1 and -1 + 1 is 0.
            return pipeName.Substring(pipeName.LastIndexOf('\\') + 1);
        }

        internal static void WriteMessage(Stream stream, string message)
        {
            byte[] text = Encoding.UTF8.GetBytes(message);
            // Sending "hi" builds six bytes: the length 2 as a four-byte int in the machine's byte
            // order, then 0x68 0x69. Building one array allows a single Write.
            byte[] frame = new byte[4 + text.Length];
            BitConverter.GetBytes(text.Length).CopyTo(frame, 0);
            text.CopyTo(frame, 4);
            // The lock stops frames from different threads on the same stream from interleaving.
            lock (stream)
            {
                stream.Write(frame, 0, frame.Length);
                stream.Flush();
            }
        }

        /// <summary>Reads one whole message; null when the other end has gone.</summary>
        internal static string ReadMessage(Stream stream)
        {
            try
            {
                byte[] length = ReadExactly(stream, 4);
                // A zero length gives an empty message. A negative length makes the buffer
                // allocation throw, which ends in null below.
                byte[] text = length == null ? null : ReadExactly(stream, BitConverter.ToInt32(length, 0));
                return text == null ? null : Encoding.UTF8.GetString(text);
            }
            catch (Exception)
            {
                return null;
            }
        }

        static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            // Read may return fewer bytes than asked, so this loops. A return of 0 means the other
            // end closed, and a partial message is then given up as null.
            for (int read = 0, n; read < count; read += n)
                if ((n = stream.Read(buffer, read, count - read)) == 0)
                    return null;
            return buffer;
        }
    }
}
