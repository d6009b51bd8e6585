using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Threading;
using LapperThreads;
using NorvaVex;
using Stubs;
using Xunit;

namespace tests
{
    public class pubStatUserPBTests
    {
        // a pubstat stand-in started with key KEY, and a PubStatUserPB with its thread reaching it
        private static PubStatUserPB start(string idk)
        {
            // Port 0 lets the listener take a free port, read back from service.port; the records
            // come from pubstat.txt beside the test assembly, while the key given to PubStatUserPB
            // decides whether it matches KEY.
            pubstat service = new pubstat(0, "KEY", Path.Combine(AppContext.BaseDirectory, "pubstat.txt"));
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + service.port);
            PubStatUserPB pubStatUserPB = new PubStatUserPB(new Debug(), idk);
            Thread pubStatThread = new Thread(pubStatUserPB.TPubStatUserPB);
            pubStatThread.IsBackground = true;
            pubStatThread.Start();
            return pubStatUserPB;
        }

        private static ArrayList waitFor(PubStatUserPB pubStatUserPB, string userName)
        {
            // Polls every 100 ms, 150 times at most, so a racer gets 15 s to appear before
            // getUserPb is asked anyway.
            for (int wait = 0; wait < 150 && !pubStatUserPB.listOfUserPB.Contains(userName); wait++)
                Thread.Sleep(100);
            return pubStatUserPB.getUserPb(userName, "", "");
        }

        /// <summary>
        /// Joins "car track," for each entry, trailing comma included, which is why every expected
        /// string ends with a comma.
        /// </summary>
        private static string carsAndTracks(ArrayList pbList)
        {
            string text = "";
            foreach (PubStatUserPB.pbInfo pb in pbList)
                text += pb.car + " " + pb.track + ",";
            return text;
        }

        [Fact]
        public void fetchStoresEachRacersPBsSortedByCarThenTrack()
        {
            PubStatUserPB pubStatUserPB = start("KEY");
            pubStatUserPB.retreiveUserPb("Alice");
            pubStatUserPB.retreiveUserPb("Bob");

            ArrayList alice = waitFor(pubStatUserPB, "Alice");
            // Bob is answered "can't" first, then fetched on the retry 6 s later
            ArrayList bob = waitFor(pubStatUserPB, "Bob");
            // Sorted by car, then by track name: FBM before XRT, and BL1, BL1R, KY2 in that order.
            Assert.Equal("FBM BL1,XRT BL1,XRT BL1R,XRT KY2,", carsAndTracks(alice));
            Assert.Equal("RB4 FE1,RB4 KY2,", carsAndTracks(bob));
            // The fourth entry, XRT KY2, whose splits, lap time and lap count are compared as one
            // array and whose timestamp comes back as a UTC date.
            PubStatUserPB.pbInfo pb = (PubStatUserPB.pbInfo)alice[3];
            Assert.Equal(new long[] { 31250, 62410, 88020, 112340, 57 }, new long[] { pb.split1, pb.split2, pb.split3, pb.lapTime, pb.lapCount });
            Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc), pb.datPB);
        }

        [Fact]
        public void lookUpByCarAndTrackAndForget()
        {
            PubStatUserPB pubStatUserPB = start("KEY");
            pubStatUserPB.retreiveUserPb("Alice");
            pubStatUserPB.retreiveUserPb("R&D");
            waitFor(pubStatUserPB, "Alice");
            // a name with a reserved character reaches the service whole
            Assert.Equal("FXR FE1,", carsAndTracks(waitFor(pubStatUserPB, "R&D")));

            // A racer never fetched gives null, not an empty list.
            Assert.Null(pubStatUserPB.getUserPb("Nobody", "", ""));
            Assert.Equal("XRT BL1R,", carsAndTracks(pubStatUserPB.getUserPb("Alice", "XRT", "BL1R")));
            // An empty car or track matches any, so the track alone picks both BL1 entries across
            // two cars.
            Assert.Equal("FBM BL1,XRT BL1,", carsAndTracks(pubStatUserPB.getUserPb("Alice", "", "BL1")));
            Assert.Equal("XRT BL1,XRT BL1R,XRT KY2,", carsAndTracks(pubStatUserPB.getUserPb("Alice", "XRT", "")));
            Assert.Equal(4, pubStatUserPB.getUserPb("Alice", "", "").Count);

            // After removal the racer is unknown again and gives null.
            pubStatUserPB.removeUserPb("Alice");
            Assert.Null(pubStatUserPB.getUserPb("Alice", "", ""));
        }

        [Fact]
        public void invalidKeyEmptyNameAndTooManyNamesQueueNothing()
        {
            PubStatUserPB wrongKey = start("WRONG");
            wrongKey.retreiveUserPb("Alice");
            // the answer "Invalid" turns the key off
            for (int wait = 0; wait < 50 && wrongKey.QuserPb.Count != 0; wait++)
                Thread.Sleep(100);
            // Extra time for the thread to handle that answer before Bob is offered.
            Thread.Sleep(1000);
            wrongKey.retreiveUserPb("Bob");
            Assert.Empty(wrongKey.QuserPb);
            Assert.False(wrongKey.listOfUserPB.Contains("Alice"));

            // No thread is started, so nothing leaves the queue and its count can be checked
            // directly.
            PubStatUserPB notStarted = new PubStatUserPB(new Debug(), "KEY");
            notStarted.retreiveUserPb("");
            Assert.Empty(notStarted.QuserPb);

            for (int i = 0; i < 100; i++)
                notStarted.retreiveUserPb("racer" + i);
            // The error goes to the "err" log, which Debug writes to standard error, so that
            // stream is captured.
            StringWriter err = new StringWriter();
            TextWriter oldErr = Console.Error;
            Console.SetError(err);
            notStarted.retreiveUserPb("racer100");
            Console.SetError(oldErr);
            Assert.Contains("Error to many request on PB pubstat info", err.ToString());
            notStarted.retreiveUserPb("racer101");
            Assert.Equal(101, notStarted.QuserPb.Count);
        }
    }
}
