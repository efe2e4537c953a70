/*
 * Tests bookmark editing on the control against the stub TreeView. Each test loads the book's
 * bookmark file into a tree, then calls AddBookmark, UpdateBookmark or DeleteBookmark with
 * arguments built as if the user had selected an item. After each change the file is loaded again,
 * so the assertions check what the control wrote to disk rather than the tree it edited.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using CapstoneProjectAEReader.Business.E_book_Reader;
using Xunit;

namespace Tests
{
    public class BookmarkTests
    {
        /// <summary>
        /// The loaded tree has one top item, headed "Bookmark" in the tests, and each bookmark is
        /// one of its children; the cast fails if the tree is empty.
        /// </summary>
        private static TreeViewItem Root(TreeView tree)
        {
            return (TreeViewItem)tree.Items[0];
        }

        /// <summary>The event arguments of a WPF TreeView when the user selects this bookmark.</summary>
        private static RoutedPropertyChangedEventArgs<object> Selecting(TreeView tree, int index)
        {
            // The stub keeps only NewValue, so the old value is left null.
            return new RoutedPropertyChangedEventArgs<object>(null, Root(tree).Items[index]);
        }

        private static string[] Headers(epubReaderControl control, TreeView tree)
        {
            // Reloads from the file first, so the headers reflect the latest write.
            control.LoadBookmark(tree, control.xmlFilePath);
            var headers = new string[Root(tree).Items.Count];
            for (int i = 0; i < headers.Length; i++)
            {
                headers[i] = (string)((TreeViewItem)Root(tree).Items[i]).Header;
            }
            return headers;
        }

        [Fact]
        public void BookmarksAreReadAddedRenamedAndDeletedInTheBooksFile()
        {
            // Holds both kinds of quote, to check that such a title is written to the XML and read
            // back intact.
            const string quoted = "He said \"it's\"";
            var tree = new TreeView();
            using (var control = Books.Open(Books.Make("Marked")))
            {
                Assert.Equal(new[] { "First Page", "Last Page" }, Headers(control, tree));
                // The made book has three reading-order documents, so the default last bookmark
                // points at page 3.
                Assert.Equal("3", control.GetBookmarkPageNumber(Selecting(tree, 1), "Last Page"));

                control.AddBookmark(Selecting(tree, 0), "First Page", quoted, "2");
                // The new bookmark is appended after the existing ones under the root, not nested
                // under the selected item.
                Assert.Equal(new[] { "First Page", "Last Page", quoted }, Headers(control, tree));
                Assert.Equal("2", control.GetBookmarkPageNumber(Selecting(tree, 2), quoted));

                control.UpdateBookmark(Selecting(tree, 2), quoted, "Middle");
                Assert.Equal(new[] { "First Page", "Last Page", "Middle" }, Headers(control, tree));

                control.DeleteBookmark(Selecting(tree, 1), "Last Page");
                Assert.Equal(new[] { "First Page", "Middle" }, Headers(control, tree));
            }
        }

        [Fact]
        public void RenamingABookmarkKeepsTheBookmarksUnderIt()
        {
            var tree = new TreeView();
            using (var control = Books.Open(Books.Make("Nested")))
            {
                // Replaces the default file with one bookmark nested inside another; the Page
                // values end in a space, as the control writes them.
                File.WriteAllText(control.xmlFilePath, "<Bookmark>\n  <Title Page=\"1 \" Action=\"GoTo\">Chapter\n"
                    + "    <Title Page=\"2 \" Action=\"GoTo\">Section</Title>\n  </Title>\n</Bookmark>");
                Headers(control, tree);
                control.UpdateBookmark(Selecting(tree, 0), "Chapter", "Part");

                Assert.Equal(new[] { "Part" }, Headers(control, tree));
                // The renamed item still holds its child, so renaming changed only the title text.
                Assert.Equal("Section", ((TreeViewItem)((TreeViewItem)Root(tree).Items[0]).Items[0]).Header);
            }
        }

        [Fact]
        public void ASingleBookmarkIsAnItemUnderTheRoot()
        {
            var tree = new TreeView();
            using (var control = Books.Open(Books.Make("Single")))
            {
                Headers(control, tree);
                // Leaves the root with a single child, to check that one bookmark is still shown
                // as an item under the root.
                control.DeleteBookmark(Selecting(tree, 1), "Last Page");

                Assert.Equal(new[] { "First Page" }, Headers(control, tree));
                Assert.Equal("Bookmark", Root(tree).Header);
                Assert.Equal("1", control.GetBookmarkPageNumber(Selecting(tree, 0), "First Page"));
            }
        }

        [Fact]
        public void AMissingFileLeavesTheTreeAsItWas()
        {
            var tree = new TreeView();
            using (var control = Books.Open(Books.Make("Missing")))
            {
                Headers(control, tree);
                // The file does not exist, so the tree must keep the two items loaded just before.
                control.LoadBookmark(tree, "Nowhere.xml");
                Assert.Equal("Bookmark", Root(tree).Header);
                Assert.Equal(2, Root(tree).Items.Count);
            }
        }
    }
}
