/*
 * Makes small EPUB 3 books for the tests and opens them in the control. The static constructor
 * makes a new temporary folder the working directory, so each test run starts from empty data, and
 * the control's relative paths such as AeReaderData/Temp resolve there. Make writes a zip with
 * three reading-order pages and an optional title, publisher and cover; Open then blocks until the
 * control's background loading has written the cover thumbnail. The tests depend on that wait
 * before reading any file the control writes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Threading;
using CapstoneProjectAEReader.Business.E_book_Reader;
using Xunit;

// Mono's Windows Forms, over libgdiplus and cairo, crashes when controls are made on several threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Small EPUB 3 books made for the tests, in a folder that is the working directory.</summary>
    static class Books
    {
        static Books()
        {
            // A GUID in the folder name keeps runs apart, so files left by an earlier run are
            // never read.
            Environment.CurrentDirectory = Directory.CreateDirectory(
                Path.Combine(Path.GetTempPath(), "epubReaderControl-tests-" + Guid.NewGuid())).FullName;
        }

        public static string DataFile(string title, string extension)
        {
            // A relative path, as the control reports it in xmlFilePath; the tests compare the two
            // strings directly.
            return Path.Combine("AeReaderData", "Temp", title + extension);
        }

        /// <summary>
        /// The title serves as the file name, the identifier and, unless titled is false, the
        /// dc:title, so the data files of these books are named after their file names.
        /// </summary>
        public static string Make(string title, string publisher = null, bool cover = true, bool titled = true)
        {
            string path = Path.GetFullPath(title + ".epub");
            using (var zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
            {
                Write(zip, "mimetype", "application/epub+zip");
                Write(zip, "META-INF/container.xml", "<container version=\"1.0\" xmlns=\"urn:oasis:names:tc:opendocument:xmlns:container\"><rootfiles>"
                    + "<rootfile full-path=\"content.opf\" media-type=\"application/oebps-package+xml\"/></rootfiles></container>");
                // The spine lists p1 to p3, so the reading order has three documents and the book
                // three pages; the cover-image property marks the PNG that the reader library
                // returns as the cover.
                Write(zip, "content.opf", "<package xmlns=\"http://www.idpf.org/2007/opf\" version=\"3.0\" unique-identifier=\"id\">"
                    + "<metadata xmlns:dc=\"http://purl.org/dc/elements/1.1/\"><dc:identifier id=\"id\">" + title + "</dc:identifier>"
                    + (titled ? "<dc:title>" + title + "</dc:title>" : "") + "<dc:creator>Ann Author</dc:creator><dc:language>en</dc:language>"
                    + (publisher == null ? "" : "<dc:publisher>" + publisher + "</dc:publisher>") + "</metadata><manifest>"
                    + "<item id=\"nav\" href=\"nav.xhtml\" media-type=\"application/xhtml+xml\" properties=\"nav\"/>"
                    + (cover ? "<item id=\"cover\" href=\"cover.png\" media-type=\"image/png\" properties=\"cover-image\"/>" : "")
                    + "<item id=\"p1\" href=\"p1.xhtml\" media-type=\"application/xhtml+xml\"/>"
                    + "<item id=\"p2\" href=\"p2.xhtml\" media-type=\"application/xhtml+xml\"/>"
                    + "<item id=\"p3\" href=\"p3.xhtml\" media-type=\"application/xhtml+xml\"/></manifest>"
                    + "<spine><itemref idref=\"p1\"/><itemref idref=\"p2\"/><itemref idref=\"p3\"/></spine></package>");
                // EPUB 3 requires a navigation document, so the book has one with a single entry.
                Write(zip, "nav.xhtml", "<html xmlns=\"http://www.w3.org/1999/xhtml\" xmlns:epub=\"http://www.idpf.org/2007/ops\"><body>"
                    + "<nav epub:type=\"toc\"><ol><li><a href=\"p1.xhtml\">One</a></li></ol></nav></body></html>");
                for (int page = 1; page <= 3; page++)
                {
                    // Each page's body reads "Page N", and the body is the part the reader
                    // library's content keeps.
                    Write(zip, "p" + page + ".xhtml", "<html xmlns=\"http://www.w3.org/1999/xhtml\"><head><title>" + page
                        + "</title></head><body><p>Page " + page + "</p></body></html>");
                }
                if (cover)
                {
                    // A 60 by 80 image; OpenBookTests expects the thumbnail at 300 by 400, the
                    // same 3:4 ratio.
                    using (var image = new Bitmap(60, 80))
                    using (Stream entry = zip.CreateEntry("cover.png").Open())
                    {
                        image.Save(entry, ImageFormat.Png);
                    }
                }
            }
            return path;
        }

        private static void Write(ZipArchive zip, string name, string text)
        {
            // Disposing the writer closes the entry, which ZipArchive requires before the next
            // entry can be created.
            using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
            {
                writer.Write(text);
            }
        }

        /// <summary>Opens the book in the control and waits until its loading has written the cover thumbnail.</summary>
        public static epubReaderControl Open(string path)
        {
            var control = new epubReaderControl(path);
            // Loading the PNG proves it is there and complete; the image is disposed at once so
            // the file is not left locked.
            Eventually(() => Image.FromFile(DataFile(Path.GetFileNameWithoutExtension(path), ".png"))).Dispose();
            return control;
        }

        /// <summary>Retries a read until the files that the control writes in the background are there.</summary>
        private static T Eventually<T>(Func<T> read)
        {
            // Tries 0 to 199 are caught and followed by a 100 ms sleep, roughly 20 seconds in all;
            // at try 200 the filter is false and the exception reaches the test.
            for (int tries = 0; ; tries++)
            {
                try
                {
                    return read();
                }
                catch (Exception) when (tries < 200)
                {
                    Thread.Sleep(100);
                }
            }
        }
    }
}
