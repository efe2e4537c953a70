/*
 * Shows an EPUB book in an embedded WebBrowser and handles paging, zoom, styling, find and a
 * bookmark tree for the host reader. The constructor starts a background load. DoLoading parses
 * the book, posts the HTML to the browser on the UI thread and records the page count. On first
 * open it also writes a default bookmark XML and a cover PNG under AeReaderData\Temp. When the
 * browser raises DocumentCompleted, the DOM, its hr elements and its style sheets are cached, and
 * the paging and styling methods need those fields. Pages are found through hr elements whose id
 * is "headpage" plus a number, and bookmark methods edit xDoc, filled by LoadBookmark, then save
 * it to xmlFilePath.
 */
using CapstoneProjectAEReader.Entities.Models;
using eBdb.EpubReader;
using IBook;
using mshtml;
using SHDocVw;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Windows.Media;
using System.Drawing.Imaging;
using Image = System.Drawing.Image;

namespace CapstoneProjectAEReader.Business.E_book_Reader
{
    public partial class epubReaderControl : IBook.IBook
    {
        /// <summary>
        /// Together with KEYEVENTF_KEYUP, these virtual-key codes let SearchContent synthesize
        /// Ctrl+F.
        /// </summary>
        public const int VK_LCONTROL = 0xA2; //Left Control key code
        public const int F = 0x46;           //F key code

        /// <summary>
        /// Win32 keybd_event injects a key press or, with the key-up flag in dwFlags, a key release
        /// into the input stream of the focused window.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

        /// <summary>
        /// Set by DoLoading from epub.epubPage; it is the upper bound used by next-page, go-to-page
        /// and last-page.
        /// </summary>
        int totalPage = 0;
        /// <summary>
        /// Holds the page number without the "headpage" prefix, so "0" before any paging;
        /// DisplayNextPage and DisplayPrevioudPage run int.Parse on it, so it must stay numeric.
        /// </summary>
        string currentPage = "0";
        /// <summary>
        /// Returned by CheckLoading; it changes from "Loading" to "Done" only in the
        /// DocumentCompleted handler.
        /// </summary>
        string progress = "Loading";
        private HTMLDocument HTMLDoc;
        /// <summary>
        /// Stays null until DocumentCompleted, which is how most paging methods detect that no
        /// document is loaded yet.
        /// </summary>
        private IHTMLElementCollection HrElementCollection;
        /// <summary>
        /// Caches the last page's hr element after DisplayLastPage first finds it; DoLoading resets
        /// it so a new document is searched again.
        /// </summary>
        private IHTMLElement lastPageMarker = null;
        private string fileLocation;
        /// <summary>
        /// Created and filled by LoadBookmark; AddBookmark, DeleteBookmark, UpdateBookmark and
        /// GetBookmarkPageNumber query it, so LoadBookmark must run first.
        /// </summary>
        public XmlDocument xDoc = null;
        public string xmlFilePath;
        private IHTMLDocument2 HTMLDoc2;
        private IHTMLStyleSheetsCollection styleSheets;
        /// <summary>
        /// Browser zoom in percent; it is 0 until DocumentCompleted sets it to 100.
        /// </summary>
        int zoomFactor = 0;
        /// <summary>
        /// The UI thread's context, captured in startEPUBLoading so the worker thread can hand HTML
        /// to the WebBrowser control.
        /// </summary>
        private SynchronizationContext uiContext;

        /// <summary>
        /// InitializeComponent must run first because DoLoading posts to epubReader, and
        /// fileLocation must be set before loading starts because the worker reads it.
        /// </summary>
        public epubReaderControl(string strFileName)
        {
            InitializeComponent();
            fileLocation = strFileName;
            startEPUBLoading();
        }

        /// <summary>
        /// Runs after DoLoading's posted DocumentText assignment finishes rendering, and caches the
        /// DOM pieces that every paging and styling call uses.
        /// </summary>
        private void epubReader_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            HTMLDoc = (HTMLDocument)epubReader.Document.DomDocument;
            HrElementCollection = HTMLDoc.getElementsByTagName("hr");
            this.HTMLDoc2 = (mshtml.IHTMLDocument2)epubReader.Document.DomDocument;
            this.styleSheets = this.HTMLDoc2.styleSheets;
            zoomFactor = 100;
            progress = "Done";
        }

        /// <summary>
        /// Colours the body inline and appends a paragraph rule to the first style sheet; the
        /// !important flag lets it override paragraph colours from the book's own CSS. Each call
        /// appends another rule, because index -1 adds at the end.
        /// </summary>
        public void ChangeDayNight()
        {
            HTMLDoc.body.style.color = "white";
            HTMLDoc.body.style.background = "black";
            // The paragraph rule is added only when the document returns a first style sheet;
            // otherwise only the inline body style changes.
            if (this.styleSheets.item(0) != null)
            {
                IHTMLStyleSheet styleSheet = this.styleSheets.item(0);
                styleSheet.addRule("p", "color:white !important", -1);
            }
        }

        /// <summary>
        /// Body and paragraph styles are set separately, so text inside p elements takes the rule's
        /// 24pt Arial while other body text takes the inline family.
        /// </summary>
        public void SetFontFromSetting()
        {
            HTMLDoc.body.style.fontSize = 24;
            HTMLDoc.body.style.fontFamily = "Gabriola";
            if (this.styleSheets.item(0) != null)
            {
                IHTMLStyleSheet styleSheet = this.styleSheets.item(0);
                styleSheet.addRule("p", "font-size:24pt !important", -1);
                styleSheet.addRule("p", "font-family:Arial !important;", -1);
            }
        }

        private void DoLoading(object sender, DoWorkEventArgs e)
        {
            // Runs on a BackgroundWorker thread started by the constructor, so the page is handed to
            // the WebBrowser on the UI thread; CheckLoading stays "Loading" until DocumentCompleted
            // fires.
            Epub epub = new Epub(fileLocation);
            // Besides returning the HTML, this call fills epubPage, which is read a few lines
            // below.
            string html = epub.GetContentAsHtml();

            // Post only queues the assignment, so the rest of this method goes on without waiting;
            // totalPage and xmlFilePath may be set before or after the document renders.
            uiContext.Post(state => epubReader.DocumentText = html, null);
            lastPageMarker = null;
            totalPage = epub.epubPage;
            string xmlFile;
            //export bookmark to xml
            string epubTitle = "Unknown";
            // When the first title is missing, the name falls back to "Unknown", so untitled books
            // share one bookmark file and one cover file.
            if (epub.Title.Count > 0 && epub.Title[0] != null) { epubTitle = ToFileName(epub.Title[0]); }
            xmlFile = epubTitle + ".xml";
            string folderPath = Path.Combine("AeReaderData", "Temp");
            // Relative paths resolve against the process's current working directory, not the
            // book's folder.
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            xmlFilePath = Path.Combine(folderPath, xmlFile);  //AeReaderData\\Temp\\epubTitle.xml

            // An existing file is kept, so bookmarks added in earlier sessions survive reopening
            // the book.
            if (!File.Exists(xmlFilePath))
            {
                ExportBookmarksToXml(fileLocation, xmlFilePath);
            }

            //export cover image to png
            string destinationPngFilePath = Path.Combine(folderPath, epubTitle + ".png");
            // The cover is created only once; an exception from GetPdfThumbnail ends DoLoading
            // after the bookmark file has been written.
            if (!File.Exists(destinationPngFilePath))
            {
                GetPdfThumbnail(fileLocation, destinationPngFilePath);
            }
        }

        /// <summary>
        /// Callers poll this method until it returns "Done".
        /// </summary>
        public override string CheckLoading()
        {
            return progress;
        }

        /// <summary>
        /// Must be called on the UI thread so that SynchronizationContext.Current is the UI
        /// context. The context is captured before RunWorkerAsync because the worker uses it.
        /// </summary>
        public void startEPUBLoading()
        {
            uiContext = SynchronizationContext.Current;
            BackgroundWorker bg = new BackgroundWorker();
            bg.DoWork += new DoWorkEventHandler(DoLoading);
            bg.RunWorkerAsync();
        }

        /// <summary>
        ///  https://stackoverflow.com/questions/10839914/webbrowser-document-scroll-position
        /// </summary>
        /// <returns> Current page number </returns>
        public override string CheckCurrentPage()
        {
            // Before DocumentCompleted, this returns "NaN" instead of a number.
            if (HrElementCollection != null)
            {

                // Picks the hr marker whose top is closest at or above the scroll position; with
                // equal distances the later marker wins because of <=. The book's own hr elements
                // are skipped.
                int position = HTMLDoc.documentElement.getAttribute("scrollTop");
                int ItemPosition = 0;
                int diff = 0;
                int nearestDiff = int.MaxValue;

                foreach (IHTMLElement hr in HrElementCollection)
                {
                    ItemPosition = hr.offsetTop;
                    // Example: scrollTop 500 with markers headpage1 at 0, headpage2 at 450 and
                    // headpage3 at 900 gives diffs 500, 50 and -400. headpage2 is picked, and
                    // Substring(8) strips the eight-letter prefix to give "2".
                    diff = position - ItemPosition;

                    if (diff >= 0 && diff <= nearestDiff && hr.id != null && hr.id.StartsWith("headpage"))
                    {
                        nearestDiff = diff;
                        currentPage = hr.id;
                        currentPage = currentPage.Substring(8);
                    }
                }
                // If no marker lies at or above the scroll position, the previous currentPage is
                // returned unchanged.
                return currentPage;
            }
            else
            {
                return "NaN";
            }
        }

        public override void DisplayNextPage()
        {
            // Starting from the initial "0", the first call moves to page 1.
            int pageNo = int.Parse(currentPage);
            int position = 0;

            if (HrElementCollection != null)
            {
                // totalPage is the upper bound; at the last page this does nothing.
                if (pageNo < totalPage)
                {
                    pageNo++;
                    // The number advances even when no matching marker exists, so currentPage and
                    // the scroll position can drift apart.
                    currentPage = (pageNo).ToString();
                    string ID = "headpage" + currentPage;

                    var element = HTMLDoc.getElementById(ID);

                    if (element != null)
                    {
                        // The 10-pixel offset leaves the scroll just below the marker, so
                        // CheckCurrentPage, which picks markers at or above scrollTop, reports
                        // this page; a marker at 900 scrolls to 910, giving a diff of 10.
                        position = element.offsetTop + 10;  //foot to head
                        HTMLDoc.parentWindow.scrollTo(0, position);
                    }

                }

            }
        }

        public override void DisplayPrevioudPage()
        {
            int pageNo = int.Parse(currentPage);
            int position = 0;

            if (HrElementCollection != null)
            {
                // From page 1 this moves to 0. If no headpage0 element exists, only currentPage
                // changes, and at 0 the call does nothing.
                if (pageNo >= 1)
                {
                    pageNo--;
                    currentPage = (pageNo).ToString();
                    string ID = "headpage" + currentPage;
                    var element = HTMLDoc.getElementById(ID);

                    if (element != null)
                    {
                        position = element.offsetTop + 10;  //foot to head
                        HTMLDoc.parentWindow.scrollTo(0, position);
                    }
                }

            }
        }

        public override void DisplayFirstPage()
        {
            if (HrElementCollection != null)
            {
                // The id is compared through getAttribute in a scan, not looked up with
                // getElementById. If headpage1 is absent, nothing scrolls and currentPage stays as
                // it was.
                foreach (IHTMLElement hr in HrElementCollection)
                {
                    string gettingId = hr.getAttribute("id");
                    if (gettingId == "headpage1")
                    {
                        int position = hr.offsetTop + 10;
                        HTMLDoc.parentWindow.scrollTo(0, position);
                        currentPage = "1";
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// HrElementCollection is iterated directly in the first branch, so this needs
        /// DocumentCompleted to have run. The first successful call caches the marker, and later
        /// calls reuse it without searching.
        /// </summary>
        public override void DisplayLastPage()
        {
            if (lastPageMarker == null)
            {
                string ID = "headpage" + totalPage;
                foreach (IHTMLElement hr in HrElementCollection)
                {
                    string gettingId = hr.getAttribute("id");
                    if (gettingId == ID)
                    {
                        lastPageMarker = hr;
                        int position = lastPageMarker.offsetTop + 10;
                        HTMLDoc.parentWindow.scrollTo(0, position);
                        currentPage = (totalPage).ToString();
                        break;
                    }
                }
            }
            else
            {
                int position = lastPageMarker.offsetTop + 10;
                HTMLDoc.parentWindow.scrollTo(0, position);
                currentPage = (totalPage).ToString();
            }

        }
        public override void ZoomIn()
        {
            // Zoom moves in steps of 20 and stays between 20 and 300: from 280 one more step gives
            // 300, after which only the message shows.
            if (zoomFactor <= 280)
            {
                zoomFactor += 20;
                object obj = zoomFactor;
                object nothing = IntPtr.Zero;
                // ExecWB with OLECMDID_OPTICAL_ZOOM takes the percentage in the input argument and
                // scales the whole page, images included.
                SHDocVw.WebBrowser wb = (SHDocVw.WebBrowser)(epubReader.ActiveXInstance);
                wb.ExecWB(SHDocVw.OLECMDID.OLECMDID_OPTICAL_ZOOM, SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref obj, ref nothing);
            }
            else
            {
                System.Windows.MessageBox.Show("Maximum Zoom Out!!!");
            }
        }

        public override void ZoomOut()
        {
            // At 40 one more step gives 20; from 20 down only the message shows.
            if (zoomFactor > 20)
            {
                zoomFactor -= 20;
                object obj = zoomFactor;
                object nothing = IntPtr.Zero;
                SHDocVw.WebBrowser wb = (SHDocVw.WebBrowser)(epubReader.ActiveXInstance);
                wb.ExecWB(SHDocVw.OLECMDID.OLECMDID_OPTICAL_ZOOM, SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref obj, ref nothing);
            }
            else
            {
                System.Windows.MessageBox.Show("Minimum Zoom Out !!!");
            }
        }

        public override void GoToPage(int pageNumber)
        {
            // Any exception in the block, including one from the DOM calls, shows the same
            // positive-integer message.
            try
            {
                int pageNo = pageNumber;
                int position = 0;

                // Pages 0 through totalPage are accepted; the page number is stored even if no
                // matching marker exists.
                if (HrElementCollection != null && pageNo >= 0 && pageNo <= totalPage)
                {
                    currentPage = (pageNo).ToString();
                    string ID = "headpage" + currentPage;
                    var element = HTMLDoc.getElementById(ID);

                    if (element != null)
                    {
                        position = element.offsetTop + 10;  //foot to head
                        HTMLDoc.parentWindow.scrollTo(0, position);
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show("Page doesn't exist !!!");
                }
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Please input positive integer !!!");
            }
        }

        /// <summary>
        /// Returns null when the document gives no selection object or the range is not a text
        /// range, and shows a message only in the first case.
        /// </summary>
        public override string GetSelectedText()
        {
            string selectedText = null;

            IHTMLDocument2 selectedTextdoc = epubReader.Document.DomDocument as IHTMLDocument2;
            IHTMLSelectionObject selectedTextObject = selectedTextdoc.selection;

            if (selectedTextObject != null)
            {
                IHTMLTxtRange selectedTextRange = selectedTextObject.createRange() as IHTMLTxtRange;
                if (selectedTextRange != null)
                {
                    selectedText = selectedTextRange.text;
                }
            }
            else
            {
                System.Windows.MessageBox.Show("Please select text first !!");
            }
            return selectedText;
        }

        /// <summary>
        /// Builds the XPath by depth: one "Title/" step per TreeViewItem ancestor, then the
        /// trailing slash is dropped and a text predicate added. A top-level bookmark has only the
        /// root tree item above it, giving "/Bookmark/Title[contains(text(),'Ch 1')]".
        /// </summary>
        public override void AddBookmark(RoutedPropertyChangedEventArgs<object> e, string strSelectedItem, string strAddingItem, string strPageNumber)
        {
            string newXpath = "/Bookmark/";


            Stack<TreeViewItem> treeViewItemStack = GetNodeParent(e.NewValue as UIElement);

            foreach (TreeViewItem node in treeViewItemStack)
            {
                newXpath += "Title/";
            }
            newXpath = newXpath.Substring(0, newXpath.Length - 1);
            newXpath = newXpath + "[contains(text()," + ToXPathLiteral(strSelectedItem.Trim()) + ")]";

            // contains() matches substrings, and SelectSingleNode returns the first match in
            // document order, so a shorter name can select a different bookmark at the same depth.
            var selectedBookmark = xDoc.SelectSingleNode(newXpath);
            if (selectedBookmark != null)
            {
                // The new bookmark becomes the last sibling of the selected one, not its child.
                var newBookmark = xDoc.CreateElement("Title");
                newBookmark.InnerText = strAddingItem;
                // The trailing space is required, because GetBookmarkPageNumber cuts the value at
                // the first space.
                newBookmark.SetAttribute("Page", strPageNumber + " "); //foot@head page -> page mark at head, need to plus
                newBookmark.SetAttribute("Action", "GoTo");
                selectedBookmark.ParentNode.AppendChild(newBookmark);
            }
            // The file is saved even when no node matched.
            xDoc.Save(xmlFilePath);
        }

        public override void DeleteBookmark(RoutedPropertyChangedEventArgs<object> e, string strSelectedItem)
        {
            string newXpath = "/Bookmark/";

            Stack<TreeViewItem> treeViewItemStack = GetNodeParent(e.NewValue as UIElement);

            foreach (TreeViewItem node in treeViewItemStack)
            {
                newXpath += "Title/";
            }
            newXpath = newXpath.Substring(0, newXpath.Length - 1);
            newXpath = newXpath + "[contains(text()," + ToXPathLiteral(strSelectedItem.Trim()) + ")]";

            var selectedBookmark = xDoc.SelectSingleNode(newXpath);
            if (selectedBookmark != null)
            {
                // Removing the node also removes every bookmark nested under it.
                selectedBookmark.ParentNode.RemoveChild(selectedBookmark);
            }
            xDoc.Save(xmlFilePath);
        }

        public override void UpdateBookmark(RoutedPropertyChangedEventArgs<object> e, string strSelectedItem, string strUpdateItem)
        {
            string newXpath = "/Bookmark/";

            Stack<TreeViewItem> treeViewItemStack = GetNodeParent(e.NewValue as UIElement);

            foreach (TreeViewItem node in treeViewItemStack)
            {
                newXpath += "Title/";
            }
            newXpath = newXpath.Substring(0, newXpath.Length - 1);
            newXpath = newXpath + "[contains(text()," + ToXPathLiteral(strSelectedItem.Trim()) + ")]";

            var selectedBookmark = xDoc.SelectSingleNode(newXpath);
            if (selectedBookmark != null)
            {
                // Only the node's own text is renamed, keeping the whitespace around it; nested Title
                // children and their attributes stay.
                var text = selectedBookmark.SelectSingleNode("text()");
                // Example: text "\n  Ch 1\n" becomes "\n  Intro\n" when renamed to "Intro".
                text.Value = text.Value.Replace(text.Value.Trim(), strUpdateItem);
            }
            xDoc.Save(xmlFilePath);
        }

        /// <summary>
        /// Focuses the browser, then presses left Ctrl and F and releases them in reverse order, so
        /// the control receives Ctrl+F and opens its own find dialog.
        /// </summary>
        public override void SearchContent(string content)
        {
            epubReader.Focus();
            keybd_event(VK_LCONTROL, 0, 0, 0);
            keybd_event(F, 0, 0, 0);
            keybd_event(F, 0, KEYEVENTF_KEYUP, 0);
            keybd_event(VK_LCONTROL, 0, KEYEVENTF_KEYUP, 0);
        }
        /// <summary>
        /// The tree's root item is headed with the document element's name, and addTreeNode fills
        /// it recursively. Errors are swallowed. If Load fails, xDoc is left as a new empty
        /// document and the tree is not cleared, because Clear comes after Load.
        /// </summary>
        public override void LoadBookmark(System.Windows.Controls.TreeView tvBookmark, string strXmlFilePath)
        {
            try
            {
                xDoc = new XmlDocument();

                xDoc.Load(strXmlFilePath);

                tvBookmark.Items.Clear();

                TreeViewItem item = new TreeViewItem();
                item.Header = xDoc.DocumentElement.Name;
                tvBookmark.Items.Add(item);

                addTreeNode(xDoc.DocumentElement, item);
                foreach (TreeViewItem treeItem in tvBookmark.Items)
                    treeItem.IsExpanded = true;
            }
            catch (System.Exception)
            {
            }
        }

        public override void DisposeControl()
        {
        }
        public override void DisposeControl(bool disposing)
        {
        }

        /// <summary>
        /// Uses the same depth-based XPath as AddBookmark and returns the Page value up to its
        /// first space, so "12 " gives "12". It returns an empty string when no bookmark or
        /// attribute matches.
        /// </summary>
        public override string GetBookmarkPageNumber(RoutedPropertyChangedEventArgs<object> e, string strSelectedItem)
        {
            string strPageNumber = "";
            string newXpath = "/Bookmark/";

            Stack<TreeViewItem> treeViewItemStack = GetNodeParent(e.NewValue as UIElement);

            foreach (TreeViewItem node in treeViewItemStack)
            {
                newXpath += "Title/";
            }
            newXpath = newXpath.Substring(0, newXpath.Length - 1);
            newXpath = newXpath + "[contains(text()," + ToXPathLiteral(strSelectedItem.Trim()) + ")]";

            var selectedBookmark = xDoc.SelectSingleNode(newXpath);
            if (selectedBookmark != null)
            {

                var attribute = selectedBookmark.Attributes["Page"];
                if (attribute != null)
                {
                    string attributes = attribute.Value;
                    // A Page value with no space makes IndexOf return -1, and Substring then
                    // throws ArgumentOutOfRangeException.
                    attributes = attributes.Substring(0, attributes.IndexOf(" "));
                    if (attributes != null)
                    {
                        strPageNumber = attributes;
                    }
                }
            }
            return strPageNumber;
        }

        /// <summary>
        /// Each character the platform forbids in file names becomes '_', so "Part 1/2" gives "Part
        /// 1_2".
        /// </summary>
        private static string ToFileName(string title)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                title = title.Replace(c, '_');
            }
            return title;
        }

        /// <summary>
        /// Picks single quotes, then double quotes, then a concat() when the text has both kinds.
        /// For example, It's "x" becomes concat('It',"'",'s "x"').
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            if (!value.Contains("'"))
            {
                return "'" + value + "'";
            }
            if (!value.Contains("\""))
            {
                return "\"" + value + "\"";
            }
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// Writes a root Bookmark element with "First Page" pointing to 1 and "Last Page" pointing
        /// to the book's page count, both with a trailing space. Errors are swallowed, so no file
        /// may be written, and DoLoading tries again on the next open.
        /// </summary>
        public static void ExportBookmarksToXml(string SourceEpubPath, string xmlOutputPath, string Password = "")
        {
            try
            {
                Epub epub = new Epub(SourceEpubPath);
                epub.GetContentAsHtml(); // fills epubPage
                int totalPage = epub.epubPage;

                XmlDocument doc = new XmlDocument();
                XmlNode bookmark = doc.AppendChild(doc.CreateElement("Bookmark"));

                var title1 = doc.CreateElement("Title");
                title1.InnerText = "First Page";
                title1.SetAttribute("Page", "1 ");
                title1.SetAttribute("Action", "GoTo");
                bookmark.AppendChild(title1);

                var title2 = doc.CreateElement("Title");
                title2.InnerText = "Last Page";
                title2.SetAttribute("Page", (totalPage).ToString() + " "); //foot@head page -> page mark at head, need to plus
                title2.SetAttribute("Action", "GoTo");
                bookmark.AppendChild(title2);

                XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", null, null);
                dec.Encoding = "ISO-8859-1";
                dec.Standalone = "yes";
                doc.Save(xmlOutputPath);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The dwFlags value for a key release in keybd_event; 0 means a key press.
        /// </summary>
        const int KEYEVENTF_KEYUP = 2;

        /// <summary>
        /// Converts XML into tree items. Each child of the Bookmark root gets an item. Under other
        /// nodes with several children, child 0, the node's own text, is skipped, so item i-1 pairs
        /// with child i. A node with a single child takes that child's text as its header, and a
        /// node with no children takes its markup.
        /// </summary>
        private void addTreeNode(XmlNode xmlNode, TreeViewItem treeNode)
        {

            XmlNode xNode;
            TreeViewItem tNode;
            XmlNodeList xNodeList;
            string nodeText;
            if (xmlNode.HasChildNodes)
            {
                xNodeList = xmlNode.ChildNodes;

                if (xNodeList.Count > 1 || xmlNode.Name.Equals("Bookmark"))
                {
                    if (xmlNode.Name.Equals("Bookmark"))
                    {
                        for (int i = 0; i <= xNodeList.Count - 1; i++)
                        {
                            xNode = xmlNode.ChildNodes[i];

                            nodeText = xNode.InnerText;
                            if (nodeText.Contains("\n"))
                            {
                                // InnerText also contains nested titles' text, so only the part
                                // before the first newline is kept as the header.
                                nodeText = xNode.InnerText.Substring(0, xNode.InnerText.IndexOf("\n"));
                            }
                            treeNode.Items.Add(new TreeViewItem() { Header = nodeText.Trim() });
                            tNode = treeNode.Items[i] as TreeViewItem;
                            addTreeNode(xNode, tNode);

                        }
                    }
                    else
                    {
                        for (int i = 1; i <= xNodeList.Count - 1; i++)
                        {
                            xNode = xmlNode.ChildNodes[i];

                            nodeText = xNode.InnerText;
                            if (nodeText.Contains("\n"))
                            {
                                nodeText = xNode.InnerText.Substring(0, xNode.InnerText.IndexOf("\n"));
                            }
                            treeNode.Items.Add(new TreeViewItem() { Header = nodeText.Trim() });
                            tNode = treeNode.Items[i - 1] as TreeViewItem;
                            addTreeNode(xNode, tNode);
                        }
                    }


                }
                else
                {
                    xNode = xmlNode.ChildNodes[0];
                    treeNode.Header = xNode.InnerText.Trim();
                }

            }
            else
            {
                treeNode.Header = xmlNode.OuterXml.Trim();
            }
        }

        /// <summary>
        /// Walks up the visual tree and pushes every TreeViewItem above the element, excluding the
        /// element itself. The bookmark methods use only the count, as the nesting depth.
        /// </summary>
        public static Stack<TreeViewItem> GetNodeParent(UIElement element)
        {
            Stack<TreeViewItem> ancestors = new Stack<TreeViewItem>();

            TreeViewItem parent = element as TreeViewItem;

            while (element != null)
            {
                element = VisualTreeHelper.GetParent(element) as UIElement;
                parent = element as TreeViewItem;

                if (parent != null)
                    ancestors.Push(parent);
            }
            return ancestors;
        }

        public override Ebook GenerateEbookObj(string filePath)
        {
            Ebook ebook = new Ebook();
            var fi = new FileInfo(filePath);
            // The Type field is set only for a .epub extension, compared without regard to case.
            if (fi.Extension.Equals(".epub", StringComparison.InvariantCultureIgnoreCase))
            {
                ebook.Type = ".epub";
            }
            var epub = new Epub(filePath);
            epub.GetContentAsHtml(); // fills epubPage
            ebook.Title = "Unknown";
            ebook.Author = "Unknown";
            ebook.Publisher = "Unknown";
            if (epub.Title.Count > 0)
                ebook.Title = epub.Title[0];
            if (epub.Creator.Count > 0)
                ebook.Author = epub.Creator[0];
            if (epub.Publisher.Count > 0)
                ebook.Publisher = epub.Publisher[0];
            ebook.Path = filePath;
            // The sortable format gives, for example, "2023/01/05 14:30:00".
            ebook.ImportDate = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            ebook.Rating = 0;
            ebook.CurrentPage = 0;
            // This matches the path DoLoading builds when the book has a first title.
            ebook.BookmarkPath = Path.Combine("AeReaderData", "Temp", ToFileName(ebook.Title) + ".xml");
            ebook.PageCount = epub.epubPage;
            return ebook;
        }

        /// <summary>
        /// Decodes the base64 cover that GetContentAsHtml fills, scales it to exactly 300 by 400
        /// pixels whatever its aspect ratio, and saves it as PNG. Any failure is rethrown to the
        /// caller.
        /// </summary>
        public override void GetPdfThumbnail(string sourcePdfFilePath, string destinationPngFilePath)
        {
            try
            {
                var epub = new Epub(sourcePdfFilePath);
                epub.GetContentAsHtml(); // fills coverBase64
                byte[] imageBytes = Convert.FromBase64String(epub.coverBase64);
                var ms = new MemoryStream(imageBytes, 0, imageBytes.Length);
                ms.Write(imageBytes, 0, imageBytes.Length);
                var image = Image.FromStream(ms, true);
                var thumbnail = image.GetThumbnailImage(300, 400, null, IntPtr.Zero);
                thumbnail.Save(destinationPngFilePath, ImageFormat.Png);
                thumbnail.Dispose();
                image.Dispose();
                ms.Dispose();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Applies the same white-on-black body style and paragraph rule as ChangeDayNight.
        /// </summary>
        public override void SetReadingMode(int mode)
        {
            HTMLDoc.body.style.color = "white";
            HTMLDoc.body.style.background = "black";
            if (this.styleSheets.item(0) != null)
            {
                IHTMLStyleSheet styleSheet = this.styleSheets.item(0);
                styleSheet.addRule("p", "color:white !important", -1);
            }

        }
        /// <summary>
        /// Example: size 18 gives the body font size 18 and appends "font-size:18pt !important" for
        /// paragraphs.
        /// </summary>
        public override void SetFontSize(int size)
        {
            HTMLDoc.body.style.fontSize = size;
            if (this.styleSheets.item(0) != null)
            {
                IHTMLStyleSheet styleSheet = this.styleSheets.item(0);
                styleSheet.addRule("p", string.Format("font-size:{0}pt !important", size), -1);
            }
        }
        public override void SetFontType(string type)
        {
            // The family string goes into both the inline style and the CSS rule exactly as given.
            HTMLDoc.body.style.fontFamily = type;

            if (this.styleSheets.item(0) != null)
            {
                IHTMLStyleSheet styleSheet = this.styleSheets.item(0);
                styleSheet.addRule("p", $"font-family:{type} !important;", -1);
            }
        }
    }
}
