/*
 * Holds a book's library entry as settable properties with no logic of their own; the tests show
 * GenerateEbookObj filling them, with a freshly opened book at Rating 0 and CurrentPage 0.
 */
namespace CapstoneProjectAEReader.Entities.Models
{
    /// <summary>
    /// A book's entry in the reader's library.
    /// </summary>
    public class Ebook
    {
        public string Type { get; set; }
        public string Title { get; set; }
        public string Author { get; set; }
        public string Publisher { get; set; }
        public string Path { get; set; }
        /// <summary>
        /// Stored as text; the tests parse it with the format yyyy/MM/dd HH:mm:ss.
        /// </summary>
        public string ImportDate { get; set; }
        public int Rating { get; set; }
        public int CurrentPage { get; set; }
        public string BookmarkPath { get; set; }
        public int PageCount { get; set; }
    }
}
