using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Services;

namespace LanveVio.Forms.Atuador
{
    /// <summary>
    /// Parâmetros do módulo atuador conectado, editados em uma grade de
    /// propriedades e gravados no seu arquivo .par por SalvarParametros.
    /// </summary>
    public class frmAtuConfig : Form
    {
        private readonly T_Code Dispositivo = T_Code.Atu;
        private IDispositivosService Disp;
        private PropertyGrid pgdParametros;

        public frmAtuConfig()
        {
            this.Text = "Configuração Atuador";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Size = new Size(520, 640);

            pgdParametros = new PropertyGrid { Dock = DockStyle.Fill };
            Button btnSalvar = new Button { Text = "Salvar", Dock = DockStyle.Bottom, Height = 36 };
            btnSalvar.Click += btnSalvar_Click;
            this.Controls.Add(pgdParametros);
            this.Controls.Add(btnSalvar);

            this.VisibleChanged += frmAtuConfig_VisibleChanged;
            this.FormClosing += (s, e) =>
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    this.Visible = false;
                }
            };
        }

        private void frmAtuConfig_VisibleChanged(object sender, EventArgs e)
        {
            if (!this.Visible) { return; }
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
