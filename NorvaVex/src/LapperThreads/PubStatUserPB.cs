/*
 * Keeps per-user personal-best lap records fetched from the pubstat web service. Callers put user
 * names on QuserPb through retreiveUserPb, and the loop in TPubStatUserPB takes them one at a
 * time. It downloads and parses each user's records in queryUserPb and stores them, sorted by car
 * then track, in listOfUserPB under the user name. getUserPb filters a stored list by car, track,
 * both or neither, and removeUserPb drops it. Both collections are shared between threads and
 * locked with Monitor on the collection itself, and clearing PubStatIdk turns off both queuing and
 * querying.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using NorvaVex;
using System.Threading;
using System.Net;
using System.IO;
using UTILS;

namespace LapperThreads
{
    public class PubStatUserPB
    {
        /// <summary>
        /// One personal-best record: track, car, three split times, lap time, lap count and the
        /// date the record was set.
        /// </summary>
        public class pbInfo
        {
            public string track;
            public string car;
            public DateTime datPB;
            public long split1=0;
            public long split2=0;
            public long split3=0;
            public long lapTime=0;
            public long lapCount=0;

            public pbInfo(string ptrack, string pcar, long psplit1, long psplit2, long psplit3, long plapTime, long plapCount, long ptimeStamp)
            {
                track=ptrack;
                car=pcar;
                split1=psplit1;
                split2=psplit2;
                split3=psplit3;
                lapTime=plapTime;
                lapCount = plapCount;
                // The raw timestamp is converted once here, so only the DateTime is kept.
                datPB = utils.TimestampToDateTime(ptimeStamp);

            }
        }

        // sorting PB list 
        private class sortByCar : IComparer
        {
            /// <summary>
            /// Orders by car, then by track for equal cars; e.g. car "A" on track "B" sorts before
            /// car "A" on track "C", which sorts before car "B" on any track.
            /// </summary>
            public int Compare(object a, object b)
            {
                if (String.Compare(((pbInfo)a).car, ((pbInfo)b).car) > 0) return 1;
                if (String.Compare(((pbInfo)a).car , ((pbInfo)b).car) < 0) return -1;
                if (String.Compare(((pbInfo)a).track, ((pbInfo)b).track) > 0) return 1;
                if (String.Compare(((pbInfo)a).track, ((pbInfo)b).track) < 0) return -1;
                return 0;
            }
        }
        private class sortByTrack : IComparer
        {
            /// <summary>
            /// Same as sortByCar with the keys swapped: track first, car as the tie-break; used
            /// when results are filtered to one car.
            /// </summary>
            public int Compare(object a, object b)
            {
                if (String.Compare(((pbInfo)a).track, ((pbInfo)b).track) > 0) return 1;
                if (String.Compare(((pbInfo)a).track, ((pbInfo)b).track) < 0) return -1;
                if (String.Compare(((pbInfo)a).car, ((pbInfo)b).car) > 0) return 1;
                if (String.Compare(((pbInfo)a).car, ((pbInfo)b).car) < 0) return -1;
                return 0;
            }
        }


        // Fields
        private Debug myDebug;

        /// <summary>
        /// Written by the worker thread under a lock on itself.
        /// </summary>
        public Hashtable listOfUserPB= new Hashtable();    // <userName,ArrayList>
        /// <summary>
        /// Every use of the queue in this class holds the Monitor on it, since callers and the
        /// worker loop touch it from different threads.
        /// </summary>
        public Queue QuserPb = new Queue(100);      // userName to retreive
        /// <summary>
        /// While empty, nothing is queued or queried; it is cleared on an "invalid" reply or when
        /// the queue fills up.
        /// </summary>
        private string PubStatIdk = "";

        // Constructor
        public PubStatUserPB(Debug pmyDebug, string pPubStatIdk)
        {
            myDebug = pmyDebug;
            PubStatIdk = pPubStatIdk;
        }

        // thread to read pubstats web page with pilots best laps
        public void TPubStatUserPB()
        {
            myDebug.WriteLine("mss", "PubStat Thread Started...");

            // Never returns, so it has to run on its own thread.
            while (true)
            {
                Monitor.Enter(QuserPb);
                if (QuserPb.Count != 0)
                {
                    // The lock is released before the network call so callers can keep queuing
                    // while the query runs.
                    string userNameTmp = (string)QuserPb.Dequeue();
                    Monitor.Exit(QuserPb);
                    // False means the service asked to try later: the same user is retried every 6
                    // seconds until it succeeds, holding back every later name.
                    while (!queryUserPb(userNameTmp))
                        Thread.Sleep(6000);
                }
                else
                {
                    // Queue empty: release the lock and poll again after 100 ms.
                    Monitor.Exit(QuserPb);
                    Thread.Sleep(100);
                }
            }
        }
        /// <summary>
        /// Returns false only for a "can't" reply, which makes the caller retry; success, an
        /// "invalid" reply, an empty name or key, and any exception return true, so the user leaves
        /// the queue.
        /// </summary>
        private bool queryUserPb(string userName)
        {
            if (userName == "" || PubStatIdk == "")
                return true;

            string strTmp = "";
            try
            {
                string urlcharsPB = "http://www.lfsworld.net/pubstat/get_stat2.php?version=1.4&" +
                    "idk=" + PubStatIdk + "&" +
                    "action=pb&" +
                    "racer=" + Uri.EscapeDataString(userName);

                // Creates a Web request based on the URL
                WebRequest request = WebRequest.Create(urlcharsPB);
                // A timeout throws and is caught below, so that user is logged as an error and not
                // retried.
                request.Timeout = 10000;
                // no cache
                request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                // Return a response from the WebRequest
                WebResponse response = request.GetResponse();
                // Get the response stream
                Stream responseStream = response.GetResponseStream();
                // Create a List for the data
                ArrayList tmpArrayPB = new ArrayList();


                // Create a reader to read the response back from the server
                using (StreamReader sourceStream = new StreamReader(responseStream))
                {

                    while (!sourceStream.EndOfStream)
                    {
                        strTmp = sourceStream.ReadLine().Trim();

                        // Each reply line holds space-separated fields: track code, car, three
                        // splits, lap time, lap count, timestamp, in that order.
                        string[] tmpRecord = strTmp.Split(' ');

                        if (tmpRecord[0] == "can't")
                        {
                            return false;
                        }
                        // An invalid key is cleared so no later query or queuing is attempted.
                        if (tmpRecord[0].ToLower() == "invalid")
                        {
                            PubStatIdk = "";
                            return true;
                        }

                        string track = utils.convTrack(tmpRecord[0]);
                        string car = tmpRecord[1];
                        long lapTime= long.Parse(tmpRecord[5]);

                        // Records with a lap time of 0 are skipped.
                        if (lapTime != 0)
                        {
                            tmpArrayPB.Add(new pbInfo(track, car, long.Parse(tmpRecord[2]), long.Parse(tmpRecord[3]), long.Parse(tmpRecord[4]), lapTime, long.Parse(tmpRecord[6]), long.Parse(tmpRecord[7])));
                        }
                    }
                }
                // The list is only stored after every line parsed, so a failure part-way leaves
                // the user's previous list in place.
                Monitor.Enter(listOfUserPB);
                tmpArrayPB.Sort(new sortByCar());
                listOfUserPB[userName] = tmpArrayPB;
                Monitor.Exit(listOfUserPB);
            }
            catch (Exception)
            {
                // Any network or parse failure is only logged and leaves listOfUserPB unchanged.
                myDebug.WriteLine("err", "Error on retreiving pubstat info");
            }
            return true;
        }

        // add a user in the queue for query pubstats PB
        public void retreiveUserPb(string userName)
        {
            if (userName == "" || PubStatIdk == "")
                return;

            Monitor.Enter(QuserPb);
            // With 100 or more names waiting, the key is cleared: later calls return early and
            // queued names are dropped by queryUserPb without a request, though this name is still
            // queued.
            if (QuserPb.Count >= 100)
            {
                myDebug.WriteLine("err", "Error to many request on PB pubstat info");
                PubStatIdk = "";
            }
            QuserPb.Enqueue(userName);
            Monitor.Exit(QuserPb);
        }

        // remove user's PB
        public void removeUserPb(string userName)
        {
            if (userName == "" || PubStatIdk == "")
                return ;

            Monitor.Enter(listOfUserPB);
            listOfUserPB.Remove(userName);
            Monitor.Exit(listOfUserPB);
        }

        // retreive a specific userPB, car, track 
        public ArrayList getUserPb(string userName, string car, string track)
        {
            // Null means nothing was stored for this user; an empty list means a filter matched
            // nothing.
            if (!listOfUserPB.Contains(userName))
                return null;

            ArrayList tmpUserPBList = (ArrayList)listOfUserPB[userName];
            ArrayList retList = new ArrayList();
            int ix;

            // Both given: returns at most the first matching record.
            if (car != "" && track != "")
            {
                for (ix = 0; ix < tmpUserPBList.Count; ix++)
                {
                    if (((pbInfo)tmpUserPBList[ix]).car == car && ((pbInfo)tmpUserPBList[ix]).track == track)
                    {
                        retList.Add(tmpUserPBList[ix]);
                        return retList;
                    }
                }
                return retList;
            }
            // Neither given: the stored list itself is sorted and returned, not a copy.
            if (car == "" && track == "")
            {
                tmpUserPBList.Sort(new sortByCar());
                return tmpUserPBList;
            }

            // Only track given: every car on that track, ordered by car.
            if (car == "")
            {
                for (ix = 0; ix < tmpUserPBList.Count; ix++)
                {
                    if (((pbInfo)tmpUserPBList[ix]).track == track)
                    {
                        retList.Add(tmpUserPBList[ix]);
                    }
                }
                retList.Sort(new sortByCar());
                return retList;
            }

            // Only car given: every track for that car, ordered by track.
            if (track == "")
            {
                for (ix = 0; ix < tmpUserPBList.Count; ix++)
                {
                    if (((pbInfo)tmpUserPBList[ix]).car == car)
                    {
                        retList.Add(tmpUserPBList[ix]);
                    }
                }
                retList.Sort(new sortByTrack());
                return retList;
            }
            return tmpUserPBList;
        }
    }
}
