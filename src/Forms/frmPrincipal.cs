/*
 * Main window. On load it starts the Redis, MQTT, queue, versioning, Wi-Fi, camera, joystick and
 * operator routines. It then scans for devices at once and again on each 5-second timer tick. A
 * scan runs the serial USB port sweep, then adds a box for each connected device that lacks one
 * and refreshes the connection label in each box. Screen buttons come from a table of text and
 * factory pairs, and closing sets Variaveis.Fechando and stops the timer.
 */
using LanveVio.Forms.IHM;
using LanveVio.Forms.Operacoes;
using LanveVio.Forms.Sensoriamento;
using LanveVio.Forms.Simuladores;
using LanveVio.Models;
using LanveVio.Services;
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace LanveVio.Forms
{
    /// <summary>
    /// Janela principal: inicia as rotinas do sistema, varre os dispositivos conectados, mostra o
    /// quadro de cada um e abre as telas.
    /// </summary>
    public class frmPrincipal : Form
    {
        public Label lblStatusConexao = new Label { Location = new Point(12, 12), Size = new Size(230, 20) };
        public ComboBox cmbJoysticks = new ComboBox { Location = new Point(12, 36), Width = 220, DropDownStyle = ComboBoxStyle.DropDownList };
        public Label lblProgressoAtualizacao = new Label { Location = new Point(250, 12), AutoSize = true };
        public ProgressBar pgbAtualizacaoArquivos = new ProgressBar { Location = new Point(250, 36), Width = 340 };
        /// <summary>
        /// This Windows Forms timer ticks on the UI thread, so each scan and the control updates
        /// after its await run there.
        /// </summary>
        private readonly Timer tmrVarredura = new Timer { Interval = 5000 };

        public frmPrincipal()
        {
            Text = "LanveVio";
            ClientSize = new Size(620, 640);
            AutoScroll = true;
            Controls.AddRange(new Control[] { lblStatusConexao, cmbJoysticks, lblProgressoAtualizacao, pgbAtualizacaoArquivos });

            // Factories rather than instances: each click builds a new window.
            var telas = new (string Texto, Func<Form> Criar)[]
            {
                ("Iniciar operação", () => new frmInicioOperacao()),
                ("Parametrização", () => new frmParametrizacaoOperacao()),
                ("Resultados", () => new frmResultadosOperacao()),
                ("Acompanhamento", () => new frmAcompanhamento()),
                ("Diagnósticos", () => new frmDiagnosticos()),
                ("Códigos de falha", () => new frmMovDiagnosticos()),
                ("Câmera", () => new frmSenCamera()),
                ("Simulação visual", () => new frmSimulacaoMapeamentoVisual()),
            };
            for (int i = 0; i < telas.Length; i++)
            {
                // Copied to a local variable, so each click handler captures its own entry and not
                // the shared loop counter.
                var tela = telas[i];
                // Four buttons per row, 148 px apart, with rows 40 px apart. For example, i = 5
                // gives column 1 and row 1, so the button sits at (160, 120).
                var btn = new Button { Name = "btnTela" + i, Text = tela.Texto, Location = new Point(12 + i % 4 * 148, 80 + i / 4 * 40), Size = new Size(140, 32) };
                // Show(this) makes the new window owned by the main window.
                btn.Click += (s, e) => tela.Criar().Show(this);
                Controls.Add(btn);
            }

            tmrVarredura.Tick += async (s, e) => await VarrerDispositivos();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Redis is started before its initial data is cleared.
            RedisService.Iniciar();
            RedisService.LimparDadosIniciais();
            // The topic registrations are started without awaiting them, so loading does not wait
            // on MQTT.
            _ = Variaveis.MqttService.AdicionarNovoTopico(MapasVariaveisModel.TopicoCoordenadasGPS, false, 2);
            _ = Variaveis.MqttService.AdicionarNovoTopico(MapasVariaveisModel.TopicoTrajetoriaDinamica, false, 2);
            _ = Variaveis.MqttService.AdicionarNovoTopico(MapasVariaveisModel.TopicoSelecaoRuasMapa, true, 1);
            FilaService.IniciarRotinas();
            VersionamentoService.IniciarRotinas();
            WifiService.IniciarRotinas();
            OAKCameraService.IniciarRotinas();
            GeneralJoystick.IniciarRotinas();
            _ = VariaveisOperacao.Operadores.IniciarProcessamento();
            tmrVarredura.Start();
            // The timer's first tick comes only after 5 s, so the first scan is started here.
            _ = VarrerDispositivos();
        }

        /// <summary>
        /// Procura dispositivos nas portas e mostra o quadro de cada dispositivo novo.
        /// </summary>
        public async Task VarrerDispositivos()
        {
            await SerialService.RealizarVarreduraPortasUSB();
            MostrarDispositivos();
        }

        /// <summary>
        /// Mostra o quadro de cada dispositivo conectado que ainda não tem um e atualiza o estado
        /// da conexão mostrado em cada quadro.
        /// </summary>
        public void MostrarDispositivos()
        {
            // ToList takes a snapshot before any boxes are added. Each device's index is its
            // position in the whole list, not among the new ones; the third connected device gets
            // 2.
            foreach (var disp in Variaveis.DispositivosConectados.Where(x => x.gpbItem == null).ToList())
            {
                Controls.Add(disp.InstanciarDispositivo(Variaveis.DispositivosConectados.IndexOf(disp)));
            }
            foreach (var disp in Variaveis.DispositivosConectados.Where(x => x.gpbItem != null))
            {
                // Each box must contain a label named "lbl" + _Nome + "Sta". The collection's
                // string indexer returns null when no control has that name.
                disp.gpbItem.Controls["lbl" + disp._Nome + "Sta"].Text = disp.Dados.ConexaoAtiva ? "Conectado" : "Desconectado";
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Set before the base call, so handlers running during closing already see the flag.
            Variaveis.Fechando = true;
            tmrVarredura.Stop();
            base.OnFormClosing(e);
        }
    }
}
