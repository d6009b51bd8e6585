// The caller's part: fetches the personal bests of the racers given and prints them.
// dotnet run --project example -- KEY RACER [RACER...]
using System;
using System.Collections;
using System.Threading;
using LapperThreads;
using NorvaVex;

namespace example
{
    class program
    {
        static void Main(string[] args)
        {
            PubStatUserPB pubStatUserPB = new PubStatUserPB(new Debug(), args[0]);
            Thread pubStatThread = new Thread(pubStatUserPB.TPubStatUserPB);
            pubStatThread.IsBackground = true;
            pubStatThread.Start();
            for (int i = 1; i < args.Length; i++)
                pubStatUserPB.retreiveUserPb(args[i]);

            for (int i = 1; i < args.Length; i++)
            {
                // each racer is waited for 15 s at most
                ArrayList pbList = pubStatUserPB.getUserPb(args[i], "", "");
                for (int wait = 0; wait < 150 && pbList == null; wait++)
                {
                    Thread.Sleep(100);
                    pbList = pubStatUserPB.getUserPb(args[i], "", "");
                }
                if (pbList == null)
                {
                    Console.WriteLine(args[i] + ": no PB in time");
                    continue;
                }
                foreach (PubStatUserPB.pbInfo pb in pbList)
                    Console.WriteLine(args[i] + " " + pb.car + " " + pb.track + " " + pb.lapTime + " " + pb.lapCount + " " + pb.datPB.ToString("yyyy-MM-dd HH:mm"));
            }
        }
    }
}
