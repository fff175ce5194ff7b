using System;
using Mitevio.Mobile.MMS;

namespace MMSExample
{
    /// <summary>
    /// Attaches the file named on the command line to a new MMS and prints the composer's result
    /// (0 when the composer took it).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: MMSExample.exe FILE [SUBJECT] [BODY]");
                return 1;
            }
            int result = MMSUtil.Attach(args[0], args.Length > 1 ? args[1] : "", args.Length > 2 ? args[2] : "");
            Console.WriteLine("MMSUtil.Attach returned " + result);
            return result;
        }
    }
}
