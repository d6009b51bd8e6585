/*
 * Checks track-code conversion, including reversed layouts, and Unix-second to UTC conversion.
 */
using System;
using UTILS;
using Xunit;

namespace tests
{
    public class utilsTests
    {
        [Fact]
        public void convertsTrackCodesAndTimestamps()
        {
            Assert.Equal("BL1", utils.convTrack("000"));
            Assert.Equal("BL1R", utils.convTrack("001"));
            // Venue 4 is KY, configuration 1 plus 1 gives 2, and the last digit 0 means not
            // reversed.
            Assert.Equal("KY2", utils.convTrack("410"));
            Assert.Equal("RO3R", utils.convTrack("721"));

            Assert.Equal(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc), utils.TimestampToDateTime(0));
            Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc), utils.TimestampToDateTime(1700000000));
        }
    }
}
