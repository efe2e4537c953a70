/*
 * Declares the members that a format-specific reader control implements: page navigation, zoom,
 * text selection and search, reading style, bookmarks, a cover thumbnail and the book's library
 * entry. The base is a Windows Forms UserControl, while the bookmark members take WPF tree types,
 * so the host passes in the WPF tree and its selection events. Each bookmark member reads and
 * writes an XML bookmark file that LoadBookmark shows in the tree.
 */
using CapstoneProjectAEReader.Entities.Models;
using System.Windows;

namespace IBook
{
    /// <summary>
    /// The reader control of one e-book format, as the reader program hosts it.
    /// </summary>
    public abstract class IBook : System.Windows.Forms.UserControl
    {
        public abstract string CheckLoading();
        public abstract string CheckCurrentPage();
        public abstract void DisplayNextPage();
        public abstract void DisplayPrevioudPage();
        public abstract void DisplayFirstPage();
        public abstract void DisplayLastPage();
        public abstract void ZoomIn();
        public abstract void ZoomOut();
        public abstract void GoToPage(int pageNumber);
        public abstract string GetSelectedText();
        /// <summary>
        /// The event arguments come from the tree's selection change; in the tests NewValue is the
        /// selected TreeViewItem and strSelectedItem is its header text.
        /// </summary>
        public abstract void AddBookmark(RoutedPropertyChangedEventArgs<object> e, string strSelectedItem, string strAddingItem, string strPageNumber);
        public abstract void DeleteBookmark(RoutedPropertyChangedEventArgs<object> e, string strSelectedItem);
        public abstract void UpdateBookmark(RoutedPropertyChangedEventArgs<object> e, string strSelectedItem, string strUpdateItem);
        public abstract void SearchContent(string content);
        /// <summary>
        /// Fills tvBookmark from the XML file at strXmlFilePath.
        /// </summary>
        public abstract void LoadBookmark(System.Windows.Controls.TreeView tvBookmark, string strXmlFilePath);
        public abstract void DisposeControl();
        public abstract void DisposeControl(bool disposing);
        public abstract string GetBookmarkPageNumber(RoutedPropertyChangedEventArgs<object> e, string strSelectedItem);
        /// <summary>
        /// Builds the entry from the book at filePath, which need not be the book the control has
        /// open.
        /// </summary>
        public abstract Ebook GenerateEbookObj(string filePath);
        public abstract void GetPdfThumbnail(string sourcePdfFilePath, string destinationPngFilePath);
        public abstract void SetReadingMode(int mode);
        public abstract void SetFontSize(int size);
        public abstract void SetFontType(string type);
    }
}
