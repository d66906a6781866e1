/*
 * Fills the results form's readouts and gauges for the moment currently selected in a recorded
 * operation. Each Atualizar method looks up log entries whose Momento equals MomentoAtual and
 * writes text, colours and images into controls. The Paint handlers redraw gauge panels from the
 * same entries whenever those panels are invalidated. The sensing and CPU statistics cover only
 * the samples from the start up to idxMomentoAtual, so they describe the run so far. MomentoAtual
 * is matched against Momento, while idxMomentoAtual indexes the chart series and LogsOperacao, so
 * both are read as the same moment.
 */
using LanveVio.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using LanveVio.Models;
using LanveVio.Models.Modules;
using Newtonsoft.Json;
using System.Windows;
using static LanveVio.Models.FuncoesGlobais;

namespace LanveVio.Forms.Operacoes {
    public partial class frmResultadosOperacao : Form {

        /// <summary>
        /// Moves the sensing chart to the current index, then fills the selected component's
        /// statistics, the IMU readouts and the status lights from the logs at this moment.
        /// </summary>
        private void AtualizarInformacoesSensoriamento() {
            //Defini o index atual no grafico
            graficoSen.AtualizarDados(idxMomentoAtual, null, null);
            //Resumo do componente selecionado
            if (cmbSen_Componente.SelectedIndex > -1) {
                // The series is picked by matching its Titulo to the text shown in the component
                // combo.
                var valoresTotal = graficoSen.Series.FirstOrDefault(x => x.Titulo == cmbSen_Componente.Text).Valores;
                // Take(idx + 1) keeps samples 0 through idx. With idxMomentoAtual 4 it keeps five
                // values, and the current value is the last one, at index 4.
                var valoresConsiderar = valoresTotal.Take(idxMomentoAtual + 1).ToList();
                this.txtSen_Atual.Text = valoresConsiderar[idxMomentoAtual].ToString("0.00");
                // The mean, median, mode, minimum and maximum all cover only that prefix. For
                // example, values 2, 4, 4, 10 at index 3 give a mean of 5.00, a minimum of 2.00
                // and a maximum of 10.00.
                this.txtSen_Media.Text = valoresConsiderar.Average().ToString("0.00");
                this.txtSen_Mediana.Text = FuncoesMatematicas.CalcularMediana(valoresConsiderar).ToString("0.00");
                this.txtSen_Moda.Text = FuncoesMatematicas.CalcularModa(valoresConsiderar).ToString("0.00");
                this.txtSen_Minimo.Text = valoresConsiderar.Min().ToString("0.00");
                this.txtSen_Maximo.Text = valoresConsiderar.Max().ToString("0.00");
            }
            //Resumo do IMU
            var tmpIMU_Tmp = LogsOperacao.FirstOrDefault(x => x.Momento == this.MomentoAtual);
            // The IMU data comes from the operation log entry whose Momento matches the current
            // moment.
            var IMU_Tmp = tmpIMU_Tmp.IMU;
            if (IMU_Tmp != null) {
                // The magnetometer label turns red when the IMU reports Iniciado as false.
                this.lblMagnetometro.ForeColor = IMU_Tmp.Iniciado == false ? Color.Red : Color.Black;
                // Invalidating these panels queues their Paint handlers, so the gauges redraw for
                // the new moment.
                this.pnlOrientacaoMagnetometro.Invalidate();
                this.pnlInclinacao.Invalidate();
                // Both tilts and the GPS OrientacaoReal heading are negated before they reach the
                // 3D view. The heading is read by index from LogsOperacao, not by Momento.
                this.visualizador3D.AtualizarAngulos(-IMU_Tmp.InclinacaoLateral, -IMU_Tmp.InclinacaoFrontal, -this.LogsOperacao[idxMomentoAtual].Gps.OrientacaoReal, 1.0);
                this.txtTemperatura.Text = IMU_Tmp.Temperatura.ToString("0.00");
                this.txtAltitude.Text = IMU_Tmp.Altitude.ToString("0.00");
                // Pressure in pascals is divided by 101300 to show atmospheres, so 100000 Pa
                // displays as "100000 Pa (0.99 atm)".
                this.txtPressao.Text = IMU_Tmp.Pressao.ToString() + " Pa (" + ((double)IMU_Tmp.Pressao / 101300.0).ToString("0.00") + " atm)";
            }
            //Resumo dos Atuadores
            var tmpArduino = this.LogsSensoriamento.FirstOrDefault(x => x.Momento == this.MomentoAtual);

            // Each light looks for a signal whose ID contains "MN", "AT" or "OP" and reads its
            // StatusLEDLeitura value. A value of 1 shows the bright colour. Any missing link in
            // the chain compares as not equal to 1 and shows the dim colour.
            pnlManual.BackColor = tmpArduino?.Sinaleiros?.FirstOrDefault(x => x.ID.Contains("MN"))?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.StatusLEDLeitura)?.atual?.valor == 1 ? Color.Yellow : Color.Gold;
            pnlAutomatico.BackColor = tmpArduino?.Sinaleiros?.FirstOrDefault(x => x.ID.Contains("AT"))?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.StatusLEDLeitura)?.atual?.valor == 1 ? Color.Yellow : Color.Gold;
            pnlOperacao.BackColor = tmpArduino?.Sinaleiros?.FirstOrDefault(x => x.ID.Contains("OP"))?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.StatusLEDLeitura)?.atual?.valor == 1 ? Color.Green : Color.DarkGreen;
            // When no sensing log exists for this moment, the interpolated value is empty, for
            // example "Qualidade Wi-Fi:  dBm".
            lblSEN_QualidadeWifi.Text = $"Qualidade Wi-Fi: {tmpArduino?.QualidadeWifi} dBm";
            lblSEN_LatenciaLoop.Text = $"Latencia de Loop: {tmpArduino?.LatenciaLoop} ms";

        }
        /// <summary>
        /// Shows whether the visual operator asks for an avoidance, lists the obstacles that need
        /// one, and loads the sonar heatmap and radar images.
        /// </summary>
        private void AtualizarInformacoesSonar() {
            //Resumo do OperadorVisual
            var tmp = LogsOperacao.FirstOrDefault(x => x.Momento == this.MomentoAtual).OperadorVisual;
            // A missing summary counts as no avoidance and shows "Não".
            this.txtDesvioNecessario.Text = tmp?.Resumo?.DesvioNecessario == true ? "Sim" : "Não";
            // With no summary, GetValueOrDefault yields the enum's default value, and that value
            // is what appears.
            this.txtDirecaoDesvio.Text = (tmp?.Resumo?.DirecaoDesvio).GetValueOrDefault().ToString();
            // The columns are created only on the first call, while the grid has none.
            if (this.gridObstaculos.Columns.Count == 0) {
                this.gridObstaculos.Columns.Clear();
                this.gridObstaculos.Columns.Add("clDistancia", "Distância");
                this.gridObstaculos.Columns.Add("clLargura", "Largura");
                this.gridObstaculos.Columns.Add("clAltura", "Altura");
                this.gridObstaculos.Columns.Add("clEspacoEsquerda", "Espaço à Esquerdo");
                this.gridObstaculos.Columns.Add("clEspacoDireita", "Espaço à Direita");
                this.gridObstaculos.Columns.Add("clDesvioNecessario", "Desvio Necessário");
                this.gridObstaculos.Columns.Add("clDirecaoDesvio", "Direção Desvio");
            }
            // Rows are cleared on every call, so the grid only ever shows the current moment.
            this.gridObstaculos.Rows.Clear();
            if (tmp?.Resumo?.Obstaculos != null) {
                // Only obstacles that need an avoidance are listed, nearest first. If Resumo or
                // Obstaculos is null, no rows are listed.
                foreach (var item in tmp?.Resumo?.Obstaculos?.Where(x => x.DesvioNecessario)?.OrderBy(x => x.DistanciaMedia_mm)) {
                    this.gridObstaculos.Rows.Add(new object[]{
                        item.DistanciaMedia_mm.ToString("0.00"),
                        item.Largura_mm.ToString("0.00"),
                        item.Altura_mm.ToString("0.00"),
                        item.DistanciaLivreEsquerda.ToString("0.00"),
                        item.DistanciaLivreDireita.ToString("0.00"),
                        item.DesvioNecessario == true ? "Sim" : "Não",
                        item.DirecaoDesvio.ToString()
                    });
                }
            }
            //Mostra o mapa de calor do sonar
            this.picMapaCalor.Image = CarregarImagemCamera(this.pathImagensCaminho, "_heatmap");
            //Mostra o radar do sonar
            this.picSonarRadar.Image = CarregarImagemCamera(this.pathImagensCaminho, "_radar");
            // With the grid option checked, the radar image is disposed and taken off the picture
            // box, so no repaint draws a disposed image.
            if (this.chbGrade.Checked) {
                this.picSonarRadar.Image?.Dispose();
                this.picSonarRadar.Image = null;
            }
        }
        /// <summary>
        /// Uses the segmentation image as the panel background. Zoom scales it to fit while keeping
        /// its aspect ratio, and Invalidate forces the panel to repaint with it.
        /// </summary>
        private void AtualizarInformacoesCameraCaminho() {
            this.pnlCaminho.BackgroundImage = FuncoesGlobais.CarregarImagemCamera(this.pathImagensCaminho, "_segmentacao");
            this.pnlCaminho.BackgroundImageLayout = ImageLayout.Zoom;
            this.pnlCaminho.Invalidate();
        }
        /// <summary>
        /// Works like the sensing summary, but on the CPU chart and the CPU component combo.
        /// </summary>
        private void AtualizarInformacoesCPU() {
            //Defini o index atual no grafico
            graficoCpu.AtualizarDados(idxMomentoAtual, null, null);
            //Resumo do componente selecionado
            if (cmbCpu_Componente.SelectedIndex > -1) {
                var valoresTotal = graficoCpu.Series.FirstOrDefault(x => x.Titulo == cmbCpu_Componente.Text).Valores;
                var valoresConsiderar = valoresTotal.Take(idxMomentoAtual + 1).ToList();
                this.txtCpu_Atual.Text = valoresConsiderar[idxMomentoAtual].ToString("0.00");
                this.txtCpu_Media.Text = valoresConsiderar.Average().ToString("0.00");
                this.txtCpu_Mediana.Text = FuncoesMatematicas.CalcularMediana(valoresConsiderar).ToString("0.00");
                this.txtCpu_Moda.Text = FuncoesMatematicas.CalcularModa(valoresConsiderar).ToString("0.00");
                this.txtCpu_Minimo.Text = valoresConsiderar.Min().ToString("0.00");
                this.txtCpu_Maximo.Text = valoresConsiderar.Max().ToString("0.00");
            }
        }

        /// <summary>
        /// Draws the control angle with its sign taken from the Dir control's last direction.
        /// </summary>
        private void pnlOrientacaoDirecional_Paint(object sender, PaintEventArgs e) {
            var tmpLOG = LogsOperacao.FirstOrDefault(x => x.Momento == this.MomentoAtual);
            double angulo = tmpLOG?.Controle?.Angulo ?? 0;
            // When no control or no Dir control type exists, the direction falls back to 0.
            var direcao = tmpLOG?.Controle?.TiposControle?.FirstOrDefault(x => x.Tipo == LanveVio.Models.Enums.T_Code.Dir)?.UltimaDirecao ?? 0;
            // Esquerda makes the angle negative and Direita keeps it positive. Any other direction
            // zeroes it, so 15 to the left draws as -15, while an unmatched direction draws as 0.
            angulo *= (direcao) switch {
                LanveVio.Models.Enums.Direcao.Esquerda => -1,
                LanveVio.Models.Enums.Direcao.Direita => 1,
                _ => 0,
            };
            FuncoesGlobais.DesenharInclinacao(sender as Panel, e, (float)angulo, 90);
        }
        /// <summary>
        /// Draws the real GPS heading as the main angle and the movement heading as the second one.
        /// Each falls back to 0 when GPS data is absent.
        /// </summary>
        private void pnlOrientacaoGPS_Paint(object sender, PaintEventArgs e) {
            var tmpGPS = LogsOperacao.FirstOrDefault(x => x.Momento == this.MomentoAtual)?.Gps;
            double angulo = tmpGPS?.OrientacaoReal ?? 0;
            double angulo2 = tmpGPS?.OrientacaoMovimento ?? 0;
            FuncoesGlobais.DesenharInclinacao(sender as Panel, e, (float)angulo, 90, (float)angulo2);
        }
        private void pnlOrientacaoMagnetometro_Paint(object sender, PaintEventArgs e) {
        }
        private void pnlOrientacaoCaminho_Paint(object sender, PaintEventArgs e) {
            var tmpOperacaoSensoriamentoNoPonto = LogsOperacao.FirstOrDefault(x => x.Momento == this.MomentoAtual);
            // The next point's orientation is the main angle and the path angle is the second one.
            double angulo = tmpOperacaoSensoriamentoNoPonto?.Trajetoria.ProximoPonto.Orientacao ?? 0;
            double angulo2 = tmpOperacaoSensoriamentoNoPonto?.Trajetoria.AnguloCaminho ?? 0;
            FuncoesGlobais.DesenharInclinacao(sender as Panel, e, (float)angulo, 90, (float)angulo2);
        }
        private void pnlOrientacaoDif_Paint(object sender, PaintEventArgs e) {
            // Averages the next-point orientation error over every entry sharing this moment. Two
            // entries with 4 and 8 draw 6, and no entries draw 0.
            var tmps = LogsOperacao.Where(x => x.Momento == this.MomentoAtual).ToList();
            var angulo = tmps.Any() ? tmps.Average(x => x.Trajetoria.ErroOrientacaoAngularProximoPonto) : 0;
            FuncoesGlobais.DesenharInclinacao(sender as Panel, e, (float)angulo, 90);
        }

        private void pnlAtuadores_Paint(object sender, PaintEventArgs e) {
            var tmpAtuSensoriamento = LogsAtuador.FirstOrDefault(x => x.Momento == this.MomentoAtual);
            // Without an actuator log for this moment the panel is left undrawn.
            if (tmpAtuSensoriamento == null) { return; }
            // The pump counts as on whenever PotenciaBomba is above zero.
            Models.Modules.AtuadorFuncoesGerais.DesenharAtuadores(
                container: this.pnlAtuadores,
                e: e,
                bicos: tmpAtuSensoriamento.Bicos,
                bombaLigada: tmpAtuSensoriamento.PotenciaBomba > 0,
                pressaoBarraB: tmpAtuSensoriamento.PressaoLinha,
                tempoPulverizador: tmpAtuSensoriamento.TempoPulverizadorAtuado
            );
        }
    }
}
