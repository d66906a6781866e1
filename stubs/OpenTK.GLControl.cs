// Stand-in for OpenTK.GLControl (OpenTK 2.0 WinForms control, namespace OpenTK): only the members LanveVio uses.
// A plain UserControl that makes a GL context current on the UI thread, so the caller's GL code
// runs; the context belongs to a hidden OpenTK window, so what is drawn is not shown in the control.
using System.Windows.Forms;
using OpenTK.Graphics;

namespace OpenTK
{
    public class GLControl : UserControl
    {
        private static NativeWindow janela;
        private static GraphicsContext contexto;

        public GLControl()
        {
            if (contexto == null)
            {
                janela = new NativeWindow(1, 1, "", GameWindowFlags.Default, GraphicsMode.Default, DisplayDevice.Default) { Visible = false };
                contexto = new GraphicsContext(GraphicsMode.Default, janela.WindowInfo);
                contexto.MakeCurrent(janela.WindowInfo);
                contexto.LoadAll();
            }
        }

        public void SwapBuffers() => contexto.SwapBuffers();
    }
}
