/*
 * Describes a symbol by a string id, a page id, a page value and a type string.
 */
using System;

namespace BrareNor.Model
{
    public interface ISymbol
    {
        String Id { set; get; }
        int PageId { set; get; }
        int Page { set; get; }
        String Type { set; get; }
    }
}
