/*
 * Groups one book with its page and symbol lists under a read-only version string.
 */
using System;
using System.Collections.Generic;

namespace BrareNor.Model
{
    public interface INProj
    {
        String Version { get; }
        IBook Book { set; get; }
        List<IPage> Pages { set; get; }
        List<ISymbol> Symbols { set; get; }
    }
}
