/*
 * Drives the replay screen for a recorded operation, where the trackbar picks a sample and every
 * panel shows that moment. The search boxes hook each chart's combos and buttons by control name.
 * Searching sorts one chart series by value and keeps the sorted sample indices in
 * idxValoresFiltro, which the previous and next buttons walk through using idxMomentoFiltro.
 * AtualizarDadosMomento then refreshes operation, camera, GPS and directional data in turn.
 * Operation and camera values are read by idxMomentoAtual, so LogsOperacao and LogsAtuador must
 * share one index per sample.
 */
using LanveVio.Models;
using LanveVio.Models.Enums;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace LanveVio.Forms.Operacoes {
    public partial class frmResultadosOperacao : Form {
        /// <summary>
        /// Each group box is paired with the chart whose series titles fill its component combo.
        /// </summary>
        private void InicializarCombosBusca() {
            CarregarInformacoesBusca(gpbMOV_Alimentacao_Filtro, graficoMovAlimentacao.Series.Select(x => x.Titulo).ToArray());
            CarregarInformacoesBusca(gpbMOV_Temperatura_Filtro, graficoMovTemperatura.Series.Select(x => x.Titulo).ToArray());
            CarregarInformacoesBusca(gpbMOV_Geral_Filtro, graficoMovGeral.Series.Select(x => x.Titulo).ToArray());
            CarregarInformacoesBusca(gpbSEN_Filtro, graficoSen.Series.Select(x => x.Titulo).ToArray());
            CarregarInformacoesBusca(gpbCpu_Filtro, graficoCpu.Series.Select(x => x.Titulo).ToArray());
            CarregarInformacoesBusca(gpbCameras_Filtro, graficoCameras.Series.Select(x => x.Titulo).ToArray());
        }

        /// <summary>
        /// Controls are found by substring of their Name, so each group box needs exactly one combo
        /// or button whose name holds each keyword. The handlers are shared by all group boxes and
        /// find their own box through sender.Parent.
        /// </summary>
        private void CarregarInformacoesBusca(GroupBox gpb, String[] Componentes) {
            //
            // Configura combo box de filtros de busca
            //
            var cmb = gpb.Controls.OfType<ComboBox>().FirstOrDefault(x => x.Name.Contains("Filtro"));
            cmb.Items.Clear();
            cmb.Items.AddRange(cmbItemsBuscaPor);

            //
            // Configura combo box de componentes
            //
            cmb = gpb.Controls.OfType<ComboBox>().FirstOrDefault(x => x.Name.Contains("Componente"));
            cmb.Items.Clear();
            cmb.Items.AddRange(Componentes);
            cmb.SelectedIndexChanged += cmbComponente_SelectedIndexChanged;

            //
            // Configura botões da group box
            //
            var btn = gpb.Controls.OfType<Button>().FirstOrDefault(x => x.Name.Contains("Redefinir"));
            btn.Click += btnRedefinirBusca_Click;

            btn = gpb.Controls.OfType<Button>().FirstOrDefault(x => x.Name.Contains("Buscar"));
            btn.Click += btnBuscarMomento_Click;

            btn = gpb.Controls.OfType<Button>().FirstOrDefault(x => x.Name.Contains("Anterior"));
            btn.Click += btnAnteriorFiltro_Click;

            btn = gpb.Controls.OfType<Button>().FirstOrDefault(x => x.Name.Contains("Proximo"));
            btn.Click += btnProximoFiltro_Click;
        }

        /// <summary>
        /// The guard keeps idxMomentoFiltro at zero or above. With an empty filter list, as after a
        /// reset, the button does nothing.
        /// </summary>
        private void btnAnteriorFiltro_Click(object sender, EventArgs e) {
            if(idxValoresFiltro.Any() && idxMomentoFiltro > 0) {
                idxMomentoFiltro--;
                // The stored entry is a sample index, not a position, so it is written to the
                // trackbar directly.
                trbMomento.Value = idxValoresFiltro[idxMomentoFiltro];
                AtualizarDadosMomento();
            }
        }

        /// <summary>
        /// The guard keeps idxMomentoFiltro below Count, so the last sorted sample is the end of
        /// the walk.
        /// </summary>
        private void btnProximoFiltro_Click(object sender, EventArgs e) {
            if(idxValoresFiltro.Any() && idxMomentoFiltro < idxValoresFiltro.Count() - 1) {
                idxMomentoFiltro++;
                trbMomento.Value = idxValoresFiltro[idxMomentoFiltro];
                AtualizarDadosMomento();
            }
        }

        private void cmbComponente_SelectedIndexChanged(object sender, EventArgs e) {
            AtualizarDadosMomento();
        }

        /// <summary>
        /// Clears both combos and empties the filter list, so the previous and next buttons stop
        /// responding until a new search is run.
        /// </summary>
        private void btnRedefinirBusca_Click(object sender, EventArgs e) {
            var btn = (Button)sender;
            var gpb = (GroupBox)btn.Parent;

            //
            // Limpa o combo box de filtro
            //
            var cmb = gpb.Controls.OfType<ComboBox>().FirstOrDefault(x => x.Name.Contains("Filtro"));
            cmb.SelectedIndex = -1;

            cmb = gpb.Controls.OfType<ComboBox>().FirstOrDefault(x => x.Name.Contains("Componente"));
            cmb.SelectedIndex = -1;

            idxMomentoFiltro = 0;
            idxValoresFiltro = new List<int>();

            AtualizarDadosMomento();
        }

        /// <summary>
        /// Both combos must have a selection, otherwise the click is ignored. Item 0 of the filter
        /// combo sorts by highest value and item 1 by lowest. Any other item leaves the samples in
        /// time order.
        /// </summary>
        private void btnBuscarMomento_Click(object sender, EventArgs e) {
            var btn = (Button)sender;
            var gpb = (GroupBox)btn.Parent;

            //
            // Obtém o combo box de filtro
            //
            var cmbFiltro = gpb.Controls.OfType<ComboBox>().FirstOrDefault(x => x.Name.Contains("Filtro"));

            if(cmbFiltro.SelectedIndex < 0)
                return;

            var cmbComponente = gpb.Controls.OfType<ComboBox>().FirstOrDefault(x => x.Name.Contains("Componente"));

            if(cmbComponente.SelectedIndex < 0)
                return;

            GraficoInterativoModel grafico = null;

            // The group box name is matched against fixed keywords to choose the chart. A box
            // whose name matches none of them leaves grafico null and skips the search.
            if(gpb.Name.Contains("SEN"))
                grafico = graficoSen;
            else if(gpb.Name.Contains("MOV_Temperatura"))
                grafico = graficoMovTemperatura;
            else if(gpb.Name.Contains("MOV_Alimentacao"))
                grafico = graficoMovAlimentacao;
            else if(gpb.Name.Contains("MOV_Geral"))
                grafico = graficoMovGeral;
            else if(gpb.Name.Contains("Cpu"))
                grafico = graficoCpu;
            else if(gpb.Name.Contains("Cameras"))
                grafico = graficoCameras;

            //
            // Faz a busca
            //
            if(grafico != null) {
                // Pairs each value with its sample position before sorting, so the position
                // survives the reorder. For example, values [3, 7, 5] become (3,0), (7,1), (5,2).
                var valuesWithIndices = grafico.Series.FirstOrDefault(x => x.Titulo == cmbComponente.Text).Valores.Select((x, i) => new { valor = x, idx = i }).ToList();

                // LINQ ordering is stable, so equal values stay in time order. Sorting [3, 7, 5]
                // descending gives positions [1, 2, 0].
                if(cmbFiltro.SelectedIndex == 0)
                    valuesWithIndices = valuesWithIndices.OrderByDescending(x => x.valor).ToList();
                else if(cmbFiltro.SelectedIndex == 1)
                    valuesWithIndices = valuesWithIndices.OrderBy(x => x.valor).ToList();

                idxValoresFiltro = valuesWithIndices.Select(x => x.idx).ToList();
                idxMomentoFiltro = 0;
                // Jumps to the best match. No refresh call is made here, unlike the previous and
                // next buttons.
                trbMomento.Value = idxValoresFiltro[idxMomentoFiltro];
            }
        }

        /// <summary>
        /// Builds the file name from the trackbar sample. With Caminho "cam/", sample 42 and
        /// complemento "_rgb", ".jpeg" is rewritten to give "cam/42_rgb.jpeg".
        /// </summary>
        private Bitmap CarregarImagemCamera(String Caminho, String complemento = "") {
            var caminhoArquivo = Caminho + trbMomento.Value.ToString() + ".jpeg";

            if(!String.IsNullOrEmpty(complemento))
                caminhoArquivo = caminhoArquivo.Replace(".jpeg", complemento + ".jpeg");

            //
            // Cria um bitmap 1x1 e preenche com preto
            // para utilizar caso o arquivo não exista
            //
            var blankImage = new Bitmap(1, 1);

            using(var g = Graphics.FromImage(blankImage))
                g.Clear(Color.Black);

            // A 1x1 black bitmap is returned when the file is missing or cannot be read.
            var blankImageCopy = new Bitmap(blankImage);

            if(File.Exists(caminhoArquivo)) {
                try {
                    // The file image is copied into a new Bitmap and then disposed. GDI+ keeps a
                    // file loaded with Image.FromFile locked until that image is disposed.
                    using(var imagemArquivo = Image.FromFile(caminhoArquivo))
                        return new Bitmap(imagemArquivo);
                }
                catch(Exception) {

                }
            }

            return blankImageCopy;
        }

        /// <summary>
        /// Works on a copy, so the caller keeps ownership of bitmapOriginal and may dispose it.
        /// </summary>
        private Bitmap DesenharDeteccoesErvas(Models.Operadores.WeedWorkerAnaliseModel frame, Bitmap bitmapOriginal) {
            var bmp = new Bitmap(bitmapOriginal);

            using(Graphics g = Graphics.FromImage(bmp)) {
                // Detections are in the analysis frame's pixel space and are scaled to the bitmap.
                // For a 640-wide frame on a 1280-wide image, scaleX is 2 and a box x of 100 is
                // drawn at 200.
                var scaleX = (double)bmp.Width / frame.width;
                var scaleY = (double)bmp.Height / frame.height;

                foreach(var det in frame.deteccoes) {
                    // bbox is read as left, top, width and height, each scaled on its own axis.
                    int x = (int)(det.bbox[0] * scaleX);
                    int y = (int)(det.bbox[1] * scaleY);
                    int w = (int)(det.bbox[2] * scaleX);
                    int h = (int)(det.bbox[3] * scaleY);

                    // retângulo
                    g.DrawRectangle(new Pen(Color.Red, 2), x, y, w, h);

                    // texto
                    string text = $"{det.descricao} | {det.confianca.ToString("0.00")} | ({det.id})";
                    // The label sits 15 pixels above the box's top edge.
                    g.DrawString(text,
                        new Font("Arial", 20),
                        Brushes.White,
                        new PointF(x, y - 15));
                }
            }

            return bmp;
        }


        /// <summary>
        /// Does nothing while no logs are loaded. Otherwise it shows the time of the log matching
        /// MomentoAtual, then runs every section updater in a fixed order.
        /// </summary>
        private void AtualizarDadosMomento() {
            if(!LogsOperacao.Any())
                return;

            txtMomento.Text = LogsOperacao.FirstOrDefault(x => x.Momento == MomentoAtual).Momento.ToString("HH:mm:ss");

            AtualizarInformacoesOperacao();
            AtualizarInformacoesCameras();
            AtualizarInformacoesGPS();
            AtualizarInformacoesDirecional();
            AtualizarInformacoesMovimentacao();
            AtualizarInformacoesAtuador();
            AtualizarInformacoesSensoriamento();
            AtualizarInformacoesSonar();
            AtualizarInformacoesCPU();
        }

        private void AtualizarInformacoesOperacao() {
            var registroAtual = LogsOperacao[idxMomentoAtual];

            var atuador = LogsAtuador[idxMomentoAtual];
            // A zero HerbicidaConsumido in the operation log falls back to the actuator's flow
            // volume for the same sample.
            var volumeHerbicidaConsumido = registroAtual.Atuador.HerbicidaConsumido != 0 ? registroAtual.Atuador.HerbicidaConsumido : atuador.VolumeVazaoML;

            // Converts ml to litres and takes the share of the reservoir volume from the first
            // actuator log, clamped to 0–100. For example, 2500 ml against a 10-litre reservoir
            // gives 25%.
            var percentualHerbicidaConsumido = FuncoesMatematicas.Clamp((volumeHerbicidaConsumido / 1000) / LogsAtuador.FirstOrDefault().VolumeReservatorio * 100, 0, 100);

            // ErvasIdentificadas is a sequence of dictionaries, and every count in every
            // dictionary is summed.
            var ervasIdentificadas = registroAtual.Atuador.ErvasIdentificadas.Sum(dict => dict.Values.Sum());
            // The divisor falls back to 1 when no weeds are counted, so 2500 ml over 0 weeds shows
            // 2500 ml instead of dividing by zero.
            var herbicidaPorErva = registroAtual.Atuador.HerbicidaPorErva != 0 ? registroAtual.Atuador.HerbicidaPorErva : volumeHerbicidaConsumido / (ervasIdentificadas > 0 ? ervasIdentificadas : 1);

            lblPercentualBateria.Text = "Bateria " + registroAtual.Bateria.PorcentagemBateria.ToString("0.00") + "%";
            FuncoesGlobais.PreencheValorProgressBar(pgbPercentualBateria, registroAtual.Bateria.PorcentagemBateria);

            lblBateriaConsumida.Text = "Consumido " + registroAtual.Bateria.BateriaConsumida.ToString("0.00") + "%";
            FuncoesGlobais.PreencheValorProgressBar(pgbPercentualReservatorio, atuador.PercentualReservatorio);

            lblPercentualReservatorio.Text = "Reservatório " + atuador.PercentualReservatorio.ToString("0.00") + "%";
            FuncoesGlobais.PreencheValorProgressBar(pgbHerbicidaConsumido, percentualHerbicidaConsumido);

            lblHerbicidaConsumido.Text = "Consumido " + volumeHerbicidaConsumido.ToString("0.00") + " ml";
            FuncoesGlobais.PreencheValorProgressBar(pgbBateriaConsumida, registroAtual.Bateria.BateriaConsumida);

            txtTempoMovimento.Text = FuncoesGlobais.ConverterSegundosParaHHmmss((int)registroAtual.Movimentacao.TempoMovimentoSegs);
            txtStatusOperacao.Text = registroAtual.StatusOperacao.ToString();
            txtStatusCarro.Text = registroAtual.Trajetoria.StatusCarro.ToString();
            txtHerbicidaPorErva.Text = herbicidaPorErva.ToString("0.00") + " ml";
            txtDentroRua.Text = registroAtual.Trajetoria.CorredorAtual.Dentro ? "Sim" : "Não";
            txtDirecaoCarro.Text = registroAtual.Trajetoria.DirecaoCaminho.ToString();
            txtErvasNoRadar.Text = registroAtual.Atuador.ErvasNoRadar.ToString();
            txtErvasTerreno.Text = registroAtual.Atuador.PercentualErvasTerreno.ToString("0.00");
            txtTipoMovimento.Text = registroAtual.Controle.TipoMovimento.ToString();
            // km/h divided by 3.6 gives m/s, so 7.2 km/h shows as 2.00 m/s.
            txtVelocidade.Text = registroAtual.Movimentacao.VelocidadeMedia.ToString("0.00") + " km/h (" + (registroAtual.Movimentacao.VelocidadeMedia / 3.6).ToString("0.00") + " m/s)";
            txtDirecaoControle.Text = registroAtual.Controle?.Direcao.ToString() ?? Direcao.Parado.ToString();
            // The setpoint percentage scales RPM_Max_Roda, so 50% shows half the maximum. A null
            // Controle shows 0 rpm.
            txtVelocidadeControle.Text = ((registroAtual.Controle?.PercentualVelocidadeSP ?? 0) * Models.VariaveisEquipamento.RPM_Max_Roda / 100).ToString() + " rpm";
            txtErvasIdentificadas.Text = $"{ervasIdentificadas}";
            txtDistanciaEsquerda.Text = registroAtual.Trajetoria.DistanciaEsquerda.ToString("0.00");
            txtDistanciaDireita.Text = registroAtual.Trajetoria.DistanciaDireita.ToString("0.00");
            txtNaMargem.Text = registroAtual.Trajetoria.NaMargemDoCorredor ? "Sim" : "Não";

            lblPercentualOperacao.Text = "Operação " + registroAtual.Trajetoria.ProgressoTrajeto.ToString("0.00") + "%";
            FuncoesGlobais.PreencheValorProgressBar(pgbPercentualOperacao, registroAtual.Trajetoria.ProgressoTrajeto);

            // MapaGPS mode uses trajectory distances, with the planned total from the last log.
            // Other modes use the cumulative movement distance, with the last log's cumulative
            // value as the total.
            var distancia = registroAtual.Modo == ModoOperacao.MapaGPS ? registroAtual.Trajetoria.DistanciaPercorrida : registroAtual.Movimentacao.DistanciaPercorridaTotal;
            var distanciaTotal = registroAtual.Modo == ModoOperacao.MapaGPS ? LogsOperacao[LogsOperacao.Count - 1].Trajetoria.DistanciaTotal : LogsOperacao[LogsOperacao.Count - 1].Movimentacao.DistanciaPercorridaTotal;
            txtDistanciaPercorrida.Text = distancia.ToString("0.00") + " m / " + distanciaTotal.ToString("0.00") + " m";

            var percentualRua = registroAtual.Trajetoria.CorredorAtual.Progresso;
            lblPercentualRua.Text = "Rua " + percentualRua.ToString("0.00") + "%";
            FuncoesGlobais.PreencheValorProgressBar(pgbPercentualRua, percentualRua);

            //
            // Tempo decorrido
            //
            DateTime dataFimCalculo;

            // When the start and end years differ, for example when DataFim holds
            // default(DateTime), the last log's Momento is used as the end.
            if(registroAtual.DataFim.Year != registroAtual.DataInicio.Year)
                dataFimCalculo = LogsOperacao[LogsOperacao.Count - 1].Momento;
            else
                dataFimCalculo = registroAtual.DataFim;

            // The span is added to default(DateTime) so it can be formatted as HH:mm:ss. Spans of
            // 24 hours or more wrap, so 90000 s shows 01:00:00.
            txtDuracaoOperacao.Text = $"{registroAtual.TempoDecorrido:HH:mm:ss} / {default(DateTime).AddSeconds((dataFimCalculo - registroAtual.DataInicio).TotalSeconds):HH:mm:ss}";

            // Invalidating triggers the Paint handlers so the orientation panels redraw with the
            // new sample.
            pnlOrientacaoCaminho.Invalidate();
            pnlOrientacaoDif.Invalidate();

            Models.OperacaoModel.PopularTreeView(tvwFalhas, registroAtual.ModulosSaude);
            tvwFalhas.ExpandAll();
        }

        private void AtualizarInformacoesCameras() {
            var imagemAnteriorCaminho = picCameraCaminho.Image;
            // The old image is replaced before it is disposed, so the PictureBox never paints a
            // disposed bitmap.
            picCameraCaminho.Image = CarregarImagemCamera(pathImagensCaminho, "_rgb");
            imagemAnteriorCaminho?.Dispose();
            AtualizarInformacoesCameraCaminho();

            // The number of soil cameras comes from the current sample's log, and it indexes both
            // pathImagensSolo and picsCamSolo.
            for(int i = 0; i < LogsOperacao[idxMomentoAtual].Atuador.QtdCamerasSolo; i++) {
                var bmp = CarregarImagemCamera(pathImagensSolo[i], "_rgb");

                if(chbDesenharErvas.Checked) {
                    var registroOperador = LogsOperacao[idxMomentoAtual].OperadorErvas;

                    if(registroOperador != null) {
                        // The undecorated bitmap is disposed once the copy with detections has
                        // been drawn.
                        using(var bmpOriginal = bmp)
                            bmp = DesenharDeteccoesErvas(registroOperador.Analise, bmpOriginal);
                        var imagemAnterior = picsCamSolo[i].Image;
                        picsCamSolo[i].Image = bmp;
                        imagemAnterior?.Dispose();
                    }
                    else {
                        // With drawing enabled and no analysis record, the loaded image is
                        // discarded and the picture box keeps its previous image.
                        bmp.Dispose();
                    }
                }
                else {
                    var imagemAnterior = picsCamSolo[i].Image;
                    picsCamSolo[i].Image = bmp;
                    imagemAnterior?.Dispose();
                }
            }

            //
            // Gráfico de informações das câmeras
            //
            graficoCameras.AtualizarDados(idxMomentoAtual, null, null);

            if(cmbCameras_Componente.SelectedIndex > -1) {
                var componente = graficoCameras.Series.FirstOrDefault(x => x.Titulo == cmbCameras_Componente.Text);
                // Statistics cover the samples from the start through the current one, so at index
                // 4 they cover 5 values, and the last one is the current value.
                var valores = componente.Valores.Take(idxMomentoAtual + 1).ToList();

                txtCameras_Atual.Text = valores[idxMomentoAtual].ToString("0.00");
                txtCameras_Media.Text = valores.Average().ToString("0.00");
                txtCameras_Mediana.Text = FuncoesMatematicas.CalcularMediana(valores).ToString("0.00");
                txtCameras_Moda.Text = FuncoesMatematicas.CalcularModa(valores).ToString("0.00");
                txtCameras_Minimo.Text = valores.Min().ToString("0.00");
                txtCameras_Maximo.Text = valores.Max().ToString("0.00");
            }
        }

        private void AtualizarInformacoesGPS() {
            // Every GPS field falls back to zero, or to MomentoAtual for the date, when the sample
            // has no GPS record.
            var registroGPS = LogsOperacao.FirstOrDefault(x => x.Momento == MomentoAtual).Gps;
            txtGPS_Altitude.Text = (registroGPS?.Altitude ?? 0).ToString();
            txtGPS_Data.Text = (registroGPS?.DataHora ?? MomentoAtual).ToString("dd/MM HH:mm:ss");
            txtGPS_Latitude.Text = (registroGPS?.Latitude ?? 0).ToString();
            txtGPS_Longitude.Text = (registroGPS?.Longitude ?? 0).ToString();
            txtGPS_Orientacao.Text = (registroGPS?.QualidadeFix ?? TiposCorrecaoGPS.SemCorrecao).ToString();
            txtGPS_Precisao.Text = (registroGPS?.PrecisaoCm ?? 0).ToString("0.00") + " cm";
            txtGPS_Satelites.Text = (registroGPS?.NumeroSatelites?.valor).GetValueOrDefault().ToString();
            txtGPS_Velocidade.Text = (registroGPS?.Velocidade ?? 0).ToString("0.00") + " (" + ((registroGPS?.Velocidade ?? 0) * Models.GPSUtils.ConversaoNosKmh).ToString("0.00") + " km/h)";

            //
            // Atualiza mapa
            //
            var registroLoRa = LogsOperacao.FirstOrDefault(x => x.Momento == MomentoAtual).DadosLoRa;

            // The car marker is flagged true, with LoRa address 0 when the sample has no LoRa
            // record. The base marker below is flagged false, with default address 1.
            Services.GPSService.EnviarCoordenadasParaMapa(
                registroGPS?.Latitude ?? 0,
                registroGPS?.Longitude ?? 0,
                registroGPS?.AnguloCarroDefinido ?? 0,
                true,
                registroLoRa?.EnderecoCarro ?? 0
            );

            Services.GPSService.EnviarCoordenadasParaMapa(
                (registroLoRa?.PosicaoBase?.Latitude).GetValueOrDefault(),
                (registroLoRa?.PosicaoBase?.Longitude).GetValueOrDefault(),
                (registroLoRa?.PosicaoBase?.AnguloCarroDefinido).GetValueOrDefault(),
                false,
                registroLoRa?.EnderecoBase ?? 1
            );

            // The label turns red when the GPS reports it is not initialized or no record exists.
            lblGPS.ForeColor = !(registroGPS?.Inicializado ?? false) ? Color.Red : Color.Black;

            pnlOrientacaoGPS.Invalidate();

            // The full path holds one point per log. The travelled path is the GPS list cut after
            // the current record. If registroGPS is not in the list, IndexOf gives -1 and the
            // travelled path is empty.
            var trajetoria = LogsOperacao.Select(x => new Models.PontoTrajetoriaModel(Models.Enums.TipoPontoRua.Indefinido) { Posicao = x.Gps }).ToList();
            var registroAtual = LogsOperacao.FirstOrDefault(x => x.Momento == MomentoAtual);
            var trajetoriaAteMomento = LogsOperacao.Select((x) => x.Gps).ToList();

            MapaDinamico.AtualizarDados(
                null, 
                (float)registroAtual.Trajetoria.AnguloCaminho,
                (float)(registroAtual.Gps?.AnguloCarroDefinido ?? 0),
                registroGPS, trajetoria, null, 
                trajetoriaAteMomento.Take(trajetoriaAteMomento.IndexOf(registroGPS) + 1).ToList(), 
                new List<List<Models.GPSModel>>(), 
                registroAtual.Controle.SimulacaoMPC);
        }

        /// <summary>
        /// Refreshes the four wheel motors by their identifiers, then repaints the directional
        /// panel.
        /// </summary>
        private void AtualizarInformacoesDirecional() {
            AtualizarInformacoesMotorDirecional("DF");
            AtualizarInformacoesMotorDirecional("DT");
            AtualizarInformacoesMotorDirecional("EF");
            AtualizarInformacoesMotorDirecional("ET");

            pnlOrientacaoDirecional.Invalidate();
        }
    }
}
