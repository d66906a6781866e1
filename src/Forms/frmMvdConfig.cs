using System.Drawing;
using System.Windows.Forms;
using LanveVio.Forms.Direcional;
using LanveVio.Forms.Movimentacao;

namespace LanveVio.Forms
{
    /// <summary>
    /// Configuração do módulo Mvd (tração e direção): abre a configuração direcional e a de
    /// movimentação. As duas telas são criadas no primeiro clique, quando o módulo já está entre os
    /// dispositivos conectados, e depois só são escondidas e mostradas de novo.
    /// </summary>
    public class frmMvdConfig : Form
    {
        private frmDirConfig frmDir;
        private frmMovConfig frmMov;

        public frmMvdConfig()
        {
            this.Text = "Configuração Movimentação";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.ClientSize = new Size(320, 70);

            Button btnDirConfig = new Button { Text = "Direcional", Location = new Point(12, 12), Size = new Size(140, 45) };
            Button btnMovConfig = new Button { Text = "Movimentação", Location = new Point(168, 12), Size = new Size(140, 45) };
            btnDirConfig.Click += (s, e) =>
            {
                frmDir ??= new frmDirConfig();
                frmDir.Show();
                frmDir.BringToFront();
            };
            btnMovConfig.Click += (s, e) =>
            {
                frmMov ??= new frmMovConfig();
                frmMov.Show();
                frmMov.BringToFront();
            };
            this.Controls.Add(btnDirConfig);
            this.Controls.Add(btnMovConfig);

            // Fechar só esconde: DispositivosService mostra sempre a mesma instância.
            this.FormClosing += (s, e) =>
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    this.Visible = false;
                }
            };
        }
    }
}
