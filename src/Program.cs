using LanveVio.Forms;
using System;
using System.Windows.Forms;

namespace LanveVio
{
    internal static class Program
    {
        /// <summary>
        /// Ponto de entrada: abre a janela principal, onde as rotinas do sistema são iniciadas.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            frmInstancial.frmPrincipal = new frmPrincipal();
            Application.Run(frmInstancial.frmPrincipal);
        }
    }
}
