/*
 * Runs a Gateway inside the test process, served by an HttpListener on a free loopback port. Its
 * data lives in a new temporary folder holding one mailbox created for Number and Pin. Tests add
 * messages with AddMessage, read the mailbox through Box, and use PrepareDevice to point the
 * device's state.txt at this listener. Dispose closes the listener, which ends the Serve loop,
 * then deletes the data folder.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ClientApps.Tests.Support;
using VoiceMailGateway;

namespace ClientApps.Tests.VVM
{
    /// <summary>
    /// The voicemail gateway stand-in served in this process on a free localhost port, its data in
    /// a fresh temporary folder holding one mailbox (Number, Pin), and the test device pointed at
    /// it as that mailbox owner's phone.
    /// </summary>
    public sealed class GatewayHost : IDisposable
    {
        /// <summary>
        /// PrepareDevice writes this as the owner's phone number, tying the device to the mailbox
        /// created with it and Pin.
        /// </summary>
        public const string Number = "5550100100";
        public const string Pin = "1234";
        public readonly Gateway Gateway = new Gateway();
        /// <summary>
        /// Picked once when the host is built, and used for both the provisioning URL and the
        /// listener prefix, which must agree.
        /// </summary>
        public readonly int Port = FreePort();
        private readonly HttpListener listener = new HttpListener();

        public GatewayHost()
        {
            // The "N" format gives 32 hex digits without hyphens, so each host gets a folder of
            // its own.
            Gateway.DataFolder = Path.Combine(Path.GetTempPath(), "vvm-gateway-" + Guid.NewGuid().ToString("N"));
            Gateway.ProvisioningUrl = "http://localhost:" + Port + "/vvmapp/provisioning.aspx";
            Mailbox.Create(Gateway.DataFolder, Number, Pin, 40);
            listener.Prefixes.Add("http://localhost:" + Port + "/");
            listener.Start();
            // A background thread does not keep the test process alive after the tests finish.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public Mailbox Box
        {
            // Opens the mailbox anew on each read, so callers always see the files as they are
            // now.
            get { return Mailbox.Open(Gateway.DataFolder, Number); }
        }

        public void AddMessage(int seconds, string caller)
        {
            Gateway.Deliver(Box, Wav.Silence(seconds), caller, false, false);
        }

        /// <summary>
        /// Empties the device folder and writes the owner's state.txt with the endpoint switch.
        /// </summary>
        public void PrepareDevice(int port = 0)
        {
            Device.Reset();
            // A port of 0 points the endpoint at this host. Any other port, as a test may pass,
            // points the device at a different endpoint.
            File.WriteAllText(Path.Combine(Device.Dir, "state.txt"), "OwnerName=Test Owner\nOwnerPhoneNumber=" + Number +
                "\nOwnerNotes=endpoint=http://localhost:" + (port == 0 ? Port : port) + "/vvmapp/vvm.aspx\n");
        }

        public static int FreePort()
        {
            // Binding to port 0 lets the system choose a free loopback port. Stopping the probe
            // releases it for the HttpListener, or leaves a port with nothing listening.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // GetContext throws once Dispose has closed the listener; returning then ends
                    // the thread.
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Gateway.Handle(context);
                }
                catch (Exception)
                {
                    // A request whose handling throws is aborted, and the loop goes on serving the
                    // next one.
                    context.Response.Abort();
                }
            }
        }

        public void Dispose()
        {
            // The listener is closed first, so Serve stops taking requests before the folder is
            // removed.
            listener.Close();
            Directory.Delete(Gateway.DataFolder, true);
        }
    }
}
