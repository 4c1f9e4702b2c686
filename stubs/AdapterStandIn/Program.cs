// Stand-in for the wireless-HD adapter: serves its port and the simulator's debug port until
// Enter is pressed, or until it is killed when it has no input.
// mono AdapterStandIn.exe PORT [DEBUGPORT] [Setting=value ...]
using System;
using System.Collections.Specialized;

namespace AdapterStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            NameValueCollection settings = new NameValueCollection();
            string debugPort = null;
            for (int i = 1; i < args.Length; i++)
            {
                int equals = args[i].IndexOf('=');
                if (equals > 0)
                    settings[args[i].Substring(0, equals)] = args[i].Substring(equals + 1);
                else
                    debugPort = args[i];
            }

            using (Adapter adapter = new Adapter(settings))
            {
                adapter.Start(args[0], debugPort);
                Console.WriteLine("Adapter stand-in on {0}{1}; Enter ends it.", args[0], debugPort == null ? "" : ", debug port " + debugPort);
                // Without input (started in the background) it runs until it is killed.
                if (Console.ReadLine() == null)
                    System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }
    }
}
