using System.Drawing;
using System.Windows.Forms;

namespace LanveVio.Forms
{
    /// <summary>
    /// Instâncias únicas das janelas que os serviços atualizam de qualquer thread.
    /// </summary>
    public static class frmInstancial
    {
        public static frmPrincipal frmPrincipal { get; set; }
        public static frmIHM frmIHM { get; set; } = new frmIHM();
        public static frmJoystick frmJoystick { get; set; } = new frmJoystick();
    }

    /// <summary>
    /// Painel do operador: estado da conexão e progresso da atualização de arquivos.
    /// </summary>
    public class frmIHM : Form
    {
        public Label lblStatus = new Label { Location = new Point(12, 12), AutoSize = true };
        public Label lblProgressoAtualizacao = new Label { Location = new Point(12, 40), AutoSize = true };
        public ProgressBar pgbAtualizacaoArquivos = new ProgressBar { Location = new Point(12, 64), Width = 360 };

        public frmIHM()
        {
            Text = "IHM";
            Controls.AddRange(new Control[] { lblStatus, lblProgressoAtualizacao, pgbAtualizacaoArquivos });
        }
    }

    /// <summary>
    /// Mostra o joystick em uso e as mensagens do seu console.
    /// </summary>
    public class frmJoystick : Form
    {
        public Label lblDispositivo = new Label { Location = new Point(12, 12), AutoSize = true };
        public Label lblConsole = new Label { Location = new Point(12, 40), AutoSize = true };

        public frmJoystick()
        {
            Text = "Joystick";
            Controls.AddRange(new Control[] { lblDispositivo, lblConsole });
        }
    }
}
