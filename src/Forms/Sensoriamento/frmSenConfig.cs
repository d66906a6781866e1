/*
 * Shows, in a property grid, the Dados object of the connected device whose code equals
 * Dispositivo, and saves it through that device's SalvarParametros. The device is looked up again
 * each time the form becomes visible, so a device connected later is picked up on the next show.
 * Closing by the user only hides the form, keeping the same instance for reuse.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Services;

namespace LanveVio.Forms.Sensoriamento
{
    /// <summary>
    /// Parâmetros do módulo conectado com o código Dispositivo, editados em uma grade de
    /// propriedades e gravados no seu arquivo .par por SalvarParametros.
    /// </summary>
    public class frmSenConfig : Form
    {
        public T_Code Dispositivo { get; set; } = T_Code.Sen;
        private IDispositivosService Disp;
        private PropertyGrid pgdParametros;

        public frmSenConfig()
        {
            this.Text = "Configuração Sensoriamento";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Size = new Size(520, 640);

            pgdParametros = new PropertyGrid { Dock = DockStyle.Fill };
            Button btnSalvar = new Button { Text = "Salvar", Dock = DockStyle.Bottom, Height = 36 };
            btnSalvar.Click += btnSalvar_Click;
            this.Controls.Add(pgdParametros);
            this.Controls.Add(btnSalvar);

            this.VisibleChanged += frmSenConfig_VisibleChanged;
            this.FormClosing += (s, e) =>
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    // Hiding raises VisibleChanged with Visible false, which returns early and
                    // leaves the grid as it was.
                    e.Cancel = true;
                    this.Visible = false;
                }
            };
        }

        private void frmSenConfig_VisibleChanged(object sender, EventArgs e)
        {
            if (!this.Visible) { return; }
            // Takes the first matching device. With none, the grid is cleared and Save does
            // nothing.
            Disp = Variaveis.DispositivosConectados.FirstOrDefault(x => x.Dispositivo == Dispositivo);
            pgdParametros.SelectedObject = Disp?.Dados;
        }

        private void btnSalvar_Click(object sender, EventArgs e)
        {
            if (Disp == null) { return; }
            Disp.SalvarParametros(Disp.Dados);
        }
    }
}
