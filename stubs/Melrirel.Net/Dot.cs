// Stands in for the pen SDK's Dot: one point the pen reports while writing.
namespace Melrirel.Net
{
    public class Dot
    {
        public float X { get; set; }
        public float Y { get; set; }
        public int Section { get; set; }
        public int Owner { get; set; }
        public int Note { get; set; }
        public int Page { get; set; }
        public int Force { get; set; }
        public int Color { get; set; }
        public int TiltX { get; set; }
        public int TiltY { get; set; }
        public int Twist { get; set; }
        public long Timestamp { get; set; }
        public DotTypes DotType { get; set; }

        public override string ToString()
        {
            return string.Format("{0} {1}.{2}.{3}.{4} ({5}, {6}) force {7} time {8}", DotType, Section, Owner, Note, Page, X, Y, Force, Timestamp);
        }
    }
}
