/*
 * Describes a book record by its ids, owner, section, note and page values, an update time, and
 * cover, PDF and thumbnail strings.
 */
using System;

namespace BrareNor.Model
{
    public interface IBook
    {
        int Id { set; get; }
        String NProjVer { set; get; }
        long UpdatedDate { set; get; }
        int Section { set; get; }
        int Owner { set; get; }
        int Note { set; get; }
        int Page { set; get; }
        String Cover { set; get; }
        String Pdf { set; get; }
        String Thumbnail { set; get; }
    }
}
