// Stand-in for OpenTK.GLControl (OpenTK 2.0 WinForms control, namespace OpenTK): only the members LanveVio uses.
// A plain UserControl: it creates no GL context, raises Load/Paint/Resize/mouse events as any
// control does, and leaves all drawing to the caller's GL code.
using System.Windows.Forms;

namespace OpenTK
{
    public class GLControl : UserControl
    {
        /// <summary>Callers set this as on an embedded form; a control is never top level.</summary>
        public bool TopLevel
        {
            get => GetTopLevel();
            set => SetTopLevel(value);
        }

        /// <summary>Callers set this as on an embedded form; maps onto the control's border.</summary>
        public FormBorderStyle FormBorderStyle
        {
            get => BorderStyle == BorderStyle.None ? FormBorderStyle.None : FormBorderStyle.FixedSingle;
            set => BorderStyle = value == FormBorderStyle.None ? BorderStyle.None : BorderStyle.FixedSingle;
        }

        /// <summary>No GL context and so no back buffer: nothing to present.</summary>
        public void SwapBuffers() { }
    }
}
