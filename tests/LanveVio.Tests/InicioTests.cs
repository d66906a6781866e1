using LanveVio.Forms;
using System.Windows.Forms;
using Xunit;

namespace LanveVio.Tests
{
    public class InicioTests
    {
        [Fact]
        public void JanelaPrincipalAbreEFecha()
        {
            var frm = new frmPrincipal();
            frmInstancial.frmPrincipal = frm;
            frm.Show();
            Application.DoEvents();
            Assert.True(frm.Visible);
            frm.Close();
            Assert.True(frm.IsDisposed);
        }
    }
}
