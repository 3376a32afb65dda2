// Stand-in for the alarm panel (a device): its command line and its physical side on standard input.
//   dotnet run --project stubs/Panel -- PORT [--password UDL] [--zones N] [--areas N]
// Lines on standard input: "zone N STATE", "area N STATE" (set a state byte), "reset" (the
// communicator resets and sends "AT").
using System;

namespace PanelStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            string password = "1234";
            int zoneCount = 8;
            int areaCount = 2;
            for (int i = 1; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--password") password = args[i + 1];
                else if (args[i] == "--zones") zoneCount = int.Parse(args[i + 1]);
                else if (args[i] == "--areas") areaCount = int.Parse(args[i + 1]);
            }
            var panel = new Panel(password, zoneCount, areaCount);
            panel.Start(port);
            Console.WriteLine("Panel stand-in on 127.0.0.1:{0}, {1} zones, {2} areas", panel.Port, zoneCount, areaCount);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    if (words.Length == 3 && words[0] == "zone") panel.SetZone(int.Parse(words[1]), byte.Parse(words[2]));
                    else if (words.Length == 3 && words[0] == "area") panel.SetArea(int.Parse(words[1]), byte.Parse(words[2]));
                    else if (words.Length == 1 && words[0] == "reset") panel.ResetCommunicator();
                    else if (words.Length > 0) Console.WriteLine("? zone N STATE | area N STATE | reset");
                }
                catch (Exception e)
                {
                    Console.WriteLine("? " + e.Message);
                }
            }
        }
    }
}
