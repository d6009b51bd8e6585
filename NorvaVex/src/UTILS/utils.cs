using System;

namespace UTILS
{
    public static class utils
    {
        // venues in game order, indexed by the first digit of a pubstat track code
        private static string[] venues = { "BL", "SO", "FE", "AU", "KY", "WE", "AS", "RO" };

        // Unix seconds to UTC
        public static DateTime TimestampToDateTime(long timeStamp)
        {
            return DateTime.UnixEpoch.AddSeconds(timeStamp);
        }

        /// <summary>
        /// Pubstat track code to short track name: first digit the venue, the digits between the
        /// configuration from 0, last digit 1 for reversed. "410" gives KY2, "721" RO3R.
        /// </summary>
        public static string convTrack(string trackCode)
        {
            string track = venues[int.Parse(trackCode.Substring(0, 1))] + (int.Parse(trackCode.Substring(1, trackCode.Length - 2)) + 1);
            if (trackCode.EndsWith("1"))
                track += "R";
            return track;
        }
    }
}
