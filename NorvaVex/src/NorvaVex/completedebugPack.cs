/*
 * Holds one captured packet with its name and renders it as the name followed by each byte in
 * two-digit hex, e.g. "X" with bytes 10 and 255 gives "X 0A FF".
 */
using System;

namespace NorvaVex
{
    public class completedebugPack
    {
        public string packName;
        public byte[] packet;

        // constructor
        public completedebugPack(string ppackName, byte[] ppacket)
        {
            packName = ppackName;
            packet = ppacket;
        }
        public string decodeString()
        {
           string decode=packName;
           for (int i = 0; i < packet.Length; i++)
               decode += " " + String.Format("{0:X2}", packet[i]);
           return decode;
        }
    }
}
