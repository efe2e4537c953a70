/*
 * Tests what opening a book leaves behind and what GenerateEbookObj reports. Opening writes a
 * default bookmark file with a first-page and a last-page entry and a scaled cover thumbnail, but
 * it keeps a bookmark file that is already there. A book without a title is filed under "Unknown",
 * and a missing publisher is reported as "Unknown". A book without a cover gets no thumbnail at
 * all.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CapstoneProjectAEReader.Entities.Models;
using Xunit;

namespace Tests
{
    public class OpenBookTests
    {
        [Fact]
        public void OpeningABookWritesTheDefaultBookmarksAndTheCoverAndKeepsSavedBookmarks()
        {
            string book = Books.Make("Opened");
            string bookmarks = Books.DataFile("Opened", ".xml");
            string cover = Books.DataFile("Opened", ".png");

            using (var control = Books.Open(book))
            {
                Assert.Equal(bookmarks, control.xmlFilePath);
            }
            // The control writes each Page value with a trailing space, so it is trimmed before
            // comparing.
            var titles = XDocument.Load(bookmarks).Root.Elements("Title")
                .Select(t => t.Value + " at " + t.Attribute("Page").Value.Trim());
            Assert.Equal(new[] { "First Page at 1", "Last Page at 3" }, titles);
            using (var image = Image.FromFile(cover))
            {
                Assert.Equal(new Size(300, 400), image.Size);
            }

            const string saved = "<Bookmark><Title Page=\"2 \" Action=\"GoTo\">Mine</Title></Bookmark>";
            File.WriteAllText(bookmarks, saved);
            // Deleting the thumbnail makes the next Open wait until the second load has written it
            // again, so the check below runs after that load has finished.
            File.Delete(cover);
            Books.Open(book).Dispose();
            Assert.Equal(saved, File.ReadAllText(bookmarks));
        }

        [Fact]
        public void ABookWithoutATitleIsFiledUnderUnknown()
        {
            string book = Books.Make("Unknown", titled: false);
            using (var control = Books.Open(book))
            {
                Assert.Equal(Books.DataFile("Unknown", ".xml"), control.xmlFilePath);
                // The entry's BookmarkPath is the same path the control loaded its bookmarks from.
                Assert.Equal(control.xmlFilePath, control.GenerateEbookObj(book).BookmarkPath);
            }
        }

        [Fact]
        public void TheLibraryEntryHoldsTheBooksDataAndUnknownForWhatItLacks()
        {
            string book = Books.Make("Entry", "Pub House");
            using (var control = Books.Open(book))
            {
                Ebook entry = control.GenerateEbookObj(book);
                Assert.Equal(".epub", entry.Type);
                Assert.Equal("Entry", entry.Title);
                Assert.Equal("Ann Author", entry.Author);
                Assert.Equal("Pub House", entry.Publisher);
                Assert.Equal(book, entry.Path);
                // ImportDate is the time of the call, so it must parse in this format and be less
                // than a minute old.
                Assert.True(DateTime.Now - DateTime.ParseExact(entry.ImportDate, "yyyy/MM/dd HH:mm:ss", null) < TimeSpan.FromMinutes(1));
                Assert.Equal(0, entry.Rating);
                Assert.Equal(0, entry.CurrentPage);
                Assert.Equal(control.xmlFilePath, entry.BookmarkPath);
                Assert.Equal(3, entry.PageCount);

                // A different book, made without a publisher; GenerateEbookObj reads the path it
                // is given, not the book the control has open.
                Assert.Equal("Unknown", control.GenerateEbookObj(Books.Make("No Publisher")).Publisher);
            }
        }

        [Fact]
        public void ABookWithoutACoverHasNoThumbnail()
        {
            using (var control = Books.Open(Books.Make("Covered")))
            {
                // The coverless book makes the call throw, and no PNG is left behind.
                Assert.ThrowsAny<Exception>(() => control.GetPdfThumbnail(Books.Make("Coverless", cover: false), "Coverless.png"));
                Assert.False(File.Exists("Coverless.png"));
            }
        }
    }
}
