/*
 * Plain data models for pen notes and their device and server records, plus Stroke, the one type
 * with real logic. NProj231 bundles a book with its pages and symbols. Page carries bounds and
 * margins with a field-by-field Copy. Session and the InkServer classes are property bags for
 * token and user-data responses. Stroke owns an ordered CDot list and derives three things from it
 * on demand: a padded bounding rectangle, a packed 17-byte-per-dot blob, and in and out curve
 * handles per dot. GetRect and GetDotBlob also overwrite the l, t, r, b and dotSize fields, so
 * those fields reflect the last call.
 */
using BrareNor.Model;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace Agent.Models {
    /// <summary>
    /// Version is not stored; it is read from Book each time.
    /// </summary>
    public class NProj231 : INProj {
        public string Version
        {
            get
            {
                // With Book still null this getter throws NullReferenceException, so Book must be
                // assigned first.
                return Book.NProjVer;
            }
        }
        public IBook Book
        {
            get;
            set;
        }
        public List<IPage> Pages
        {
            get;
            set;
        }
        public List<ISymbol> Symbols
        {
            get;
            set;
        }
    }

    public class OfflineDataNote {

        public Image img;
        public string name;
        public int pages;
        public int section;
        public int owner;
        public int book;
        public int page;


    }

    public class OfflineStrokeInfo {
        /// <summary>
        /// ctime
        /// </summary>
        public long ctime;
        /// <summary>
        /// wtime
        /// </summary>
        public long wtime;
        /// <summary>
        /// color
        /// </summary>
        public int color;
        /// <summary>
        /// fileNumber
        /// </summary>
        public short fileNumber;
        /// <summary>
        /// fileOffset
        /// </summary>
        public int fileOffset;
        /// <summary>
        /// DotCount
        /// </summary>
        public short dotCount;
        /// <summary>
        /// mac address
        /// </summary>
        public string mac;
        public int section;
        public int owner;
        public int book;
        public int page;
    }

    /// <summary>
    /// ToString prints only the number and the margins, in L, T, R, B order rather than declaration
    /// order.
    /// </summary>
    public class Page : IPage
    {
        public int Id
        {
            get;
            set;
        }

        public int BookId
        {
            get;
            set;
        }

        public int Number
        {
            get;
            set;
        }

        public float X1
        {
            get;
            set;
        }

       public float Y1
        {
            get;
            set;
        }
        
        public float X2
        {
            get;
            set;
        }
        
        public float Y2
        {
            get;
            set;
        }
        
        public float MarginL
        {
            get;
            set;
        }
        
        public float MarginR
        {
            get;
            set;
        }
        
        public float MarginT
        {
            get;
            set;
        }
        
        public float MarginB
        {
            get;
            set;
        }

        public override string ToString()
        {
            return string.Format("PageNumber: {0}, margin L {1}, T {2}, R {3}, B {4}", Number, MarginL, MarginT, MarginR, MarginB);
        }

        /// <summary>
        /// Copies all ten properties by value from p, so this instance ends equal to p without
        /// sharing p; a null p throws at the first read.
        /// </summary>
        public void Copy(Page p)
        {
            Id = p.Id;
            BookId = p.BookId;
            Number = p.Number;
            X1 = p.X1;
            Y1 = p.Y1;
            X2 = p.X2;
            Y2 = p.Y2;
            MarginB = p.MarginB;
            MarginL = p.MarginL;
            MarginR = p.MarginR;
            MarginT = p.MarginT;
        }
    }

    public class R100 : Device {
        /// <summary>
        /// Hardware version
        /// </summary>
        public string hardVersion;
        /// <summary>
        /// Chip information
        /// </summary>
        public string chipInfo;
        /// <summary>
        /// Volume label
        /// </summary>
        public string volumeLabel;
        /// <summary>
        /// Drive path
        /// </summary>
        public string drive;

        public R100() {
            hardVersion = "";
            chipInfo = "";
            volumeLabel = "";
            drive = "";
        }
    }


    public class RecordInfo {
        public string filename;
        public long downtime;
        public long runningTime;
    }

    /// <summary>
    /// Every token field is a string, including expires_in; issuedTime is the only numeric field.
    /// </summary>
    public class Session {
        public string access_token {
            get;
            set;
        }
        public string token_type {
            get;
            set;
        }
        public string refresh_token {
            get;
            set;
        }
        public string expires_in {
            get;
            set;
        }
        public string scope {
            get;
            set;
        }
        public string jti {
            get;
            set;
        }
        public string email {
            get;
            set;
        }
        public long issuedTime {
            get;
            set;
        }
    }

    /// <summary>
    /// One pen stroke: page identifiers, timing, color and its ordered CDot list, with bounds in l,
    /// t, r, b. maxForce only scales force in GetDotBlob; the link and inklink fields are only
    /// stored.
    /// </summary>
    public class Stroke {
        public int section;
		public int owner;
		public int book;
		public int page;
        public string pageID;
        public List<CDot> dots;
        public long downtime;
        public long uptime;
        public float l, t, r, b;
        public string inklink;
        public int dotSize;
        public int maxForce;
        public int color;
        public int dataPointer;

        public string linkType;
        public string linkUri;
        public long linkTime;

        readonly float addSize = 0.5f;

        /// <summary>
        /// dots must exist before Clear runs, because Clear calls dots.Clear.
        /// </summary>
        public Stroke(int maxForce = 1023) {
            this.maxForce = maxForce;
            dots = new List<CDot>();
            Clear();
        }

        public void Clear() {
            dots.Clear();
            l = t = r = b = 0;
        }

        /// <summary>
        /// Recomputes the bounds from every dot on each call and stores them in l, t, r, b.
        /// Example: dots at (10, 20) and (30, 5) give l 10, r 30, t 5, b 20; padded, that is a
        /// RectangleF at (9.5, 4.5) with width 21 and height 16.
        /// </summary>
        public System.Drawing.RectangleF GetRect() {
            // Starting extremes: a coordinate of 1000 or more never lowers l or t, and one of 0 or
            // less never raises r or b.
            l = 1000;
            r = 0;
            t = 1000;
            b = 0;
            for (int i = 0; i < dots.Count; i++) {
                float x = dots[i].X;
                float y = dots[i].Y;
                if (l > x)
                    l = x;
                if (r < x)
                    r = x;
                if (t > y)
                    t = y;
                if (b < y)
                    b = y;
            }
            l -= addSize;
            r += addSize;
            t -= addSize;
            b += addSize;
            return new System.Drawing.RectangleF(l, t, r - l, b - t);
        }

        /// <summary>
        /// Returns the stroke's own list, so adding or removing through it changes the stroke.
        /// </summary>
        public List<CDot> GetDotList() {
            return dots;
        }

        /// <summary>
        /// Returns an array of 17 bytes per dot, in dot order, empty when there are no dots.
        /// Multi-byte values go through BitConverter, so they use the running machine's byte order.
        /// </summary>
        public byte[] GetDotBlob() {
            // 2 + 4 + 4 + 4 + 1 + 1 + 1 = 17. Record offsets: 0 time delta, 2 force, 6 X, 10 Y, 14
            // tiltX, 15 tiltY, 16 twist.
            dotSize =  sizeof(UInt16) + sizeof(float) + 2 * sizeof(float) + 3 * sizeof(Byte);
            byte[] dottemp = new byte[dotSize * dots.Count];
            long lastTime = 0;
            

            for (int i = 0; i < dots.Count; i++) {
                // Time since the previous dot, 0 for the first. It is written as UInt16, so a
                // delta of 70000 wraps to 4464.
                int diffTime = (i == 0) ? 0 : (int)(dots[i].Timestamp - lastTime);
                // With the default maxForce of 1023, a force of 511 gives about 0.4995. A maxForce
                // of 0 yields Infinity or NaN rather than an exception.
                float normForce = (float)dots[i].Force / maxForce;
                float px = dots[i].X;
                float py = dots[i].Y;
                byte tiltX = (byte)dots[i].TiltX;
                byte tiltY = (byte)dots[i].TiltY;
                byte twist = (byte)dots[i].Twist;
                //add time
                BitConverter.GetBytes((UInt16)diffTime).CopyTo(dottemp, i * dotSize);
                BitConverter.GetBytes(normForce).CopyTo(dottemp, i * dotSize + sizeof(UInt16));
                BitConverter.GetBytes(px).CopyTo(dottemp, i * dotSize + sizeof(UInt16) + sizeof(float));
                BitConverter.GetBytes(py).CopyTo(dottemp, i * dotSize + sizeof(UInt16) + sizeof(float) + sizeof(float));
                dottemp[i * dotSize + sizeof(UInt16) + sizeof(float) + 2 * sizeof(float)] = tiltX;
                dottemp[i * dotSize + sizeof(UInt16) + sizeof(float) + 2 * sizeof(float) + sizeof(byte)] = tiltY;
                dottemp[i * dotSize + sizeof(UInt16) + sizeof(float) + 2 * sizeof(float) + sizeof(byte) + sizeof(byte)] = twist;
                lastTime = dots[i].Timestamp;
            }
            
            return dottemp;
        }

        /// <summary>
        /// Sets an in handle and an out handle on each dot from its two neighbours. With closePath,
        /// the first and last dots treat each other as neighbours.
        /// </summary>
        public void GetControlPoint(bool closePath = false) {
            CDot p0 = new CDot(), p1 = new CDot(), p2 = new CDot();
            for (int i = 0; i < dots.Count; i++) {
                CDot src_point = dots[i];
                p1.setxy(src_point);
                // p0 is the previous dot and p2 the next one. On an open path the first dot uses
                // itself as p0 and the last dot uses itself as p2.
                if (i == 0 && closePath) {
                    p0.setxy(dots[dots.Count - 1]);
                }
                else if (i == 0) {
                    p0.setxy(p1);
                }
                else {
                    p0.setxy(dots[i - 1]);
                }
                if (i == dots.Count - 1 && closePath) {
                    p2.setxy(dots[0]);
                }
                else if (i == dots.Count - 1) {
                    p2.setxy(p1);
                }
                else {
                    p2.setxy(dots[i + 1]);
                }

                float d0 = p0.getDistance(p1);
                float d1 = p1.getDistance(p2);

                // l0 is the square root of d0, so d0T equals d0 up to rounding.
                float l0 = (float)Math.Pow(d0, 0.5);
                float d0T = l0 * l0;
                float l1 = (float)Math.Pow(d1, 0.5);
                float d1T = l1 * l1;
               
                //first
                if (!(i == 0 && closePath == false)) {
                    // In-handle example with d0 4 and d1 1: l0 2, l1 1, Kx 2 + 6 + 4 = 12, Ky 9,
                    // so the handle is (p0 + 12 p1 - 4 p2) / 9. The weights sum to Ky, so equal
                    // points give back p1.
                    float Kx = ((2 * d1T) + (3 * (float)l1 * (float)l0) + (d0T));
                    float Ky = (3 * (float)l1 * ((float)l1 + (float)l0));

                    // Ky is zero only when l1 is zero, meaning p2 coincides with p1. The handle
                    // then sits on the point instead of dividing by zero.
                    if (Ky != 0) {
                        src_point.setIn((d1T * p0.X + Kx * p1.X - d0T * p2.X) / Ky, (d1T * p0.Y + Kx * p1.Y - d0T * p2.Y) / Ky);

                    }
                    else {
                        src_point.setIn(p1);
                    }
                }
                else {
                    src_point.setIn(p1);
                }
                //second
                if (!(i == dots.Count - 1 && closePath == false)) {
                    // Same d0 4 and d1 1: Kx 8 + 6 + 1 = 15 and Ky 18, giving (4 p2 + 15 p1 - p0)
                    // / 18.
                    float Kx = (2 * d0T + 3 * (float)l0 * (float)l1 + d1T);
                    float Ky = 3 * (float)l0 * ((float)l0 + (float)l1);
                    if (Ky != 0) {
                        src_point.setOut((d0T * p2.X + Kx * p1.X - d1T * p0.X) / Ky, (d0T * p2.Y + Kx * p1.Y - d1T * p0.Y) / Ky);

                    }
                    else {
                        src_point.setOut(p1);

                    }
                }
                else {
                    src_point.setOut(p1);
                }

            }
        }

    }

}

namespace Agent.Models.InkServer {
    /// <summary>
    /// These classes have no access modifier, so they are internal to the assembly. They keep dates
    /// and most values as strings.
    /// </summary>
    class UserDataDownloadRes {

        public string userDataId {
            get;
            set;
        }
        public string uploadHandle {
            get;
            set;
        }
        public string mimeType {
            get;
            set;
        }
        public string data {
            get;
            set;
        }
        public string createDate {
            get;
            set;
        }
        public string uploadDate {
            get;
            set;
        }
    }

    class UserDataDownloadResList {

        public string kind {
            get;
            set;
        }
        public int totalElements {
            get;
            set;
        }
        public List<UserDataDownloadRes> resultElements {
            get;
            set;
        }
        public string nextDataPointer {
            get;
            set;
        }
        public string previousDataPointer {
            get;
            set;
        }
        public int totalDataSize {
            get;
            set;
        }
        public bool hasMore {
            get;
            set;
        }
    }

    class UserDatahandleRes {

        public int handleId {
            get;
            set;
        }
        public string scope {
            get;
            set;
        }
        public string dataPointer {
            get;
            set;
        }
        public string expireDate {
            get;
            set;
        }
        public bool isActive {
            get;
            set;
        }
        public string createdAt {
            get;
            set;
        }
        public string modifiedAt {
            get;
            set;
        }
    }

    class UserDataUploadRes {

        public string userDataId {
            get;
            set;
        }
        public string uploadHandle {
            get;
            set;
        }
        public string mimeType {
            get;
            set;
        }
        public string data {
            get;
            set;
        }
        public string createDate {
            get;
            set;
        }
        public string uploadDate {
            get;
            set;
        }
    }

    class UserDataUploadResList {

        public string kind {
            get;
            set;
        }
        public int totalElements {
            get;
            set;
        }
        public List<UserDataUploadRes> resultElements {
            get;
            set;
        }
    }

    class UserRes {

        public string age {
            get;
            set;
        }
        public string allowedPushMessage {
            get;
            set;
        }
        public string birthday {
            get;
            set;
        }
        public string canShare {
            get;
            set;
        }
        public string createdAt {
            get;
            set;
        }
        public string email {
            get;
            set;
        }
        public string gender {
            get;
            set;
        }
        public string id {
            get;
            set;
        }
        public string lastVisitDate {
            get;
            set;
        }
        public string modifiedAt {
            get;
            set;
        }
        public string name {
            get;
            set;
        }
        public string nationality {
            get;
            set;
        }
        public string password {
            get;
            set;
        }
        public string visitCount {
            get;
            set;
        }
    }
}
