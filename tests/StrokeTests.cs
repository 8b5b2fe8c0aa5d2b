using Agent.Models;
using Xunit;

namespace Agent.Tests
{
    public class StrokeTests
    {
        [Fact]
        public void DotBlobRecordsReadBackAsPlayReadsThem()
        {
            Stroke stroke = new Stroke(1000);
            stroke.dots.Add(new CDot(1.5f, 2.5f) { Timestamp = 1000, Force = 500 });
            stroke.dots.Add(new CDot(3.25f, 4.75f) { Timestamp = 1016, Force = 1000 });
            byte[] blob = stroke.GetDotBlob();

            Assert.Equal(34, blob.Length);
            Assert.Equal(3.25f, System.BitConverter.ToSingle(blob, 17 + 6));
            Assert.Equal(4.75f, System.BitConverter.ToSingle(blob, 17 + 10));
            Assert.Equal(16, System.BitConverter.ToInt16(blob, 17));
            Assert.Equal(0.5f, System.BitConverter.ToSingle(blob, 2));
        }
    }
}
