// Stand-in for mshtml, Internet Explorer's HTML document COM interfaces behind the WebBrowser. No interop
// package is served and there is no COM here: plain interfaces with just the members the control calls.
// getAttribute and the style-sheet collection's item return dynamic, as embedded interop types do.
using System.Collections;

namespace mshtml
{
    public interface HTMLDocument
    {
        IHTMLElement body { get; }
        IHTMLElement documentElement { get; }
        IHTMLWindow2 parentWindow { get; }
        IHTMLElement getElementById(string v);
        IHTMLElementCollection getElementsByTagName(string v);
    }

    public interface IHTMLDocument2
    {
        IHTMLStyleSheetsCollection styleSheets { get; }
        IHTMLSelectionObject selection { get; }
    }

    public interface IHTMLElement
    {
        string id { get; }
        int offsetTop { get; }
        IHTMLStyle style { get; }
        dynamic getAttribute(string strAttributeName);
    }

    public interface IHTMLElementCollection : IEnumerable
    {
    }

    public interface IHTMLStyle
    {
        object color { get; set; }
        string background { get; set; }
        object fontSize { get; set; }
        string fontFamily { get; set; }
    }

    public interface IHTMLWindow2
    {
        void scrollTo(int x, int y);
    }

    public interface IHTMLStyleSheetsCollection
    {
        dynamic item(object pvarIndex);
    }

    public interface IHTMLStyleSheet
    {
        int addRule(string bstrSelector, string bstrStyle, int lIndex);
    }

    public interface IHTMLSelectionObject
    {
        object createRange();
    }

    public interface IHTMLTxtRange
    {
        string text { get; }
    }
}
