using System;
using System.Drawing;
using System.Windows.Forms;

namespace LanveVio.Forms
{
    /// <summary>
    /// Janela principal: estado da conexão, joystick em uso, progresso da atualização de arquivos.
    /// </summary>
    public class frmPrincipal : Form
    {
        public Label lblStatusConexao = new Label { Location = new Point(12, 12), AutoSize = true };
        public ComboBox cmbJoysticks = new ComboBox { Location = new Point(12, 36), Width = 220, DropDownStyle = ComboBoxStyle.DropDownList };
        public Label lblProgressoAtualizacao = new Label { Location = new Point(250, 12), AutoSize = true };
        public ProgressBar pgbAtualizacaoArquivos = new ProgressBar { Location = new Point(250, 36), Width = 340 };

        public frmPrincipal()
        {
            Text = "LanveVio";
            ClientSize = new Size(620, 640);
            AutoScroll = true;
            Controls.AddRange(new Control[] { lblStatusConexao, cmbJoysticks, lblProgressoAtualizacao, pgbAtualizacaoArquivos });
        }
    }
}
