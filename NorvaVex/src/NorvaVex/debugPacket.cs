/*
 * Keeps the most recent incoming packets, up to maxDebugQueue, so they can be written to the error
 * log. add drops the oldest packet once the limit is reached, and trace writes them oldest first
 * between separators, emptying the queue.
 */
using System.Collections;
using System.Collections.Generic;

namespace NorvaVex
{
    public class debugPacket
    {
        public Queue debugQueue;
        public int maxDebugQueue=100;

        //constructor
        public debugPacket()
        {
            debugQueue = new Queue(maxDebugQueue);
        }
        public void add(string packName, byte[] packet)
        {
            completedebugPack newDebugPack = new completedebugPack(packName, packet);
            // if size is bigger than max, we delete first packet on queue
            if (debugQueue.Count == maxDebugQueue)
                debugQueue.Dequeue();
            debugQueue.Enqueue(newDebugPack);           
        }
        public void trace(NorvaVex.Debug myDebug)
        {            
            completedebugPack cpack;
            // The count is taken before the loop because each Dequeue shrinks the queue.
            int ix=debugQueue.Count;
            myDebug.Write("err", "Last " + ix + " incoming packets ");
            myDebug.WriteSeparator("err");
            for (int i = 0; i < ix; i++)
            {
                cpack = (completedebugPack)debugQueue.Dequeue();
                myDebug.WriteLine("err", i + " " + cpack.decodeString());             
            }
            myDebug.WriteSeparator("err");
        }
    }
}
