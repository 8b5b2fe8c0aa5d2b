/*
 * Extends Dot with an incoming and an outgoing control point, a time delta and a float force, plus
 * helpers to set them and to measure distances. The constructors either set only the position or
 * copy a Dot's position, Section, Owner, Note, Page, force, timestamp, type, color, tilt and
 * twist. In every constructor the control points, deltaTime and fForce start at zero.
 */
using System;
using Melrirel.Net;

namespace Agent.Models
{
    public class CDot : Dot
    {
        public float cpInX = 0F;
        public float cpInY = 0F;

        public float cpOutX = 0F;
        public float cpOutY = 0F;

        public short deltaTime;

        public float fForce = 0F;

        public CDot()
            : base()
        {
        }

        /// <summary>
        /// Only X and Y are set here. Every other inherited value keeps what Dot's parameterless
        /// constructor leaves.
        /// </summary>
        public CDot(float x, float y)
        {
            this.X = x;
            this.Y = y;
        }

        public CDot(Dot dot)
        {
            this.X = dot.X;
            this.Y = dot.Y;
            this.Section = dot.Section;
            this.Owner = dot.Owner;
            this.Note = dot.Note;
            this.Page = dot.Page;
            this.Force = dot.Force;
            this.Timestamp = dot.Timestamp;
            this.DotType = dot.DotType;
            this.Color = dot.Color;
            this.TiltX = dot.TiltX;
            this.TiltY = dot.TiltY;
            this.Twist = dot.Twist;
        }

        /// <summary>
        /// Copies only the position of dot. Control points, force and time stay unchanged.
        /// </summary>
        public void setxy(CDot dot)
        {
            this.X = dot.X;
            this.Y = dot.Y;
        }

        public void setIn(float x, float y)
        {
            this.cpInX = x;
            this.cpInY = y;
        }

        public void setIn(CDot p)
        {
            this.cpInX = p.X;
            this.cpInY = p.Y;
        }

        public void setOut(float x, float y)
        {
            this.cpOutX = x;
            this.cpOutY = y;
        }

        public void setOut(CDot p)
        {
            this.cpOutX = p.X;
            this.cpOutY = p.Y;
        }

        /// <summary>
        /// Gives the Euclidean distance between the positions of this dot and p. For example, (1,
        /// 1) to (4, 5) gives dx 3, dy 4 and sqrt(9 + 16) = 5.
        /// </summary>
        public float getDistance(CDot p)
        {
            float dx = p.X - this.X;
            float dy = p.Y - this.Y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Measures between this dot's own in and out control points and ignores X and Y. The
        /// result is 0 while both points are still at their zero defaults.
        /// </summary>
        public float getDistanceInOut()
        {
            float dx = this.cpInX - this.cpOutX;
            float dy = this.cpInY - this.cpOutY;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
