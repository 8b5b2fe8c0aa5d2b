using Agent.Models;
using BrareNor.Model;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace BrareNor.Util
{
    /// <summary>
    /// Reads a notebook's .nproj text: a JSON object with "book" (members of Book), "pages"
    /// (members of Page) and "symbols" (members of Symbol), member names matched regardless of case.
    /// </summary>
    public class NProjParser
    {
        public INProj Parse(String text)
        {
            JObject root = JObject.Parse(text);
            NProj231 nproj = new NProj231();
            nproj.Book = root["book"].ToObject<Book>();
            nproj.Pages = root["pages"].Select(p => (IPage)p.ToObject<Page>()).ToList();
            nproj.Symbols = root["symbols"].Select(s => (ISymbol)s.ToObject<Symbol>()).ToList();
            return nproj;
        }
    }
}
