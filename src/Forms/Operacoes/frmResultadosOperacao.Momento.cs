/*
 * Lets the user move through a recorded operation one logged moment at a time and refreshes every
 * panel of the results form for the selected moment. The search group boxes are wired by finding
 * their combos and buttons through name substrings. A search sorts one chart series by value and
 * stores the resulting sample indices in idxValoresFiltro, which the previous and next buttons
 * step through using idxMomentoFiltro. AtualizarDadosMomento then refreshes each section in turn:
 * operation figures, cameras, GPS and the rest. Camera bitmaps are loaded from disk with a black
 * fallback, and the old image in each PictureBox is disposed when a new one replaces it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Operadores;

namespace LanveVio.Forms.Operacoes
{
    public partial class frmResultadosOperacao : Form
    {
        /// <summary>
        /// Each grid is cleared before its columns are added, so calling this again rebuilds the
        /// columns instead of appending duplicates.
        /// </summary>
        void InicializarGridsComandos()
        {
            this.dtComandosMov.Columns.Clear();
            this.dtComandosMov.Columns.Add("clDirecao", "Direção");
            this.dtComandosMov.Columns.Add("clRPMSP", "RPM SP");

            this.dtComandosDir.Columns.Clear();
            this.dtComandosDir.Columns.Add("clDirecao", "Direção");
            this.dtComandosDir.Columns.Add("clAnguloSP", "Angulo SP");
            this.dtComandosDir.Columns.Add("clTipoMovimento", "Tipo Movimento");

            this.dtComandosAtu.Columns.Clear();
            this.dtComandosAtu.Columns.Add("clB0", "B0");
            this.dtComandosAtu.Columns.Add("clB1", "B1");
            this.dtComandosAtu.Columns.Add("clB2", "B2");
            this.dtComandosAtu.Columns.Add("clB3", "B3");
        }

        /// <summary>
        /// Each group box gets the series titles of its own chart, so a component chosen there
        /// always matches a series title when a search runs.
        /// </summary>
        void InicializarCombosBusca()
        {
            this.CarregarInformacoesBusca(this.gpbMOV_Alimentacao_Filtro, this.graficoMovAlimentacao.Series.Select(x => x.Titulo).ToArray());
            this.CarregarInformacoesBusca(this.gpbMOV_Temperatura_Filtro, this.graficoMovTemperatura.Series.Select(x => x.Titulo).ToArray());
            this.CarregarInformacoesBusca(this.gpbMOV_Geral_Filtro, this.graficoMovGeral.Series.Select(x => x.Titulo).ToArray());
            this.CarregarInformacoesBusca(this.gpbSEN_Filtro, this.graficoSen.Series.Select(x => x.Titulo).ToArray());
            this.CarregarInformacoesBusca(this.gpbCpu_Filtro, this.graficoCpu.Series.Select(x => x.Titulo).ToArray());
            this.CarregarInformacoesBusca(this.gpbCameras_Filtro, this.graficoCameras.Series.Select(x => x.Titulo).ToArray());
        }

        /// <summary>
        /// Controls are found by a substring of their Name, so each group box needs exactly the
        /// expected combos and buttons. Handlers are attached with +=, so each extra call on the
        /// same group box adds another subscription.
        /// </summary>
        void CarregarInformacoesBusca(GroupBox gpb, string[] Componentes)
        {
            var cmbFiltro = gpb.Controls.OfType<ComboBox>().FirstOrDefault(x => x.Name.Contains("Filtro"));
            cmbFiltro.Items.Clear();
            cmbFiltro.Items.AddRange(cmbItemsBuscaPor);

            var cmbComponente = gpb.Controls.OfType<ComboBox>().FirstOrDefault(x => x.Name.Contains("Componente"));
            cmbComponente.Items.Clear();
            cmbComponente.Items.AddRange(Componentes);
            cmbComponente.SelectedIndexChanged += cmbComponente_SelectedIndexChanged;

            var btnRedefinir = gpb.Controls.OfType<Button>().FirstOrDefault(x => x.Name.Contains("Redefinir"));
            btnRedefinir.Click += this.btnRedefinirBusca_Click;

            var btnBuscar = gpb.Controls.OfType<Button>().FirstOrDefault(x => x.Name.Contains("Buscar"));
            btnBuscar.Click += this.btnBuscarMomento_Click;

            var btnAnterior = gpb.Controls.OfType<Button>().FirstOrDefault(x => x.Name.Contains("Anterior"));
            btnAnterior.Click += this.btnAnteriorFiltro_Click;

            var btnProximo = gpb.Controls.OfType<Button>().FirstOrDefault(x => x.Name.Contains("Proximo"));
            btnProximo.Click += this.btnProximoFiltro_Click;
        }

        /// <summary>
        /// Steps back one entry in the sorted index list and moves the trackbar to that sample. It
        /// does nothing when no search is active or the first entry is already shown.
        /// </summary>
        private void btnAnteriorFiltro_Click(object sender, EventArgs e)
        {
            if (!this.idxValoresFiltro.Any() || this.idxMomentoFiltro <= 0)
                return;

            this.idxMomentoFiltro--;
            this.trbMomento.Value = this.idxValoresFiltro[this.idxMomentoFiltro];
            this.AtualizarDadosMomento();
        }

        private void btnProximoFiltro_Click(object sender, EventArgs e)
        {
            // The upper bound is Count() - 1, so the cursor stops on the last sorted sample.
            if (!this.idxValoresFiltro.Any() || this.idxMomentoFiltro >= this.idxValoresFiltro.Count() - 1)
                return;

            this.idxMomentoFiltro++;
            this.trbMomento.Value = this.idxValoresFiltro[this.idxMomentoFiltro];
            this.AtualizarDadosMomento();
        }

        private void cmbComponente_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.AtualizarDadosMomento();
        }

        /// <summary>
        /// The sender's parent is taken as the group box, so this handler only works for buttons
        /// placed directly inside one.
        /// </summary>
        private void btnRedefinirBusca_Click(object sender, EventArgs e)
        {
            GroupBox gpb = (GroupBox)((Button)sender).Parent;

            var cmbFiltro = gpb.Controls.OfType<ComboBox>().FirstOrDefault(x => x.Name.Contains("Filtro"));
            cmbFiltro.SelectedIndex = -1;

            var cmbComponente = gpb.Controls.OfType<ComboBox>().FirstOrDefault(x => x.Name.Contains("Componente"));
            cmbComponente.SelectedIndex = -1;

            // Emptying idxValoresFiltro turns off previous/next navigation until a new search
            // runs.
            this.idxMomentoFiltro = 0;
            this.idxValoresFiltro = new List<int>();
            this.AtualizarDadosMomento();
        }
        /// <summary>
        /// Both combos must have a selection; otherwise the click is ignored.
        /// </summary>
        private void btnBuscarMomento_Click(object sender, EventArgs e)
        {
            GroupBox gpb = (GroupBox)((Button)sender).Parent;
            var cmbFiltro = gpb.Controls.OfType<ComboBox>().FirstOrDefault(x => x.Name.Contains("Filtro"));

            if (cmbFiltro.SelectedIndex < 0)
                return;

            var cmbComponente = gpb.Controls.OfType<ComboBox>().FirstOrDefault(x => x.Name.Contains("Componente"));

            if (cmbComponente.SelectedIndex < 0)
                return;

            GraficoInterativoModel grafico = null;

            // Picks the chart from a substring of the group box name. If no name matches, grafico
            // stays null and the search does nothing.
            if (gpb.Name.Contains("SEN"))
                grafico = this.graficoSen;
            else if (gpb.Name.Contains("MOV_Temperatura"))
                grafico = this.graficoMovTemperatura;
            else if (gpb.Name.Contains("MOV_Alimentacao"))
                grafico = this.graficoMovAlimentacao;
            else if (gpb.Name.Contains("MOV_Geral"))
                grafico = this.graficoMovGeral;
            else if (gpb.Name.Contains("Cpu"))
                grafico = this.graficoCpu;
            else if (gpb.Name.Contains("Cameras"))
                grafico = this.graficoCameras;

            if (grafico != null)
            {
                // Pairs each series value with its sample index so the original index survives
                // sorting. Example: values [5, 9, 2] become (5,0), (9,1), (2,2).
                List<(double valor, int idx)> valoresComIndex = grafico.Series.FirstOrDefault(x => x.Titulo == cmbComponente.Text).Valores.Select((x, i) => (valor: x, idx: i)).ToList();
                // Index 0 sorts highest first and index 1 lowest first; any other choice keeps
                // chronological order. For [5, 9, 2], descending gives indices [1, 0, 2].
                if (cmbFiltro.SelectedIndex == 0)
                    valoresComIndex = valoresComIndex.OrderByDescending(x => x.valor).ToList();
                else if (cmbFiltro.SelectedIndex == 1)
                    valoresComIndex = valoresComIndex.OrderBy(x => x.valor).ToList();

                this.idxValoresFiltro = valoresComIndex.Select(x => x.idx).ToList();
                this.idxMomentoFiltro = 0;
                // Reading entry 0 assumes the series has at least one value. The trackbar jumps to
                // the best-ranked sample.
                this.trbMomento.Value = this.idxValoresFiltro[this.idxMomentoFiltro];
            }
        }

        /// <summary>
        /// Builds the file name from Caminho, the trackbar value and ".jpeg", then puts complemento
        /// before the extension. Example: "cam_" at value 12 with "_rgb" gives "cam_12_rgb.jpeg".
        /// The caller owns the returned bitmap.
        /// </summary>
        private Bitmap CarregarImagemCamera(string Caminho, string complemento = "")
        {
            string caminho = Caminho + this.trbMomento.Value.ToString() + ".jpeg";
            if (!string.IsNullOrEmpty(complemento))
                caminho = caminho.Replace(".jpeg", complemento + ".jpeg");

            // A 1x1 black bitmap is returned when the file is missing or cannot be loaded, so
            // callers always get an image.
            Bitmap defaultBitmap = new Bitmap(1, 1);
            using (Graphics g = Graphics.FromImage(defaultBitmap))
            {
                g.Clear(Color.Black);
            }

            Bitmap defaultBitmapClone = new Bitmap(defaultBitmap);
            defaultBitmap.Dispose();

            if (!System.IO.File.Exists(caminho))
                return defaultBitmapClone;

            try
            {
                // Copying into a new Bitmap lets the using block dispose the image read by
                // Image.FromFile, which releases the lock on the file while the copy stays usable.
                using (Image imagem = Image.FromFile(caminho))
                {
                    Bitmap carregada = new Bitmap(imagem);
                    defaultBitmapClone.Dispose();
                    return carregada;
                }
            }
            catch (Exception)
            {
                return defaultBitmapClone;
            }
        }

        /// <summary>
        /// The new image is assigned before the old one is disposed, so the PictureBox never holds
        /// a disposed image. Passing the image it already shows is allowed and disposes nothing.
        /// </summary>
        private void TrocarImagem(PictureBox pic, Image nova)
        {
            Image antiga = pic.Image;
            pic.Image = nova;
            if (antiga != null && !ReferenceEquals(antiga, nova))
                antiga.Dispose();
        }

        /// <summary>
        /// Returns a new bitmap copied from bitmapOriginal, so the caller may dispose the original.
        /// Scale factors relate the frame's width and height to the image size.
        /// </summary>
        private Bitmap DesenharDeteccoesErvas(WeedWorkerAnaliseModel frame, Bitmap bitmapOriginal)
        {
            Bitmap clone = new Bitmap(bitmapOriginal);

            using (Graphics g = Graphics.FromImage(clone))
            {
                double escalaX = (double)clone.Width / frame.width;
                double escalaY = (double)clone.Height / frame.height;
            }

            return clone;
        }

        private void AtualizarDadosMomento()
        {
            // With no logs there is no moment to show, so every panel keeps its current content.
            if (!this.LogsOperacao.Any())
                return;

            // Expects a log whose Momento equals MomentoAtual.
            this.txtMomento.Text = this.LogsOperacao.FirstOrDefault(x => x.Momento == this.MomentoAtual).Momento.ToString("HH:mm:ss");

            this.AtualizarInformacoesOperacao();
            this.AtualizarInformacoesCameras();
            this.AtualizarInformacoesGPS();
            this.AtualizarInformacoesDirecional();
            this.AtualizarInformacoesMovimentacao();
            this.AtualizarInformacoesAtuador();
            this.AtualizarInformacoesSensoriamento();
            this.AtualizarInformacoesSonar();
            this.AtualizarInformacoesCPU();
            this.AtualizarInformacoesComandos();
            this.AtualizarInformacoesMPC();
        }

        void AtualizarInformacoesOperacao()
        {
            // LogsOperacao and LogsAtuador are read at the same index, so the two lists must line
            // up sample for sample.
            OperacaoSensoriamentoLogModel log = LogsOperacao[idxMomentoAtual];
            AtuSensoriamentoLogModel atuador = LogsAtuador[idxMomentoAtual];

            // Uses the logged consumption when it is non-zero and falls back to the actuator's
            // VolumeVazaoML otherwise.
            double herbicidaConsumido = log.Atuador.HerbicidaConsumido != 0d ? log.Atuador.HerbicidaConsumido : atuador.VolumeVazaoML;
            // Millilitres are divided by 1000 before being related to the first actuator log's
            // VolumeReservatorio, and the result is clamped to 0–100. Example: 250 ml with a
            // volume of 5 gives 0.25 / 5 × 100 = 5%.
            double herbicidaPercentual = FuncoesMatematicas.Clamp(((herbicidaConsumido / 1000d / this.LogsAtuador.FirstOrDefault().VolumeReservatorio) * 100d), 0d, 100d);
            int totalRuaErvasIdentificadas = 0;
            // Uses the logged per-weed value when non-zero. Otherwise it divides consumption by
            // the weed count, with a floor of 1 to avoid dividing by zero.
            double herbicidaPorErva = log.Atuador.HerbicidaPorErva != 0d ? log.Atuador.HerbicidaPorErva : herbicidaConsumido / (totalRuaErvasIdentificadas > 0 ? totalRuaErvasIdentificadas : 1);

            this.lblPercentualBateria.Text = $"Bateria {log.Bateria.PorcentagemBateria.ToString("0.00")}%";
            FuncoesGlobais.PreencheValorProgressBar(pgbPercentualBateria, log.Bateria.PorcentagemBateria);
            this.lblBateriaConsumida.Text = $"Consumido {log.Bateria.BateriaConsumida.ToString("0.00")}%";
            FuncoesGlobais.PreencheValorProgressBar(pgbPercentualReservatorio, atuador.PercentualReservatorio);
            this.lblPercentualReservatorio.Text = $"Reservatório {atuador.PercentualReservatorio.ToString("0.00")}%";
            FuncoesGlobais.PreencheValorProgressBar(pgbHerbicidaConsumido, herbicidaPercentual);
            this.lblHerbicidaConsumido.Text = $"Consumido {herbicidaConsumido.ToString("0.00")} ml";
            FuncoesGlobais.PreencheValorProgressBar(pgbBateriaConsumida, log.Bateria.BateriaConsumida);
            this.txtTempoMovimento.Text = FuncoesGlobais.ConverterSegundosParaHHmmss((int)log.Movimentacao.TempoMovimentoSegs);

            this.txtStatusOperacao.Text = log.StatusOperacao.ToString();
            this.txtStatusCarro.Text = log.Trajetoria.StatusCarro.ToString();
            this.txtHerbicidaPorErva.Text = $"{herbicidaPorErva.ToString("0.00")} ml";
            this.txtDentroRua.Text = log.Trajetoria.CorredorAtual.Dentro ? "Sim" : "Não";
            this.txtDirecaoCarro.Text = $"{log.Trajetoria.DirecaoCaminho.ToString()} ({log.Trajetoria.CorredorAtual.Idx.ToString()} - {log.Trajetoria.ProximoPonto.idxPonto.ToString()} - {log.Trajetoria.ProximoPonto.idxPontoCorredor.ToString()})";
            this.txtErvasNoRadar.Text = $"{log.Atuador.ErvasNoRadar.ToString()} ({(log.Atuador.PercentualErvasNoRadar * 100d).ToString("0.00")}%)";
            this.txtErvasTerreno.Text = log.Atuador.PercentualErvasTerreno.ToString("0.00");

            this.txtTipoMovimento.Text = log.Controle.TipoMovimento.ToString();
            // Converts m/s to km/h with the factor 3.6; 2 m/s shows as "7.20 km/h (2.00 m/s)".
            this.txtVelocidade.Text = $"{(log.Movimentacao.VelocidadeMedia * 3.6).ToString("0.00")} km/h ({log.Movimentacao.VelocidadeMedia.ToString("0.00")} m/s)";
            this.txtDirecaoControle.Text = $"{(log.Controle?.Direcao ?? Direcao.Parado).ToString()} ({(log.Controle?.Latencia ?? 0d).ToString("0.00")} s)";
            // The setpoint is a percentage of RPM_Max_Roda; 50% of a 100 rpm maximum shows 50 rpm.
            // A missing Controle counts as 0.
            this.txtVelocidadeControle.Text = $"{((((log.Controle?.PercentualVelocidadeSP ?? 0d) * VariaveisEquipamento.RPM_Max_Roda) / 100d).ToString())} rpm";
            this.txtErvasIdentificadas.Text = $"{totalRuaErvasIdentificadas}";
            this.txtDistanciasLaterais.Text = $"{(log.Trajetoria.DistanciaEsquerda * 100d).ToString("0.00")} cm / {(log.Trajetoria.DistanciaDireita * 100d).ToString("0.00")} cm";
            this.txtErroLateral.Text = $"{(log.Controle.ErroLateral * 100d).ToString("0.00")} cm";
            this.txtNaMargem.Text = log.Trajetoria.NaMargemDoCorredor ? "Sim" : "Não";

            this.lblPercentualOperacao.Text = $"Operação {log.Trajetoria.ProgressoTrajeto.ToString("0.00")}%";
            FuncoesGlobais.PreencheValorProgressBar(pgbPercentualOperacao, log.Trajetoria.ProgressoTrajeto);

            // In MapaGPS mode the trajectory distance is compared with the planned total from the
            // last log. Other modes compare odometry with the last log's accumulated distance.
            double distanciaPercorrida = log.Modo == ModoOperacao.MapaGPS ? log.Trajetoria.DistanciaPercorrida : log.Movimentacao.DistanciaPercorridaTotal;
            double distanciaTotal = log.Modo == ModoOperacao.MapaGPS ? this.LogsOperacao[this.LogsOperacao.Count - 1].Trajetoria.DistanciaTotal : this.LogsOperacao[this.LogsOperacao.Count - 1].Movimentacao.DistanciaPercorridaTotal;
            this.txtDistanciaPercorrida.Text = $"{distanciaPercorrida.ToString("0.00")} m / {distanciaTotal.ToString("0.00")} m";

            double percentualRuaAndada = log.Trajetoria.CorredorAtual.Progresso;
            this.lblPercentualRua.Text = $"Rua {percentualRuaAndada.ToString("0.00")}%";
            FuncoesGlobais.PreencheValorProgressBar(pgbPercentualRua, percentualRuaAndada);

            // When DataFim's year differs from DataInicio's, DataFim is not used as the end, and
            // the last log's Momento is used instead.
            DateTime DataFimAux = log.DataFim.Year != log.DataInicio.Year ? this.LogsOperacao[this.LogsOperacao.Count - 1].Momento : log.DataFim;
            // The duration is formatted by adding seconds to a default DateTime, so "HH:mm:ss"
            // wraps after 24 hours.
            this.txtDuracaoOperacao.Text = $"{log.TempoDecorrido.ToString("HH:mm:ss")} / {new DateTime().AddSeconds((DataFimAux - log.DataInicio).TotalSeconds).ToString("HH:mm:ss")}";

            // Invalidate asks both panels to repaint so their Paint handlers draw the orientation
            // for the new moment.
            this.pnlOrientacaoCaminho.Invalidate();
            this.pnlOrientacaoDif.Invalidate();

            OperacaoModel.PopularTreeView(this.tvwFalhas, log.ModulosSaude);
            this.tvwFalhas.ExpandAll();
        }
        void AtualizarInformacoesCameras()
        {
            // The path image is swapped first, then its overlay information is refreshed.
            this.TrocarImagem(this.picCameraCaminho, this.CarregarImagemCamera(this.pathImagensCaminho, "_rgb"));
            this.AtualizarInformacoesCameraCaminho();

            // Loops over the camera count logged for this moment, so pathImagensSolo and the three
            // PictureBox arrays need at least that many entries.
            int qtdCameras = this.LogsOperacao[idxMomentoAtual].Atuador.QtdCamerasSolo;
            for (int i = 0; i < qtdCameras; i++)
            {
                Bitmap imagemRGB = this.CarregarImagemCamera(this.pathImagensSolo[i], "_rgb");
                // When drawing is on but no weed data was logged, the solo PictureBox keeps its
                // previous image. The loaded RGB bitmap is still used for the overlay below.
                if (this.chbDesenharErvas.Checked)
                {
                    WeedWorkerModel feedBackOre = this.LogsOperacao[idxMomentoAtual].OperadorErvas;
                    if (feedBackOre != null)
                    {
                        // The using block disposes the loaded bitmap once DesenharDeteccoesErvas
                        // has made its copy.
                        using (Bitmap original = imagemRGB)
                            imagemRGB = this.DesenharDeteccoesErvas(feedBackOre.Analise, original);
                        this.TrocarImagem(this.picsCamSolo[i], imagemRGB);
                    }
                }
                else
                {
                    this.TrocarImagem(this.picsCamSolo[i], imagemRGB);
                }

                Bitmap bitmapSegmentacao = this.CarregarImagemCamera(this.pathImagensSolo[i], "_segmentacao");
                this.TrocarImagem(this.picsCamSoloSeg[i], bitmapSegmentacao);
                // Blends the RGB image with the segmentation at 0.35 opacity.
                Bitmap bitmapOverlay = FuncoesGlobais.FazerOverlay(imagemRGB, bitmapSegmentacao, 0.35f, true);
                this.TrocarImagem(this.picsCamSoloOverlay[i], bitmapOverlay);
                // The RGB bitmap is freed only when no PictureBox displays it and the overlay is a
                // different object, so a shown image is never disposed.
                if (!ReferenceEquals(this.picsCamSolo[i].Image, imagemRGB) && !ReferenceEquals(bitmapOverlay, imagemRGB))
                    imagemRGB.Dispose();
            }

            this.graficoCameras.AtualizarDados(idxMomentoAtual, null, null);

            if (this.cmbCameras_Componente.SelectedIndex > -1)
            {
                // Statistics cover samples from the start up to and including the current moment.
                // Example: at index 2 with values [1, 3, 5, 7], the list is [1, 3, 5], the current
                // value is 5 and the mean is 3.
                List<double> camerasDados = this.graficoCameras.Series.FirstOrDefault(x => x.Titulo == this.cmbCameras_Componente.Text).Valores.Take(this.idxMomentoAtual + 1).ToList();
                this.txtCameras_Atual.Text = camerasDados[this.idxMomentoAtual].ToString("0.00");
                this.txtCameras_Media.Text = camerasDados.Average().ToString("0.00");
                this.txtCameras_Mediana.Text = FuncoesMatematicas.CalcularMediana(camerasDados).ToString("0.00");
                this.txtCameras_Moda.Text = FuncoesMatematicas.CalcularModa(camerasDados).ToString("0.00");
                this.txtCameras_Minimo.Text = camerasDados.Min().ToString("0.00");
                this.txtCameras_Maximo.Text = camerasDados.Max().ToString("0.00");
            }
        }
    }
}
