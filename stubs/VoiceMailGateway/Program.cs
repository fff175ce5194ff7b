// Stand-in for the carrier's voicemail web service that 004_VVM talks to: a small mailbox server
// on localhost (HttpListener), with its mailboxes as plain files in a data folder.
//   VoiceMailGateway.exe --port N --data DIR [--inbox DIR [--phone MDN]] [--session-timeout SECONDS]
//                        [--version V] [--mandatory] [--upgrade-url URL]
//   VoiceMailGateway.exe add-mailbox DIR MDN PIN [CAPACITY]
//   VoiceMailGateway.exe add-message DIR MDN WAVFILE|SECONDS CALLER [urgent] [private] [--inbox DIR]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace VoiceMailGateway
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Gateway gateway = new Gateway();
            List<string> words = new List<string>();
            int port = 0;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[++i]); break;
                    case "--data": gateway.DataFolder = args[++i]; break;
                    case "--inbox": gateway.InboxFolder = args[++i]; break;
                    case "--phone": gateway.InboxMdn = args[++i]; break;
                    case "--session-timeout": gateway.SessionTimeout = TimeSpan.FromSeconds(int.Parse(args[++i])); break;
                    case "--version": gateway.Version = args[++i]; break;
                    case "--mandatory": gateway.Mandatory = true; break;
                    case "--upgrade-url": gateway.UpgradeUrl = args[++i]; break;
                    default: words.Add(args[i]); break;
                }
            }

            if (words.Count >= 4 && words[0] == "add-mailbox")
            {
                Mailbox.Create(words[1], words[2], words[3], words.Count > 4 ? int.Parse(words[4]) : 40);
                return 0;
            }
            if (words.Count >= 5 && words[0] == "add-message")
            {
                Mailbox box = Mailbox.Open(words[1], words[2]);
                if (box == null)
                {
                    Console.Error.WriteLine("no mailbox {0} in {1}", words[2], words[1]);
                    return 1;
                }
                byte[] audio = File.Exists(words[3]) ? File.ReadAllBytes(words[3]) : Wav.Silence(int.Parse(words[3]));
                gateway.DataFolder = words[1];
                gateway.Deliver(box, audio, words[4], words.Contains("urgent"), words.Contains("private"));
                return 0;
            }
            if (words.Count > 0 || port == 0 || gateway.DataFolder == null)
            {
                Console.Error.WriteLine("usage: VoiceMailGateway.exe --port N --data DIR [--inbox DIR [--phone MDN]] [--session-timeout SECONDS] [--version V] [--mandatory] [--upgrade-url URL]");
                Console.Error.WriteLine("       VoiceMailGateway.exe add-mailbox DIR MDN PIN [CAPACITY]");
                Console.Error.WriteLine("       VoiceMailGateway.exe add-message DIR MDN WAVFILE|SECONDS CALLER [urgent] [private] [--inbox DIR]");
                return 2;
            }

            gateway.ProvisioningUrl = string.Format("http://localhost:{0}/vvmapp/provisioning.aspx", port);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://localhost:{0}/", port));
            listener.Start();
            Console.WriteLine("VoiceMailGateway listening on http://localhost:{0}/vvmapp/vvm.aspx", port);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    gateway.Handle(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    context.Response.Abort();
                }
            }
        }
    }
}
