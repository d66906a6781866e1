// Stand-in for Microsoft.Web.WebView2 (the WinForms browser control), built only where the build is
// not on Windows (see Stubs.csproj); the package itself is used on Windows. Under Mono the package's
// control answers each paint with user32's BeginPaint/EndPaint, which Mono lacks: the call throws,
// the paint is never done and comes back at once, so the window's message loop never idles. There
// is no Edge runtime here either. This control keeps the address it is given and shows nothing.
using System;
using System.Windows.Forms;

namespace Microsoft.Web.WebView2.Core
{
    // The program imports this namespace and uses none of its types.
    internal class CoreWebView2 { }
}

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control
    {
        public Uri Source { get; set; }
    }
}
