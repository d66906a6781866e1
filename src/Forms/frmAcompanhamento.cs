/*
 * Refreshes a monitoring window on a fixed timer with the live state of the four motion modules,
 * the current sensors, the ultrasonic sensors, the GPS and the IMU. Load hooks the four module
 * PictureBoxes to one paint routine and starts tmrAtualizacao, and FormClosing disposes it. Each
 * tick updates the labels and charts directly, then invalidates the picture boxes and compass
 * panels so their Paint handlers redraw from the same shared OperacaoEmAndamento state. Every UI
 * element for a module is found at run time by building its control name from Modulo_ID, so the
 * designer names and the module IDs must stay in step.
 */
using LanveVio.Comum;
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using LanveVio.Properties;
using LanveVio.Services;
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.Linq;
using System.Media;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using static LanveVio.Models.Variaveis;

namespace LanveVio.Forms
{
    public partial class frmAcompanhamento : Form
    {
        /// <summary>
        /// Created in Load and disposed in FormClosing, so it only exists while the form is open;
        /// its callback runs the whole refresh cycle.
        /// </summary>
        AsyncTaskTimerModel tmrAtualizacao;

        public frmAcompanhamento()
        {
            InitializeComponent();
        }

        private void frmAcompanhamento_Load(object sender, EventArgs e)
        {
            // The four module boxes share one handler, which tells them apart by the control name,
            // so any new module box needs a name of the form "pic" + Modulo_ID.
            picEF.Paint += pic_Paint;
            picET.Paint += pic_Paint;
            picDF.Paint += pic_Paint;
            picDT.Paint += pic_Paint;

            // Inicializar timer async
            tmrAtualizacao = new AsyncTaskTimerModel("tmrAtualizacao", tmrAtualizacao_Tick, 500, this, 60000);
            tmrAtualizacao.Start();
        }

        private void frmAcompanhamento_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops the periodic refresh before the controls it writes to are torn down.
            tmrAtualizacao.Dispose(); // Limpar tmr da memoria
        }

        /// <summary>
        /// Runs the whole refresh: repaint requests first, then movement data, ultrasonic readings,
        /// bus sensors, IMU and GPS status, and performance text, all read from shared static
        /// state.
        /// </summary>
        public async Task tmrAtualizacao_Tick()
        {
            // Desenhar Masters
            picET.Invalidate();
            // Invalidate only queues a repaint; DesenharGraficos runs later on the UI thread and
            // also rewrites the angle and direction labels of each module.
            picEF.Invalidate();
            picDT.Invalidate();
            picDF.Invalidate();

            // Queues the two compass panels for redraw so their Paint handlers pick up the newest
            // GPS and IMU orientation.
            pnlOrientacaoGPS.Invalidate();
            pnlOrientacaoMagnetometro.Invalidate();

            // Atualizar dados de movimentação
            AtualzarDadosMovimentacao();

            // Atualizar sensor de distanciamento
            if(UltrasonicA05Service.Iniciado)
            {
                // Sensors 0 to 3 map in fixed order to labels U1 to U4, so the reading list needs
                // at least four entries while the service reports itself started.
                lblU1.Text = "U1: " + UltrasonicA05Service.DadosLeitura.Configuracao.Sensores[0].LeituraCm.ToString("") + " cm";
                lblU2.Text = "U2: " + UltrasonicA05Service.DadosLeitura.Configuracao.Sensores[1].LeituraCm.ToString("") + " cm";
                lblU3.Text = "U3: " + UltrasonicA05Service.DadosLeitura.Configuracao.Sensores[2].LeituraCm.ToString("") + " cm";
                lblU4.Text = "U4: " + UltrasonicA05Service.DadosLeitura.Configuracao.Sensores[3].LeituraCm.ToString("") + " cm";
            }

            // Atualizar dados de sensoriamento
            if (OperacaoEmAndamento.DispSen.Dados.Conectado)
            {
                // Each call looks up one bus by its exact sensor ID; an ID with no matching sensor
                // leaves that label's previous text unchanged.
                AtualizarDadosSensorCorrente("AB3V", lblB3V); 
                AtualizarDadosSensorCorrente("AB5V", lblB5V);
                AtualizarDadosSensorCorrente("AB7V2", lblB7V2);
                AtualizarDadosSensorCorrente("AB12V", lblB12V);
                AtualizarDadosSensorCorrente("AB19V", lblB19V);
                AtualizarDadosSensorCorrente("AB24V", lblB24V);
                AtualizarDadosSensorCorrente("AB36V", lblB36V);
            }

            // Status Magnetometro
            lblMagnetometro.ForeColor = (OperacaoEmAndamento.Sensoriamento.IMU.Iniciado ? Color.Green : Color.Red);

            // Status GPS
            var Gps = OperacaoEmAndamento.Sensoriamento.Gps;
            // The GPS label turns green or red by init state, and the detail text below is only
            // rewritten while the GPS is initialized, so it keeps its last value otherwise.
            lblGPS.ForeColor = (Gps.Inicializado ? Color.Green : Color.Red);
            if (Gps.Inicializado)
            {
                //status
                lblGPSDetalhes.Text = $"{Gps.QualidadeFix} - {Gps.PrecisaoCm.ToString("0.00")} cm";
            }

            // The performance text is taken as already formatted by the performance data.
            lblPerformance.Text = OperacaoEmAndamento.DadosPerformance.PerformanceStr;
            // Both Dados and DadosLeitura are null-checked, so a missing reading shows 0 ms
            // instead of failing the tick.
            lblSen_Latencia.Text = $"Latencia de Loop: {OperacaoEmAndamento.DispSen.Dados?.DadosLeitura?.LatenciaLoop ?? 0} ms";

            // The interval is set again as the last step of each tick, so the next cycle is
            // scheduled only after this refresh finishes.
            tmrAtualizacao.SetInterval(500); // Define o proximo loop
        }

        /// <summary>
        /// Writes one bus sensor's alarm code, voltage, current, power, temperature and energy into
        /// a single label and colours it by the sensor's init state.
        /// </summary>
        private void AtualizarDadosSensorCorrente(string id, Label lbl)
        {
            // An exact ID match is used here, unlike the substring match in
            // AtualzarDadosMovimentacao.
            var Sensor = OperacaoEmAndamento.DispSen.Dados.Sensores.FirstOrDefault (x => x.ID == id);
            if(Sensor != null)
            {
                // Each quantity is picked by its pinout function; any quantity the sensor does not
                // report stays null and is shown as -1 below.
                var tensaoSensor = Sensor.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.Tensao);
                var correnteSensor = Sensor.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.Corrente);
                // Power, temperature and energy are read here as well, even though the designer
                // text for these labels shows only volts and amps.
                var potenciaSensor = Sensor.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.Potencia);
                var temperaturaSensor = Sensor.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.Temperatura);
                var energiaSensor = Sensor.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.Energia);
                // The alarm code defaults to 0 when absent, while the measured values default to
                // -1.
                var codAlarmeSensor = Sensor.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.CodAlarme);

                // Dados
                lbl.Text = id.Replace("AB", "Barramento ") + ": " + 
                    $"{codAlarmeSensor?.atual?.valor ?? 0}, " +
                    $"{((dynamic)tensaoSensor?.atual?.valor ?? -1).ToString("0.00")} {tensaoSensor?.unidade_medida}, " +
                    $"{((dynamic)correnteSensor?.atual?.valor ?? -1).ToString("0.00")} {correnteSensor?.unidade_medida}, " +
                    $"{((dynamic)potenciaSensor?.atual?.valor ?? -1).ToString("0.00")} {potenciaSensor?.unidade_medida}, " +
                    $"{((dynamic)temperaturaSensor?.atual?.valor ?? -1).ToString("0.00")} {temperaturaSensor?.unidade_medida}, " +
                    $"{((dynamic)energiaSensor?.atual?.valor ?? -1).ToString("0.00")} {energiaSensor?.unidade_medida}";

                // Status
                lbl.ForeColor = Sensor.Inicializado ? Color.Green : Color.Red;
            }
        }

        /// <summary>
        /// Fills the distance and time totals, then for each module refreshes its status and motor
        /// labels and rebuilds its chart, relying on designer names such as "lbl" + ID + "M_RPM",
        /// "lblM_" + ID and "chart" + ID.
        /// </summary>
        private void AtualzarDadosMovimentacao()
        {
            // Reads the movement device's live data once; all labels below come from this one
            // object.
            var Mvd = OperacaoEmAndamento.DispMvd;

            //Atualizar painel EF
            lblTempoEmMovimento.Text = "Tempo em movimento: " + TimeSpan.FromSeconds(Mvd.Dados.TempoEmAtividade).ToString(@"hh\:mm\:ss") + " hrs";
            // Distances are shown with two decimals in metres, so 12.345 becomes "12,35 m" or
            // "12.35 m" depending on the thread culture.
            lblDistanciaTotal.Text = "Distancia percorrida total: " + Mvd.Dados.DistanciaPercorridaTotal.ToString("0.00") + " m";
            lblDistanciaParcial.Text = "Distancia percorrida parcial: " + Mvd.Dados.DistanciaPercorridaParcial.ToString("0.00") + " m";

            // Label lookups sit outside the try block, so every Modulo_ID in the list must have
            // its full set of labels on pnlFundo.
            foreach (var Modulo in Mvd.Dados.Modulos)
            {
                // Pegar Modulo de Sensoriamento equivalente
                var ModuloSen = OperacaoEmAndamento.DispSen?.Dados?.Sensores?.FirstOrDefault(x => x.ID.Contains(Modulo.Modulo_ID));

                // movimentacao
                var lblStatus = pnlFundo.Controls.OfType<Label>().FirstOrDefault(ctrl => ctrl.Name == "lblM_" + Modulo.Modulo_ID);
                // Black means the motor was not commanded; otherwise green or red reports whether
                // the motor is initialized.
                lblStatus.ForeColor = Modulo.MovMotor.Comandar ? (Modulo.MovMotor.Inicializado ? Color.Green : Color.Red) : Color.Black; // Se nao foi Comandado, fica uma cor Preta / Cinza
                // Keeps only the first word of the current text and rebuilds the rest, e.g. "M1
                // (EF) - Alm: 0" with alarm 3 becomes "M1 (EF) - 3", so the "Mn" prefix from the
                // designer survives every tick.
                lblStatus.Text = lblStatus.Text.Split(' ')[0] + $" ({Modulo.Modulo_ID}) - " + Modulo.MovMotor.CodigoAlarme;

                // Each label name is built from the module ID, e.g. ID "DT" gives "lblDTM_RPMSP";
                // a rename in the designer must follow this pattern.
                var lblRPM_SP = pnlFundo.Controls.OfType<Label>().FirstOrDefault(ctrl => ctrl.Name == "lbl" + Modulo.Modulo_ID + "M_RPMSP");
                lblRPM_SP.Text = "RPM SP: " + Modulo.MovMotor.RPM_SP_Leitura.ToString("0.00");

                var lblRPM = pnlFundo.Controls.OfType<Label>().FirstOrDefault(ctrl => ctrl.Name == "lbl" + Modulo.Modulo_ID + "M_RPM");
                // The RPM label now reads "RPM Roda", replacing the designer's "RPM" caption after
                // the first tick.
                lblRPM.Text = "RPM Roda: " + Modulo.MovMotor.RPM_Roda.ToString("0.00");

                var lblVelocidade = pnlFundo.Controls.OfType<Label>().FirstOrDefault(ctrl => ctrl.Name == "lbl" + Modulo.Modulo_ID + "M_Velocidade");
                lblVelocidade.Text = "Velocidade: " + Modulo.MovMotor.VelocidadeInstantanea.ToString("0.00") + " Km/h";

                var lblSentidoSP = pnlFundo.Controls.OfType<Label>().FirstOrDefault(ctrl => ctrl.Name == "lbl" + Modulo.Modulo_ID + "M_SentidoSP");
                // Enum.GetName turns the direction value into its member name, e.g.
                // Sentido.Horario shows as "Horario".
                lblSentidoSP.Text = "Sentido SP: " + Enum.GetName(typeof(Sentido), Modulo.MovMotor.Sentido_SP);

                var lblSentido = pnlFundo.Controls.OfType<Label>().FirstOrDefault(ctrl => ctrl.Name == "lbl" + Modulo.Modulo_ID + "M_Sentido");
                lblSentido.Text = "Sentido: " + Enum.GetName(typeof(Sentido), Modulo.MovMotor.Sentido);

                var lblTemperatura = pnlFundo.Controls.OfType<Label>().FirstOrDefault(ctrl => ctrl.Name == "lbl" + Modulo.Modulo_ID + "M_Temperatura");
                lblTemperatura.Text = "Temperatura: " + Modulo.MovMotor.Temperatura.ToString("0.00") + "ºC";
                // The colour reflects the matching sensing module found by substring ID, not the
                // motor; no match gives red.
                lblTemperatura.ForeColor = ModuloSen?.Inicializado == true ? Color.Green : Color.Red; // Status ESP32

                var lblCorrente = pnlFundo.Controls.OfType<Label>().FirstOrDefault(ctrl => ctrl.Name == "lbl" + Modulo.Modulo_ID + "M_Corrente");
                lblCorrente.Text = "Corrente: " + Modulo.MovMotor.Corrente_Motor.ToString("0.00") + "A";

                var lblTensao = pnlFundo.Controls.OfType<Label>().FirstOrDefault(ctrl => ctrl.Name == "lbl" + Modulo.Modulo_ID + "M_Tensao");
                lblTensao.Text = "Tensão: " + Modulo.MovMotor.Tensao.ToString("0.00") + "V";

                // Grafico
                MvdMotorMOVSensorimanetoGrafico UltimoLogGrafico = null;
                // The newest log entry feeds the value shown in each series' legend name; with an
                // empty log it stays null and the names show 0.
                if (Modulo.MovMotor.LogGrafico.Count > 0)
                {
                    UltimoLogGrafico = Modulo.MovMotor.LogGrafico[Modulo.MovMotor.LogGrafico.Count - 1];
                }

                // Both limits start at 0, so the Y axis always includes zero: the minimum can only
                // go lower and the maximum only higher.
                double limiteMinY = 0;
                double limiteMaxY = 0;
                // Any failure while building the chart is swallowed, so a bad chart does not stop
                // the labels of later modules from updating.
                try
                {
                    // Finds the chart by the name "chart" + ID among pnlFundo's direct children; a
                    // missing chart throws on [0] and is caught below.
                    Chart chart = (Chart)pnlFundo.Controls.Find("chart" + Modulo.Modulo_ID, false)[0];
                    chart.Titles.Clear();
                    chart.Titles.Add(Modulo.Modulo_ID);

                    // Keeps only the newest LogsManter entries, then keeps only entries of this
                    // module. For example, with 150 entries and a LogsManter of 100,
                    // Skip(50).Take(100) keeps entries 50 to 149.
                    var LogsGrafico = (Modulo.MovMotor.LogGrafico.Count > MovimentacaoUnificadaModel.LogsManter ?
                            Modulo.MovMotor.LogGrafico.Skip(Math.Max(0, Modulo.MovMotor.LogGrafico.Count - MovimentacaoUnificadaModel.LogsManter)).Take(MovimentacaoUnificadaModel.LogsManter).ToList() :
                            Modulo.MovMotor.LogGrafico)
                            .Where(log => log.Modulo_ID == Modulo.Modulo_ID).ToList();

                    // All series are dropped and rebuilt on every tick, which is how the chart
                    // follows the rolling log window.
                    chart.Series.Clear();

                    // X values are formatted time strings, so points are plotted as category
                    // labels in log order, not on a time scale.
                    var xValues = LogsGrafico.Select(x => x.Momento.ToString("mm:ss:fff")).ToList();

                    // The legend text carries the latest value, so each series name changes every
                    // tick.
                    var RPM_SP_Lin = new Series("RPM SP: " + (UltimoLogGrafico?.RPM_SP ?? 0));
                    RPM_SP_Lin.Points.DataBindXY(xValues, LogsGrafico.Select(x => x.RPM_SP).ToList());
                    RPM_SP_Lin.ChartType = SeriesChartType.Line;
                    chart.Series.Add(RPM_SP_Lin);

                    // Each series widens the shared range. For example, RPM SP from -20 to 300
                    // with the other series inside that span gives limits -20 and 300.
                    limiteMinY = ((LogsGrafico.Any() && LogsGrafico.Min(x => x.RPM_SP) < limiteMinY ? LogsGrafico.Min(x => x.RPM_SP) : limiteMinY));
                    limiteMaxY = ((LogsGrafico.Any() && LogsGrafico.Max(x => x.RPM_SP) > limiteMaxY ? LogsGrafico.Max(x => x.RPM_SP) : limiteMaxY));

                    // Actual wheel RPM is drawn as a spline so it is easy to tell apart from the
                    // straight-line set point.
                    var RPM_Spl = new Series("RPM Roda: " + (UltimoLogGrafico?.RPM_Roda ?? 0));
                    RPM_Spl.Points.DataBindXY(xValues, LogsGrafico.Select(x => x.RPM_Roda).ToList());
                    RPM_Spl.ChartType = SeriesChartType.Spline;
                    chart.Series.Add(RPM_Spl);

                    limiteMinY = ((LogsGrafico.Any() && LogsGrafico.Min(x => x.RPM_Roda) < limiteMinY ? LogsGrafico.Min(x => x.RPM_Roda) : limiteMinY));
                    limiteMaxY = ((LogsGrafico.Any() && LogsGrafico.Max(x => x.RPM_Roda) > limiteMaxY ? LogsGrafico.Max(x => x.RPM_Roda) : limiteMaxY));

                    var Temperatura = new Series("Motor ºC: " + (UltimoLogGrafico?.Temperatura ?? 0));
                    Temperatura.Points.DataBindXY(xValues, LogsGrafico.Select(x => x.Temperatura).ToList());
                    Temperatura.ChartType = SeriesChartType.Line;
                    chart.Series.Add(Temperatura);

                    limiteMinY = ((LogsGrafico.Any() && LogsGrafico.Min(x => x.Temperatura) < limiteMinY ? LogsGrafico.Min(x => x.Temperatura) : limiteMinY));
                    limiteMaxY = ((LogsGrafico.Any() && LogsGrafico.Max(x => x.Temperatura) > limiteMaxY ? LogsGrafico.Max(x => x.Temperatura) : limiteMaxY));

                    var TemperaturaDriver = new Series("Driver ºC: " + (UltimoLogGrafico?.TemperaturaDriver ?? 0));
                    TemperaturaDriver.Points.DataBindXY(xValues, LogsGrafico.Select(x => x.TemperaturaDriver).ToList());
                    TemperaturaDriver.ChartType = SeriesChartType.Line;
                    chart.Series.Add(TemperaturaDriver);

                    limiteMinY = ((LogsGrafico.Any() && LogsGrafico.Min(x => x.TemperaturaDriver) < limiteMinY ? LogsGrafico.Min(x => x.TemperaturaDriver) : limiteMinY));
                    limiteMaxY = ((LogsGrafico.Any() && LogsGrafico.Max(x => x.TemperaturaDriver) > limiteMaxY ? LogsGrafico.Max(x => x.TemperaturaDriver) : limiteMaxY));

                    var Tensao = new Series("Tensão: " + (UltimoLogGrafico?.Tensao ?? 0));
                    Tensao.Points.DataBindXY(xValues, LogsGrafico.Select(x => x.Tensao).ToList());
                    Tensao.ChartType = SeriesChartType.Line;
                    chart.Series.Add(Tensao);

                    limiteMinY = ((LogsGrafico.Any() && LogsGrafico.Min(x => x.Tensao) < limiteMinY ? LogsGrafico.Min(x => x.Tensao) : limiteMinY));
                    limiteMaxY = ((LogsGrafico.Any() && LogsGrafico.Max(x => x.Tensao) > limiteMaxY ? LogsGrafico.Max(x => x.Tensao) : limiteMaxY));

                    var Corrente = new Series("Corrente: " + (UltimoLogGrafico?.Corrente ?? 0));
                    Corrente.Points.DataBindXY(xValues, LogsGrafico.Select(x => x.Corrente).ToList());
                    Corrente.ChartType = SeriesChartType.Line;
                    chart.Series.Add(Corrente);

                    limiteMinY = ((LogsGrafico.Any() && LogsGrafico.Min(x => x.Corrente) < limiteMinY ? LogsGrafico.Min(x => x.Corrente) : limiteMinY));
                    limiteMaxY = ((LogsGrafico.Any() && LogsGrafico.Max(x => x.Corrente) > limiteMaxY ? LogsGrafico.Max(x => x.Corrente) : limiteMaxY));

                    var Potencia = new Series("Potencia: " + (UltimoLogGrafico?.Potencia ?? 0));
                    Potencia.Points.DataBindXY(xValues, LogsGrafico.Select(x => x.Potencia).ToList());
                    Potencia.ChartType = SeriesChartType.Line;
                    chart.Series.Add(Potencia);

                    limiteMinY = ((LogsGrafico.Any() && LogsGrafico.Min(x => x.Potencia) < limiteMinY ? LogsGrafico.Min(x => x.Potencia) : limiteMinY));
                    limiteMaxY = ((LogsGrafico.Any() && LogsGrafico.Max(x => x.Potencia) > limiteMaxY ? LogsGrafico.Max(x => x.Potencia) : limiteMaxY));

                    var CicloTrabalho = new Series("Ciclo Trabalho %: " + (UltimoLogGrafico?.CicloTrabalho ?? 0));
                    CicloTrabalho.Points.DataBindXY(xValues, LogsGrafico.Select(x => x.CicloTrabalho).ToList());
                    CicloTrabalho.ChartType = SeriesChartType.Line;
                    chart.Series.Add(CicloTrabalho);

                    limiteMinY = ((LogsGrafico.Any() && LogsGrafico.Min(x => x.CicloTrabalho) < limiteMinY ? LogsGrafico.Min(x => x.CicloTrabalho) : limiteMinY));
                    limiteMaxY = ((LogsGrafico.Any() && LogsGrafico.Max(x => x.CicloTrabalho) > limiteMaxY ? LogsGrafico.Max(x => x.CicloTrabalho) : limiteMaxY));

                    // Legend docking is reapplied every tick; the chart has the single Legend1
                    // from the designer.
                    foreach (var Legenda in chart.Legends)
                    {
                        Legenda.Docking = Docking.Bottom;
                    }

                    // Five units of padding on each side: limits -20 and 300 become an axis from
                    // -25 to 305, covering every series at once.
                    chart.ChartAreas[0].AxisY.Minimum = limiteMinY - 5;
                    chart.ChartAreas[0].AxisY.Maximum = limiteMaxY + 5;
                }
                catch
                { 
                    // ignorar
                }
            }
        }

        /// <summary>
        /// Shared Paint handler for the four module boxes, wired in Load.
        /// </summary>
        private void pic_Paint(object sender, PaintEventArgs e)
        {
            DesenharGraficos(sender, e);
        }
        /// <summary>
        /// Updates a module's angle and direction labels, then draws its steering dial: a fixed
        /// circle, a green set-point pointer, a red actual-angle pointer, and four quarter markers
        /// with captions.
        /// </summary>
        private void DesenharGraficos(object sender, PaintEventArgs e)
        {
            var picClass = (PictureBox)sender;
            // The module ID comes from the control name, e.g. "picEF" becomes "EF", and must match
            // a Modulo_ID in the movement data.
            var ID = picClass.Name.Replace("pic", "");

            // buscar informações Logicas do Modulo
            ModuloMvdModel Modulo = OperacaoEmAndamento.DispMvd.Dados.Modulos.FirstOrDefault(m => m.Modulo_ID == ID);

            // Labels are rewritten inside the paint handler, so they refresh whenever the box
            // repaints, not only on ticks.
            var lblSP = pnlFundo.Controls.OfType<Label>().FirstOrDefault(ctrl => ctrl.Name == "lbl" + ID + "A_SP");
            // The "000" format pads to three digits, e.g. 45 shows as "045º".
            lblSP.Text = "Angulo SP: " + Modulo.DirMotor.Angulo_SP.ToString("000") + "º";

            var lblAngulo = pnlFundo.Controls.OfType<Label>().FirstOrDefault(ctrl => ctrl.Name == "lbl" + ID + "A");
            lblAngulo.Text = "Angulo: " + Modulo.DirMotor.Angulo.ToString("000") + "º";

            var lblSentidoSP = pnlFundo.Controls.OfType<Label>().FirstOrDefault(ctrl => ctrl.Name == "lbl" + ID + "A_SentidoSP");
            lblSentidoSP.Text = "Sentido SP: " + Enum.GetName(typeof(Sentido), Modulo.DirMotor.Sentido_SP);

            var lblSentido = pnlFundo.Controls.OfType<Label>().FirstOrDefault(ctrl => ctrl.Name == "lbl" + ID + "A_Sentido");
            lblSentido.Text = "Sentido: " + Enum.GetName(typeof(Sentido), Modulo.DirMotor.Sentido) + $" ({Modulo.DirMotor.SentidoReal})";

            // desenhar informações no pnl
            Graphics g = e.Graphics;
            // For the designer size 188x203 this gives centre (94, 101) and radius min(94, 101) -
            // 30 = 64 px, leaving room outside the circle for arrows and markers.
            int centroX = picClass.Width / 2;
            int centroY = picClass.Height / 2;
            int raio = Math.Min(centroX, centroY) - 30;

            //desenhar circuferencia fixa
            g.DrawEllipse(Pens.Black, centroX - raio, centroY - raio, 2 * raio, 2 * raio);

            //desenahr angulo SOP
            var AnguloSP = Modulo.DirMotor.Angulo_SP;
            // Angles run clockwise from the top: x uses sine, and y subtracts cosine because
            // screen Y grows downward. At 90° and radius 74 the tip lands at (168, 101).
            double angleRadiansSP = (AnguloSP * Math.PI) / 180;
            // The set-point pointer reaches raio + 10, past the circle, so it stays visible when
            // it overlaps the red actual pointer.
            int xSP = centroX + (int)((raio + 10) * Math.Sin(angleRadiansSP));
            int ySP = centroY - (int)((raio + 10) * Math.Cos(angleRadiansSP));
            g.DrawLine(Pens.Green, centroX, centroY, xSP, ySP);

            int offsetSP = 15;
            // A 15 px horizontal tick at the pointer tip with two 5 px arms forms an arrowhead:
            // rightward for Horario, leftward for any other direction value.
            if(Modulo.DirMotor.Sentido_SP == Sentido.Horario)
            {
                Point PonaHoriario_Angulo = new Point(xSP, ySP);
                Point PonaHoriario_Sentido = new Point(xSP + offsetSP, ySP);
                g.DrawLine(Pens.Green, PonaHoriario_Angulo, PonaHoriario_Sentido);
                Point PonaHoriarioBracoSuperior = new Point(xSP + offsetSP - 5, ySP - 5);
                Point PonaHoriarioBracoInferior = new Point(xSP + offsetSP - 5, ySP + 5);
                g.DrawLine(Pens.Green, PonaHoriario_Sentido, PonaHoriarioBracoSuperior);
                g.DrawLine(Pens.Green, PonaHoriario_Sentido, PonaHoriarioBracoInferior);
            }
            else
            {
                Point PonaAntiHoriario_Angulo = new Point(xSP, ySP);
                Point PonaAntiHoriario_Sentido = new Point(xSP - offsetSP, ySP);
                g.DrawLine(Pens.Green, PonaAntiHoriario_Angulo, PonaAntiHoriario_Sentido);
                Point PonaAntiHoriarioBracoSuperior = new Point(xSP - offsetSP + 5, ySP - 5);
                Point PonaAntiHoriarioBracoInferior = new Point(xSP - offsetSP + 5, ySP + 5);
                g.DrawLine(Pens.Green, PonaAntiHoriario_Sentido, PonaAntiHoriarioBracoSuperior);
                g.DrawLine(Pens.Green, PonaAntiHoriario_Sentido, PonaAntiHoriarioBracoInferior);
            }

            //desenhar Angulo
            var Angulo = Modulo.DirMotor.Angulo;
            // The actual angle uses the same clockwise-from-top mapping but stops at the circle's
            // radius.
            double angleRadians = (Angulo * Math.PI) / 180;
            int x = centroX + (int)(raio * Math.Sin(angleRadians));
            int y = centroY - (int)(raio * Math.Cos(angleRadians));

            g.DrawLine(Pens.Red, centroX, centroY, x, y);

            int offset = 15;
            // This arrowhead follows the measured direction, while the green one above follows the
            // set point.
            if (Modulo.DirMotor.Sentido == Sentido.Horario)
            {
                Point PonaHoriario_Angulo = new Point(x, y);
                Point PonaHoriario_Sentido = new Point(x + offset, y);
                g.DrawLine(Pens.Red, PonaHoriario_Angulo, PonaHoriario_Sentido);
                Point PonaHoriarioBracoSuperior = new Point(x + offset - 5, y - 5);
                Point PonaHoriarioBracoInferior = new Point(x + offset - 5, y + 5);
                g.DrawLine(Pens.Red, PonaHoriario_Sentido, PonaHoriarioBracoSuperior);
                g.DrawLine(Pens.Red, PonaHoriario_Sentido, PonaHoriarioBracoInferior);
            }
            else
            {
                Point PonaAntiHoriario_Angulo = new Point(x, y);
                Point PonaAntiHoriario_Sentido = new Point(x - offset, y);
                g.DrawLine(Pens.Red, PonaAntiHoriario_Angulo, PonaAntiHoriario_Sentido);
                Point PonaAntiHoriarioBracoSuperior = new Point(x - offset + 5, y - 5);
                Point PonaAntiHoriarioBracoInferior = new Point(x - offset + 5, y + 5);
                g.DrawLine(Pens.Red, PonaAntiHoriario_Sentido, PonaAntiHoriarioBracoSuperior);
                g.DrawLine(Pens.Red, PonaAntiHoriario_Sentido, PonaAntiHoriarioBracoInferior);
            }

            //desenhar marcadores
            int raioMarcador = 5;
            // Draws markers at 0°, 90°, 180° and 270° on the circle using the same sine/cosine
            // mapping as the pointers.
            for (int i = 0; i < 4; i++)
            {
                var angleDegrees = i * 90;
                var angleRadiansMarcador = (angleDegrees * Math.PI) / 180;
                var xMarcador = centroX + (int)(raio * Math.Sin(angleRadiansMarcador));
                var yMarcador = centroY - (int)(raio * Math.Cos(angleRadiansMarcador));

                var rectMarcador = new Rectangle(
                    xMarcador - raioMarcador,
                    yMarcador - raioMarcador,
                    2 * raioMarcador,
                    2 * raioMarcador
                );

                var marcadorAtivo = false;
                // The radian values are computed by the same expression as in the comparison, so
                // exact equality holds. Only the 0° marker (IN1) and the 90° marker (IN2) can
                // light up; 180° and 270° always stay dark red.
                if (angleRadiansMarcador == 0 && Modulo.DirMotor.IN1_Atuado)
                {
                    marcadorAtivo = true;
                }
                else if (angleRadiansMarcador == 90 * Math.PI / 180 && Modulo.DirMotor.IN2_Atuado)
                {
                    marcadorAtivo = true;
                }

                // Each brush is disposed right after filling its marker, since a new one is made
                // per marker per paint.
                using (SolidBrush brush = new SolidBrush(marcadorAtivo ? Color.Red : Color.DarkRed))
                {
                    g.FillEllipse(brush, rectMarcador);
                }

                var sAnguloText = (i*90) + "°";
                var bAnguloText = g.MeasureString(sAnguloText, this.Font);
                float txtMarcadorX = xMarcador;
                float txtMarcadorY = yMarcador;
                float txtMarcadorDistancia = 12;
                // Each caption is moved toward the circle's centre. For 0°, with a 13 px text
                // height, Y moves down by 24 - 13 = 11 px, placing the text below the top marker.
                if (angleRadiansMarcador == 0) //texto acima
                {
                    txtMarcadorX -= bAnguloText.Width / 2;
                    txtMarcadorY -= bAnguloText.Height - (txtMarcadorDistancia * 2);
                }
                else if (angleRadiansMarcador == 90 * Math.PI / 180) //texto lateral direito
                {
                    // For 90°, the text's right edge ends 12 px left of the right-hand marker.
                    txtMarcadorX -= bAnguloText.Width + txtMarcadorDistancia;
                    txtMarcadorY -= bAnguloText.Height / 2;
                }
                else if (angleRadiansMarcador == 180 * Math.PI / 180) //texto abaixo
                {
                    txtMarcadorX -= bAnguloText.Width / 2;
                    // For 180°, the text starts 24 px above the bottom marker's centre.
                    txtMarcadorY -= (txtMarcadorDistancia * 2);
                }
                else if (angleRadiansMarcador == 270 * Math.PI / 180) //texto lateral esquerdo
                {
                    // For 270°, the text starts 12 px right of the left-hand marker.
                    txtMarcadorX += txtMarcadorDistancia;
                    txtMarcadorY -= bAnguloText.Height / 2;
                }
                g.DrawString(sAnguloText, this.Font, Brushes.Black, txtMarcadorX, txtMarcadorY);
            }
        }

        /// <summary>
        /// Draws GPS orientation on the compass panel by passing the true and movement headings to
        /// the shared drawing routine.
        /// </summary>
        private void pnlOrientacaoGPS_Paint(object sender, PaintEventArgs e)
        {
            var sensoriamento = OperacaoEmAndamento.Sensoriamento;

            double preciso = sensoriamento.Gps.OrientacaoReal;
            double movimento = sensoriamento.Gps.OrientacaoMovimento;

            // Both doubles are narrowed to float for the drawing call; -90 is passed unchanged,
            // the same as in the magnetometer panel.
            FuncoesGlobais.DesenharInclinacao((Panel)sender, e, (float)preciso, -90, (float)movimento);
        }

        /// <summary>
        /// Draws the IMU rotation and corrected rotation on the second compass with the same
        /// routine and arguments as the GPS panel, so both compasses render alike.
        /// </summary>
        private void pnlOrientacaoMagnetometro_Paint(object sender, PaintEventArgs e)
        {
            var sensoriamento = OperacaoEmAndamento.Sensoriamento;

            double rotacao = sensoriamento.IMU.Rotacao;
            double rotacaoCorrigida = sensoriamento.IMU.RotacaoCorrigida;

            FuncoesGlobais.DesenharInclinacao((Panel)sender, e, (float)rotacao, -90, (float)rotacaoCorrigida);
        }
    }
}
