/*
 * Checks that tracing the packet buffer writes a heading, the newest 100 packets numbered from 0
 * with their bytes in hex and a dash separator to standard error, and then empties the buffer. The
 * console's error stream is swapped for a StringWriter because Debug sends the "err" log there.
 */
using System;
using System.IO;
using NorvaVex;
using Xunit;

// tests swap the console and a process-wide web proxy
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
    public class debugPacketTests
    {
        [Fact]
        public void traceWritesTheNewest100PacketsAsHexAndEmptiesTheBuffer()
        {
            debugPacket packets = new debugPacket();
            // 101 packets, p0 to p100, each with the bytes i and 255, so the expected first entry
            // p1 shows that p0 is left out.
            for (int i = 0; i <= 100; i++)
                packets.add("p" + i, new byte[] { (byte)i, 255 });
            StringWriter err = new StringWriter();
            TextWriter oldErr = Console.Error;
            Console.SetError(err);
            packets.trace(new Debug());
            Console.SetError(oldErr);

            string[] lines = err.ToString().Split(Environment.NewLine);
            Assert.StartsWith("Last 100 incoming packets -", lines[0]);
            Assert.Equal("0 p1 01 FF", lines[1]);
            // p100 carries byte 100, which is 64 in hex, and 255 prints as FF.
            Assert.Equal("99 p100 64 FF", lines[100]);
            Assert.Matches("^-+$", lines[101]);
            Assert.Empty(packets.debugQueue);
        }
    }
}
