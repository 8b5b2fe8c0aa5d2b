/*
 * Holds the fields of one book record together with its layout numbers, and notifies bound
 * listeners when its Page count changes. Page is the only property that raises PropertyChanged,
 * and every other property is a plain auto-property. Copy overwrites this instance from another
 * Book field by field. ToString renders a one-line summary of the section, owner, note, page and
 * title.
 */
using BrareNor.Model;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Agent.Models
{
    public class Book : IBook, INotifyPropertyChanged
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string NProjVer { get; set; }

        public long UpdatedDate { get; set; }

        public int Section { get; set; }

        public int Owner { get; set; }

        public int Note { get; set; }

        /// <summary>
        /// Backing field for Page. It is public, so writes made straight to it skip the change
        /// notification.
        /// </summary>
        public int page;
        public int Page
        {
            get { return page; }
            set
            {
                page = value;
                NotifyPropertyChanged();
            }
        }

        public int StartPage { get; set; }

        public string StartPageSide { get; set; }

        public int Revision { get; set; }

        public bool isLine { get; set; }

        public int LineSegmentLength { get; set; }

        public int Dpi { get; set; }

        public int Kind { get; set; }

        public string ExtraInfo { get; set; }

        public string Cover { get; set; }

        public string Pdf { get; set; }

        public string Thumbnail { get; set; }

        public double OffsetLeft { get; set; }

        public double OffsetTop { get; set; }

        public override string ToString()
        {
            // Note is printed under the label book and Page under pageCount. For example, section
            // 3, owner 27, note 601 and page 48 give "section 3, owner : 27, book : 601, pageCount
            // : 48, Title : ..." followed by the title.
            return string.Format("section {0}, owner : {1}, book : {2}, pageCount : {3}, Title : {4}", Section, Owner, Note, Page, Title);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills propertyName with the calling member's name, so the Page setter
        /// reports "Page" without passing it. The null check skips raising the event when no
        /// handler is attached.
        /// </summary>
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Copies every settable value from book onto this instance. Handlers already subscribed to
        /// this instance's PropertyChanged stay attached. A null book throws a
        /// NullReferenceException on the first read.
        /// </summary>
        public void Copy(Book book)
        {
            this.Id = book.Id;
            this.Title = book.Title;
            this.NProjVer = book.NProjVer;
            this.UpdatedDate = book.UpdatedDate;
            this.Section = book.Section;
            this.Owner = book.Owner;
            this.Note = book.Note;
            // Assigns the backing field rather than Page, so copying raises no PropertyChanged for
            // Page even when the value differs.
            this.page = book.Page;
            this.StartPage = book.StartPage;
            this.StartPageSide = book.StartPageSide;
            this.Revision = book.Revision;
            this.isLine = book.isLine;
            this.LineSegmentLength = book.LineSegmentLength;
            this.Dpi = book.Dpi;
            this.Kind = book.Kind;
            this.ExtraInfo = book.ExtraInfo;
            this.Cover = book.Cover;
            this.Pdf = book.Pdf;
            this.Thumbnail = book.Thumbnail;
            this.OffsetLeft = book.OffsetLeft;
            this.OffsetTop = book.OffsetTop;
        }
    }
}
