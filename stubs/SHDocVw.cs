// Stand-in for SHDocVw, Internet Explorer's WebBrowser COM interface behind the WebBrowser control's
// ActiveXInstance. No interop package is served and there is no COM here: just the members the control
// calls, with the real command values.
namespace SHDocVw
{
    public enum OLECMDID
    {
        OLECMDID_OPTICAL_ZOOM = 63
    }

    public enum OLECMDEXECOPT
    {
        OLECMDEXECOPT_DONTPROMPTUSER = 2
    }

    public interface WebBrowser
    {
        void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt, ref object pvaIn, ref object pvaOut);
    }
}
