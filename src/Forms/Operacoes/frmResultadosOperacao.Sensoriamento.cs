/*
 * Fills the sensing, sonar, path camera, CPU and command views of the results form for the moment
 * currently selected. Each method reads the log entry at idxMomentoAtual (or the one whose Momento
 * equals MomentoAtual), writes formatted values into text boxes, grids, panels and charts, and
 * swaps in camera images for pathImagensCaminho. The methods share these index, log and path
 * fields, so those must point at the same moment before any of them runs. Replaced panel images
 * are disposed after the swap.
 */
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using LanveVio.Models.Operadores;
using LanveVio.Services;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace LanveVio.Forms.Operacoes
{
    public partial class frmResultadosOperacao : Form
    {
        #region Preencher tela

        /// <summary>
        /// Moves the sensing chart to the current moment, then fills the statistics for the chosen
        /// series, the IMU readouts and the control LED panels.
        /// </summary>
        private void AtualizarInformacoesSensoriamento()
        {
            graficoSen.AtualizarDados(idxMomentoAtual);

            // SelectedIndex -1 means no component is chosen, so the statistics boxes keep their
            // old text.
            if (cmbSen_Componente.SelectedIndex > -1)
            {
                var selecaoSerie = graficoSen.Series.FirstOrDefault(x => x.Titulo == cmbSen_Componente.Text);
                // Only samples up to the current moment count, so the statistics are cumulative:
                // with values [1,2,3,9] and idx 2, Take(3) gives [1,2,3], so current 3, mean 2,
                // min 1, max 3.
                var listaValores = selecaoSerie.Valores.Take(idxMomentoAtual + 1).ToList();
                txtSen_Atual.Text = listaValores[idxMomentoAtual].ToString("0.00");
                txtSen_Media.Text = listaValores.Average().ToString("0.00");
                txtSen_Mediana.Text = FuncoesMatematicas.CalcularMediana(listaValores).ToString("0.00");
                txtSen_Moda.Text = FuncoesMatematicas.CalcularModa(listaValores).ToString("0.00");
                txtSen_Minimo.Text = listaValores.Min().ToString("0.00");
                txtSen_Maximo.Text = listaValores.Max().ToString("0.00");
            }

            // IMU

            var logImu = LogsOperacao.FirstOrDefault(x => x.Momento == MomentoAtual).IMU;
            // A log without IMU data leaves the IMU readouts showing the previous moment.
            if (logImu != null)
            {
                // The label turns red when the IMU reports it has not started.
                lblMagnetometro.ForeColor = logImu.Iniciado ? Color.Black : Color.Red;
                pnlOrientacaoMagnetometro.Invalidate(); // <- redesenha apenas esse painel
                pnlInclinacao.Invalidate(); // <- redesenha apenas esse painel
                // Yaw is the negated real GPS heading, or 0 when the moment has no GPS data.
                visualizador3D.AtualizarAngulos(logImu.InclinacaoFrontal, logImu.InclinacaoLateral, -(LogsOperacao[idxMomentoAtual].Gps?.OrientacaoReal ?? 0), 1);
                txtTemperatura.Text = logImu.Temperatura.ToString("0.00");
                txtAltitude.Text = logImu.Altitude.ToString("0.00");
                // Pressure in Pa divided by 101300 gives atmospheres, e.g. 50650 Pa shows "50650
                // Pa (0.50 atm)".
                txtPressao.Text = logImu.Pressao.ToString() + " Pa (" + (logImu.Pressao / 101300.0).ToString("0.00") + " atm)";
            }

            // Controle

            var logSen = LogsSensoriamento.FirstOrDefault(x => x.Momento == MomentoAtual);
            // With no sensing log for this moment, the LED panels and Wi-Fi labels keep their
            // previous values.
            if (logSen == null)
                return;
            // Each LED is found by a signal ID containing "MN", "AT" or "OP" and its
            // StatusLEDLeitura reading; a missing link anywhere in the chain yields 0, so the
            // panel shows the dimmer "off" colour, and only a value of exactly 1 lights it.
            pnlManual.BackColor = Convert.ToDouble(logSen.Sinaleiros?.FirstOrDefault(x => x.ID.Contains("MN"))?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.StatusLEDLeitura)?.atual?.valor ?? 0) == 1 ? Color.Yellow : Color.Gold;
            pnlAutomatico.BackColor = Convert.ToDouble(logSen.Sinaleiros?.FirstOrDefault(x => x.ID.Contains("AT"))?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.StatusLEDLeitura)?.atual?.valor ?? 0) == 1 ? Color.Yellow : Color.Gold;
            pnlOperacao.BackColor = Convert.ToDouble(logSen.Sinaleiros?.FirstOrDefault(x => x.ID.Contains("OP"))?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.StatusLEDLeitura)?.atual?.valor ?? 0) == 1 ? Color.Green : Color.DarkGreen;

            // Wi-Fi quality is shown in dBm and loop latency in ms as stored.
            lblSEN_QualidadeWifi.Text = $"Qualidade Wi-Fi: {logSen.QualidadeWifi} dBm";
            lblSEN_LatenciaLoop.Text = $"Latencia de Loop: {logSen.LatenciaLoop} ms";
        }

        /// <summary>
        /// Shows the obstacle decision data, the heatmap, radar and detection overlay images, and
        /// the lidar obstacle list for the current moment.
        /// </summary>
        private void AtualizarInformacoesSonar()
        {
            var analises = LogsOperacao[idxMomentoAtual].OperadorVisual.Analises;
            // Missing analysis fields show 0.00 or an empty decision text.
            txtSonarDistanciaObstaculo.Text = (analises.matriz_confianca?.block?.d_obs_true_min_m ?? 0f).ToString("0.00");
            txtSonarDistanciaParada.Text = (analises.matriz_confianca?.block?.decision?.dist_necessaria ?? 0f).ToString("0.00");
            txtSonarDecisao.Text = analises.matriz_confianca?.block?.reason_detail ?? "";

            TrocarImagem(picMapaCalor, CarregarImagemCamera(pathImagensCaminho, "_heatmap"));
            TrocarImagem(picSonarRadar, CarregarImagemCamera(pathImagensCaminho, "_radar"));

            // The segmentation image is blended over the RGB frame at 35% opacity; both sources
            // are disposed once the result is assigned, and the old background only after the
            // panel holds the new one.
            var original = CarregarImagemCamera(pathImagensCaminho, "_rgb");
            var segmentacao = CarregarImagemCamera(pathImagensCaminho, "_segmentacao");
            Image antiga = pnlSonarDeteccoes.BackgroundImage;
            pnlSonarDeteccoes.BackgroundImage = original.FazerOverlay(segmentacao, opacity: 0.35f, ajustarSegundaImagem: true);
            antiga?.Dispose();
            original.Dispose();
            segmentacao.Dispose();
            pnlSonarDeteccoes.Invalidate();

            var analisesLivox = LogsOperacao[idxMomentoAtual].LivoxLidar;
            // Columns are built only on the first call, while the grid still has none.
            if (gridObstaculos.Columns.Count == 0)
            {
                gridObstaculos.Columns.Clear();
                gridObstaculos.Columns.Add("clDist", "Dist (m)");
                gridObstaculos.Columns.Add("clFrente", "Frente (m)");
                gridObstaculos.Columns.Add("clLateral", "Lat (m)");
                gridObstaculos.Columns.Add("clW", "W (m)");
                gridObstaculos.Columns.Add("clD", "D (m)");
                gridObstaculos.Columns.Add("clH", "H (m)");
                gridObstaculos.Columns.Add("clVoxels", "Voxels");
                gridObstaculos.Columns.Add("clTempo", "t (ms)");
            }

            // Rows are cleared every call, so a moment without lidar data leaves the grid empty.
            gridObstaculos.Rows.Clear();

            if (analisesLivox != null)
            {
                // The grid lists boxes nearest first by dist_xy_m, while the views below receive
                // the list in its stored order.
                var orderedBboxes = analisesLivox.bboxes.OrderBy(x => x.dist_xy_m).ToList();
                foreach (var bbox in orderedBboxes)
                {
                    // Cell order follows the column headers; cy fills the lateral column.
                    gridObstaculos.Rows.Add(
                        bbox.dist_xy_m.ToString("0.00"),
                        bbox.frente_m.ToString("0.00"),
                        bbox.cy.ToString("0.00"),
                        bbox.w.ToString("0.00"),
                        bbox.d.ToString("0.00"),
                        bbox.h.ToString("0.00"),
                        bbox.voxels,
                        bbox.t_ms);
                }

                view_top_down.SetBboxes(analisesLivox.bboxes);
                view_frontal.SetBboxes(analisesLivox.bboxes);
                // The 3D panel is invalidated so it repaints with the new boxes.
                pnlTridimensional.Invalidate();
                view_3d.SetBboxes(analisesLivox.bboxes);
            }
        }

        /// <summary>
        /// Shows the path segmentation errors, the corridor status, the time spent in each status
        /// on the current corridor, and the segmentation image.
        /// </summary>
        private void AtualizarInformacoesCameraCaminho()
        {
            var dadosMomento = LogsOperacao[idxMomentoAtual];
            
            txtCamCaminhoErroAngular.Text = (dadosMomento.OperadorVisual?.Analises?.segmentacao?.erro_angular ?? 0).ToString("0.00");
            txtCamCaminhoErroLateral.Text = (dadosMomento.OperadorVisual?.Analises?.segmentacao?.erro_lateral_pct ?? 0).ToString("0.00");
            // When any link is null, GetValueOrDefault gives the enum's default value.
            txtCamCaminhoStatusCarro.Text = (dadosMomento.OperadorVisual?.Analises?.segmentacao?.status_corredor).GetValueOrDefault().ToString();

            // A status absent from TempoPorStatus makes FirstOrDefault return a default pair whose
            // Value is 0, so the box shows "0.00 s".
            txtTempoEntrandoRua.Text = dadosMomento.Trajetoria.CorredorAtual.TempoPorStatus.FirstOrDefault(x => x.Key == StatusCarroMapa.EntrandoRua).Value.ToString("0.00") + " s";
            txtTempoCaminhandoRua.Text = dadosMomento.Trajetoria.CorredorAtual.TempoPorStatus.FirstOrDefault(x => x.Key == StatusCarroMapa.CaminhandoRua).Value.ToString("0.00") + " s";
            txtTempoSaindoRua.Text = dadosMomento.Trajetoria.CorredorAtual.TempoPorStatus.FirstOrDefault(x => x.Key == StatusCarroMapa.SaindoRua).Value.ToString("0.00") + " s";
            txtTempoParado.Text = dadosMomento.Trajetoria.CorredorAtual.TempoPorStatus.FirstOrDefault(x => x.Key == StatusCarroMapa.Parado).Value.ToString("0.00") + " s";
            txtTempoDirecionando.Text = dadosMomento.Trajetoria.CorredorAtual.TempoPorStatus.FirstOrDefault(x => x.Key == StatusCarroMapa.Direcionando).Value.ToString("0.00") + " s";
            txtTempoManobrando.Text = dadosMomento.Trajetoria.CorredorAtual.TempoPorStatus.FirstOrDefault(x => x.Key == StatusCarroMapa.Manobrando).Value.ToString("0.00") + " s";

            // The old image is disposed after the swap; Zoom keeps the aspect ratio inside the
            // panel.
            Image antiga = pnlCaminho.BackgroundImage;
            pnlCaminho.BackgroundImage = CarregarImagemCamera(pathImagensCaminho, "_segmentacao");
            antiga?.Dispose();
            pnlCaminho.BackgroundImageLayout = ImageLayout.Zoom;
            pnlCaminho.Invalidate();
        }

        /// <summary>
        /// Same pattern as the sensing statistics, applied to the CPU chart and its component
        /// selector.
        /// </summary>
        private void AtualizarInformacoesCPU()
        {
            graficoCpu.AtualizarDados(idxMomentoAtual);

            if (cmbCpu_Componente.SelectedIndex > -1)
            {
                var selecaoSerie = graficoCpu.Series.FirstOrDefault(x => x.Titulo == cmbCpu_Componente.Text);
                var listaValores = selecaoSerie.Valores.Take(idxMomentoAtual + 1).ToList();
                txtCpu_Atual.Text = listaValores[idxMomentoAtual].ToString("0.00");
                txtCpu_Media.Text = listaValores.Average().ToString("0.00");
                txtCpu_Mediana.Text = FuncoesMatematicas.CalcularMediana(listaValores).ToString("0.00");
                txtCpu_Moda.Text = FuncoesMatematicas.CalcularModa(listaValores).ToString("0.00");
                txtCpu_Minimo.Text = listaValores.Min().ToString("0.00");
                txtCpu_Maximo.Text = listaValores.Max().ToString("0.00");
            }
        }

        /// <summary>
        /// Refills one grid per control type group with that group's commands for the current
        /// moment.
        /// </summary>
        private void AtualizarInformacoesComandos()
        {
            var comandosCAN = LogsOperacao[idxMomentoAtual].Controle;

            foreach (var grupoComandos in comandosCAN.TiposControle)
            {
                // The grid is located anywhere under tabComandos by the name "dtComandos" plus the
                // group's Tipo.
                var grid = FuncoesGlobais.FindControlRecursive<DataGridView>(tabComandos, "dtComandos" + grupoComandos.Tipo);
                grid.Rows.Clear();
                foreach (var comando in grupoComandos.Comandos)
                {
                    // Each command string becomes one row split on ';', e.g. "a;b;c" fills three
                    // cells.
                    grid.Rows.Add(comando.Split(';'));
                }
            }
        }

        #endregion

    }
}
