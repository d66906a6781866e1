/*
 * Opens a new main window on the tests' UI thread, checks that it shows, and checks that closing
 * it disposes it and raises the program's closing flag. It then restores the shared main window
 * and the flag so later tests see them as before.
 */
using LanveVio.Forms;
using LanveVio.Models;
using System.Windows.Forms;
using Xunit;

namespace LanveVio.Tests
{
    public class InicioTests
    {
        [Fact]
        public void JanelaPrincipalAbreEFecha()
        {
            // Na thread de interface dos testes, que segue tratando mensagens depois do teste.
            TelasTests.NaUI(() =>
            {
                var anterior = frmInstancial.frmPrincipal;
                var frm = new frmPrincipal();
                frmInstancial.frmPrincipal = frm;
                try
                {
                    frm.Show();
                    Application.DoEvents();
                    Assert.True(frm.Visible);
                    frm.Close();
                    // Close on a form shown without ShowDialog disposes it in WinForms, so
                    // IsDisposed is already true here.
                    Assert.True(frm.IsDisposed);
                    Assert.True(Variaveis.Fechando);
                }
                finally
                {
                    frmInstancial.frmPrincipal = anterior;
                    Variaveis.Fechando = false;
                }
            });
        }
    }
}
