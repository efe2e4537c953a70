// Stand-in for eBdb.EpubReader, the EPUB reading library that the control uses; no registry serves it.
// The reading itself is handed to the VersOne.Epub package.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using VersOne.Epub;
using VersOne.Epub.Options;

namespace eBdb.EpubReader
{
    public class Epub
    {
        private static readonly Regex Body = new Regex("<body[^>]*>(.*)</body>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private readonly EpubBook book;

        public List<string> Title { get; }
        public List<string> Creator { get; }
        public List<string> Publisher { get; }

        /// <summary>Number of pages, set by GetContentAsHtml.</summary>
        public int epubPage;

        /// <summary>Base64 of the cover image (null without a cover), set by GetContentAsHtml.</summary>
        public string coverBase64;

        public Epub(string path)
        {
            book = VersOne.Epub.EpubReader.ReadBook(path, EpubReaderOptionsPreset.RELAXED);
            var metadata = book.Schema.Package.Metadata;
            Title = metadata.Titles.Select(t => t.Title).ToList();
            Creator = metadata.Creators.Select(c => c.Creator).ToList();
            Publisher = metadata.Publishers.Select(p => p.Publisher).ToList();
        }

        /// <summary>
        /// The reading order as one HTML document, with the book's style sheets in its head and each
        /// document's body preceded by the page marker &lt;hr id="headpageN"&gt;, N counting from 1.
        /// </summary>
        public string GetContentAsHtml()
        {
            var html = new StringBuilder("<html><head><meta charset=\"utf-8\"><style>");
            foreach (var css in book.Content.Css.Local)
            {
                html.Append(css.Content);
            }
            html.Append("</style></head><body>");
            epubPage = 0;
            foreach (var document in book.ReadingOrder)
            {
                epubPage++;
                Match body = Body.Match(document.Content);
                html.Append("<hr id=\"headpage").Append(epubPage).Append("\">");
                html.Append(body.Success ? body.Groups[1].Value : document.Content);
            }
            coverBase64 = book.CoverImage == null ? null : Convert.ToBase64String(book.CoverImage);
            return html.Append("</body></html>").ToString();
        }
    }
}
