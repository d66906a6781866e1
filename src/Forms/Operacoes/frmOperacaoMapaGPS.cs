/*
 * Screen that monitors a GPS-mapped operation held in the shared Variaveis.OperacaoEmAndamento. On
 * Load an async timer with a 200 interval starts; each tick repaints the drawn gauge panels and
 * copies the operation's sensing data into labels and progress bars, and the close handler
 * disposes that timer before finishing the operation on a background task. Map selection hands the
 * map panel and its label to a new MapasModel, whose route list gates starting. The start button
 * starts or finishes the operation on a worker task, choosing by its own caption, then refreshes
 * that caption on the UI thread.
 */
using static LanveVio.Models.Enums;
using LanveVio.Models;
using LanveVio.Models.Modules;
using LanveVio.Services;
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace LanveVio.Forms.Operacoes
{
    public partial class frmOperacaoMapaGPS : Form
    {
        /// <summary>
        /// Created in Load and disposed in FormClosing.
        /// </summary>
        private AsyncTaskTimerModel tmrLeituras;
        public frmOperacaoMapaGPS()
        {
            InitializeComponent();

            DoubleBuffered = true;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);

            // SetStyle is protected on Panel, so reflection calls it to turn on user painting and
            // double buffering for each panel that has a Paint handler, since the timer
            // invalidates them all on every tick.
            pnlAtuadores.GetType().GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pnlAtuadores, new object[] { ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true });

            pnlCaminho.GetType().GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pnlCaminho, new object[] { ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true });

            pnlInclinacao.GetType().GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pnlInclinacao, new object[] { ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true });

            pnlAnguloCamera.GetType().GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pnlAnguloCamera, new object[] { ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true });


            pnlOrientacao.GetType().GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pnlOrientacao, new object[] { ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true });
        }

        #region Eventos

        private void frmOperacaoMapaGPS_Load(object sender, EventArgs e)
        {
            // The form is passed as the timer's last argument, and the tick callback touches
            // controls directly.
            tmrLeituras = new AsyncTaskTimerModel("tmrLeitura", tmrLeituras_Tick, 200, this);
            tmrLeituras.Start();

            // Runs once at load only; the tick does not call it again, so the four check boxes
            // show device state as it was when the form opened.
            AtualizarDispositivos();
        }

        private void frmOperacaoMapaGPS_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The timer is disposed before finishing, and the finish task is not awaited, so the
            // form closes without waiting for the operation to end.
            tmrLeituras.Dispose();

            Task.Run(async () => await Variaveis.OperacaoEmAndamento.FinalizarOperacao());

        }

        #region Auxiliares

        private void AtualizarDispositivos()
        {
            // Any null link in the chain yields false; MOV is checked when at least one module's
            // movement motor reports Inicializado, and DIR likewise for the steering motor.
            chbMOVativo.Checked = Variaveis.OperacaoEmAndamento.DispMvd?.Dados?.Modulos?.Any(x => x.MovMotor.Inicializado) ?? false;
            chbDIRativo.Checked = Variaveis.OperacaoEmAndamento.DispMvd?.Dados?.Modulos?.Any(x => x.DirMotor.Inicializado) ?? false;
            chbATUativo.Checked = Variaveis.OperacaoEmAndamento.DispAtu?.Dados.ConexaoAtiva ?? false;
            // A null GPS port counts as inactive, the same as a closed one.
            chbGPSativo.Checked = GPSService.PortaGPS?.IsOpen ?? false;
        }

        private async Task tmrLeituras_Tick()
        {
            // Invalidating here makes each Paint handler redraw from the latest shared state once
            // per tick.
            pnlOrientacao.Invalidate();
            pnlInclinacao.Invalidate();
            pnlAtuadores.Invalidate();
            pnlCaminho.Invalidate();
            pnlAnguloCamera.Invalidate();

            OperacaoSensoriamentoLogModel _Sensoriamento = Variaveis.OperacaoEmAndamento.Sensoriamento;

            // The map cannot be replaced while an operation is running.
            btnCarregarMapa.Enabled = !Variaveis.OperacaoEmAndamento.Iniciado;
            // The button caption doubles as the screen's record of a running operation, so it
            // follows the run's state both ways, also when the run starts or stops elsewhere.
            AtualizaComponentesOperacao();
            this.Text = Variaveis.OperacaoEmAndamento.TextoFormOperacao("Mapa GPS");

            // The "0.00" style formats fix the decimals shown; for example, a distance of 12.5
            // becomes "12.50 m".
            lblDistanciaPercorrida.Text = "Distancia Percorrida: " + _Sensoriamento.Trajetoria.DistanciaPercorrida.ToString("0.00") + " m";
            lblTempoOperacao.Text = "Tempo de Operação: " + _Sensoriamento.TempoDecorrido.ToString("HH:mm:ss");
            lblVelocidadeMedia.Text = "Velocidade Média: " + _Sensoriamento.Movimentacao.VelocidadeMedia.ToString("0.00") + " km/h";
            // "000" pads the count to three digits, so 7 weeds show as "007".
            lblErvasIdentificadas.Text = "Ervas Identificadas: " + _Sensoriamento.Atuador.QtdErvasIdentificadas.ToString("000");
            lblHerbicidaAplicado.Text = "Herbicida Aplicado: " + _Sensoriamento.Atuador.HerbicidaConsumido.ToString("0.000") + " L";
            lblHerbicidaPorErva.Text = "Herbicida por Erva: " + _Sensoriamento.Atuador.HerbicidaPorErva.ToString("0.000") + " mL";
            lblBateriaConsumida.Text = "Bateria Consumida: " + _Sensoriamento.Bateria.BateriaConsumida.ToString("0.00") + "%";

            // Each progress bar is paired with a label carrying the exact value, since the bar
            // alone shows no number.
            FuncoesGlobais.PreencheValorProgressBar(pgbReservatorio, _Sensoriamento.Atuador.PercentualReservatorio);
            lblPorcentagemReservatorio.Text = _Sensoriamento.Atuador.VolumeReservatorio.ToString("0.000") + " L " + _Sensoriamento.Atuador.PercentualReservatorio.ToString("00.00") + "%";

            FuncoesGlobais.PreencheValorProgressBar(pgbBateria, _Sensoriamento.Bateria.PorcentagemBateria);
            lblPorcentagemBateria.Text = _Sensoriamento.Bateria.TensaoInstantanea.ToString("0.00") + "v " + _Sensoriamento.Bateria.CorrenteInstantanea.ToString("0.00") + "A " + _Sensoriamento.Bateria.PorcentagemBateria.ToString("00.00") + "%";

            FuncoesGlobais.PreencheValorProgressBar(pgbProgresso, _Sensoriamento.Trajetoria.ProgressoTrajeto);
            // "00.00" keeps two integer digits, so 5.3 shows as "05.30%", with the separator of
            // the current culture.
            lblPorcentagemProgresso.Text = _Sensoriamento.Trajetoria.ProgressoTrajeto.ToString("00.00") + "%";

            FuncoesGlobais.PreencheValorProgressBar(pgbProgressoRua, _Sensoriamento.Trajetoria.CorredorAtual.Progresso);
            lblPorcentagemProgressoRua.Text = _Sensoriamento.Trajetoria.CorredorAtual.Progresso.ToString("00.00") + "%";
            lblDistancia.Text = "Distância Operação: " + _Sensoriamento.Trajetoria.DistanciaTotal.ToString("00.00") + " m";

            lblPerformance.Text = _Sensoriamento.DadosPerformance.PerformanceStr;
        }

        #endregion

        #region Botões

        private void btnCarregarMapa_Click(object sender, EventArgs e)
        {
            // Each click builds a fresh MapasModel that replaces any earlier map and receives the
            // panel to draw into and the label to report the loaded map; selecting the map is then
            // left to its own click handler.
            Variaveis.OperacaoEmAndamento.Mapa = new MapasModel { pnlMapa = pnlMapa, lblMapa = lblMapaCarregado };
            Variaveis.OperacaoEmAndamento.Mapa.btnCarregar_Click(sender, e);
        }

        private void btnIniciarOperacao_Click(object sender, EventArgs e)
        {
            // Work runs on a thread-pool task so awaiting start or finish does not block the UI
            // thread; controls are therefore reached only through Invoke.
            Task.Run(async () =>
            {
                // This check comes first, so finishing also needs a non-empty route list.
                if (!Variaveis.OperacaoEmAndamento.Mapa.RuasPercorrer.Any())
                {
                    MessageBox.Show("Selecione as ruas para realizar a operação!");
                    return;
                }

                // This branch keys on the caption text, so it must match the strings set in
                // AtualizaComponentesOperacao exactly; otherwise a click would try to start
                // instead of finish. The caption is read and written on the UI thread.
                if ((string)btnIniciarOperacao.Invoke(new Func<string>(() => btnIniciarOperacao.Text)) == "Finalizar Operação")
                {
                    await Variaveis.OperacaoEmAndamento.FinalizarOperacao();

                }
                else
                {
                    // Starting needs all three: the operation released, a total path distance
                    // above zero, and at least one route.
                    if (Variaveis.OperacaoEmAndamento.OperacaoLiberada && Variaveis.OperacaoEmAndamento.Trajetoria.DistanciaTotal > 0 && Variaveis.OperacaoEmAndamento.Mapa.RuasPercorrer.Any())
                    {
                        await Variaveis.OperacaoEmAndamento.IniciarOperacao();
                    }
                    else
                    {
                        MessageBox.Show("Finalize a parametrização corretamente para iniciar a operação!", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                // The caption is refreshed after either branch, including a failed start, so it
                // always reflects Iniciado afterwards.
                btnIniciarOperacao.Invoke(new MethodInvoker(AtualizaComponentesOperacao));
            });

        }


        private void AtualizaComponentesOperacao()
        {
            // These two strings are the ones the click handler compares against to choose between
            // starting and finishing.
            btnIniciarOperacao.Text = !Variaveis.OperacaoEmAndamento.Iniciado ? "Iniciar Operação" : "Finalizar Operação";
        }

        #endregion

        #region Desenho Atuadores

        /// <summary>
        /// Each nozzle is projected into a log model for drawing. StatusBico is true when the
        /// nozzle's EstadoLeitura reading is Ligado; the pump counts as on while its power reading
        /// is above 0, as in the manual operation screen. Without an actuator device nothing is
        /// drawn.
        /// </summary>
        private void pnlAtuadores_Paint(object sender, PaintEventArgs e)
        {
            // The same device object is read on every repaint, so the drawing tracks its live
            // readings.
            AtuadorModel atuador = Variaveis.OperacaoEmAndamento.DispAtu?.Dados;
            if (atuador == null) return;

            AtuadorFuncoesGerais.DesenharAtuadores(
                pnlAtuadores,
                e,
                atuador.BicosPulverizadores.Select(x => new AtuBicoSensoriamentoLogModel
                {
                    ID = x.ID,
                    Atuacoes = x.Atuacoes,
                    Atuado = x.ComandoAtuar,
                    Comandar = x.Comandar,
                    Inicializado = x.Inicializado,
                    MediaNivelFluxo = x.MediaNivelFluxo,
                    Posicao = x.Posicao,
                    StatusBico = (dynamic)x.ValoresLeituras.FirstOrDefault(y => y.funcao == FuncoesPinout.EstadoLeitura).atual.valor == Estado.Ligado,
                    TempoAtuado = x.TempoAtuado
                }).ToList(),
                (dynamic)atuador.BombasPressurizadoras.FirstOrDefault()?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.Potencia)?.atual?.valor > 0, 
                atuador.PressaoLinha, 
                atuador.TempoAtuado);
        }

        #endregion

        #region Desenho Caminho

        private void pnlCaminho_Paint(object sender, PaintEventArgs e)
        {

        }

        #endregion

        #region Desenho Inclinação

        private void pnlInclinacao_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // The operation's control angle is cast to float for the gauge; any exception is
                // swallowed so a missing value leaves the panel without the gauge instead of
                // breaking painting.
                FuncoesGlobais.DesenharInclinacao((Panel)sender, e, (float)Variaveis.OperacaoEmAndamento.Controle.Angulo);
            }
            catch { }
        }

        #endregion

        #region Desenho Angulo Camera

        private void pnlAnguloCamera_Paint(object sender, PaintEventArgs e)
        {
            try
            {
            }
            catch { }
        }

        #endregion

        #region Desenho Orientação

        private void pnlOrientacao_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // The heading comes from the GPS sensing data and reuses the inclination gauge,
                // passing -90 as the extra argument that the inclination panel does not supply.
                double Angulo = LanveVio.Models.Variaveis.OperacaoEmAndamento.Sensoriamento.Gps.AnguloCarroDefinido;

                FuncoesGlobais.DesenharInclinacao((Panel)sender, e, (float)Angulo, -90);
            }
            catch { }
        }
        #endregion

        #endregion
    }
}
