using System;
using System.IO.Pipes;
using System.Threading;

namespace MXreport.Scheduler
{
    /// <summary>
    /// Named-pipe client of the scheduler service; messages are framed as in PipeServer.
    /// MessageReceived is raised on a reader thread, once per whole message.
    /// </summary>
    public class PipeClient
    {
        public delegate void MessageReceivedHandler(string message);
        public event MessageReceivedHandler MessageReceived;

        readonly string pipeName;
        NamedPipeClientStream stream;

        public PipeClient(string pipeName)
        {
            this.pipeName = pipeName;
        }

        /// <summary>False until Connect succeeds and again once the service has gone.</summary>
        public bool Connected { get; private set; }

        /// <summary>Tries briefly to reach the server; never throws (the caller retries later).</summary>
        public void Connect()
        {
            if (Connected)
                return;
            var s = new NamedPipeClientStream(".", PipeServer.LocalName(pipeName), PipeDirection.InOut);
            try
            {
                s.Connect(500);
            }
            catch (Exception)
            {
                s.Dispose();
                return;
            }
            stream = s;
            Connected = true;
            new Thread(() => Read(s)) { IsBackground = true, Name = "PipeClient" }.Start();
        }

        public void SendMessage(string message)
        {
            try
            {
                PipeServer.WriteMessage(stream, message);
            }
            catch (Exception)
            {
                Stop();
            }
        }

        public void Stop()
        {
            Connected = false;
            stream?.Dispose();
        }

        void Read(NamedPipeClientStream s)
        {
            string message;
            while ((message = PipeServer.ReadMessage(s)) != null)
                MessageReceived?.Invoke(message);
            if (s == stream)
                Connected = false;
        }
    }
}
