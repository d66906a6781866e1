/*
 * Loads a street map into a WinForms panel and turns the streets selected on it into the vehicle's
 * route. btnCarregar_Click or CarregarMapaGPS starts a map load in MapasService and a polling
 * timer. tmrCarregamento_Tick waits until the service's Python process has exited, then loads the
 * map data, builds the route and shows the map page in a WebView2. AtualizarRuasSelecionadas reads
 * street selections from an MQTT topic and rebuilds the route when they change. LimparDados drops
 * the panel, browser, timer and service state so a later load starts fresh.
 */
using LanveVio.Models.Components;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Linq;
using Newtonsoft.Json;
using LanveVio.Services;
using static LanveVio.Models.Enums;

namespace LanveVio.Models
{
    public class MapasModel
    {
        #region Propriedades
        public Microsoft.Web.WebView2.WinForms.WebView2 browser { get; set; }
        public Panel pnlMapa { get; set; }
        /// <summary>
        /// Polling timer for the current load; it is disposed and replaced on each new load, so
        /// only one timer checks the Python process at a time.
        /// </summary>
        private AsyncTaskTimerModel tmrCarregamento;
        private PictureBox picLoading { get; set; }
        public Label lblMapa { get; set; }
        public MapasService mapaService { get; set; } = new MapasService();
        public List<List<GPSModel>> TrajetoriaMapa { get; set; } = new List<List<GPSModel>>();
        public List<string> RuasPercorrer { get; set; } = new List<string>();
        public TipoMapaOperacao TipoMapa { get; set; } = TipoMapaOperacao.Indefinido;
        #endregion

        /// <summary>
        /// Starts a map load: the user picks the map type unless a file path is given or monitoring
        /// mode is on; the loading image and timer start only if the service produced a non-empty
        /// map URL.
        /// </summary>
        public void btnCarregar_Click(object sender, EventArgs e, string caminhoArquivo = "", bool monitoramento = false)
        {
            MqttService.MqttTopicosModel topicoSelecaoRuas = Variaveis.MqttService.Topicos.FirstOrDefault(x => x.Topico == MapasVariaveisModel.TopicoSelecaoRuasMapa);
            // Old street selections are cleared so the new map does not apply a selection made on
            // the previous one.
            topicoSelecaoRuas.Mensagens.Clear();

            // Declara a variável no início do método
            TipoMapaOperacao? tipoMapa = this.TipoMapa;
            string scriptServico;

            // With no file and no monitoring, the user must choose the map type, and cancelling
            // the dialog (null) leaves the current load state untouched.
            if (!monitoramento && string.IsNullOrEmpty(caminhoArquivo))
            {
                //Carrega o tipo de operação
                Dictionary<(string, TipoMapaOperacao?), Action> options = Enum.GetValues(typeof(TipoMapaOperacao))
                    .Cast<TipoMapaOperacao>()
                    .ToDictionary(valor => (valor.ToString(), (TipoMapaOperacao?)valor), valor => (Action)null);

                // The options map each enum value to a (name, value) key with no action, so the
                // dialog returns the chosen value itself.
                tipoMapa = CustomDialog.ShowDialog("Tipo de Mapa", "Qual o tipo de mapa está sendo carregado?", MessageBoxIcon.Question, options);
                if (tipoMapa == null)
                {
                    return;
                }
            }

            mapaService.Carregado = false;

            // Atualiza a declaração existente sem criar uma nova variável
            scriptServico = monitoramento ? PythonService.ScriptMapFollower : PythonService.ScriptMapConverter;

            // Chama o método de serviço
            mapaService.CarregarMapa(scriptServico, MapasVariaveisModel.NomeArquivoMapaInterativo, MapasVariaveisModel.NomeArquivoMapaInterativoSaida, caminhoArquivo);

            if (mapaService.MapaUrl != "")
            {
                // The loading image is reused between loads and only created the first time.
                if (picLoading == null)
                {
                    picLoading = new PictureBox();
                }

                picLoading.Dock = DockStyle.Fill;
                picLoading.BackColor = System.Drawing.Color.Transparent;
                picLoading.Image = Properties.Resources.loading;
                picLoading.Name = "picLoading";
                picLoading.SizeMode = PictureBoxSizeMode.Zoom;
                picLoading.Visible = true;

                if (pnlMapa != null)
                {
                    pnlMapa.Controls.Add(picLoading);
                }

                // TipoMapa changes only when a load actually starts; in the monitoring or file
                // path cases it keeps its current value.
                TipoMapa = tipoMapa.Value;

                tmrCarregamento?.Dispose();
                tmrCarregamento = new AsyncTaskTimerModel("tmrCarregamento", tmrCarregamento_Tick, 500, pnlMapa, 60000);
                tmrCarregamento.Start();
            }
        }

        /// <summary>
        /// Starts a GPS map load; unlike btnCarregar_Click it uses pnlMapa without a null check, so
        /// a panel must be set first.
        /// </summary>
        public void CarregarMapaGPS()
        {
            if (picLoading == null)
            {
                picLoading = new PictureBox
                {
                    SizeMode = PictureBoxSizeMode.Zoom,
                    Location = new System.Drawing.Point(0, 0),
                    Size = new System.Drawing.Size(pnlMapa.Width, pnlMapa.Height),
                };

                pnlMapa.Controls.Add(picLoading);
            }

            mapaService.CarregarMapaGPS(MapasVariaveisModel.NomeArquivoMapaGPS);
            TipoMapa = TipoMapaOperacao.GPS;

            tmrCarregamento?.Dispose();
            tmrCarregamento = new AsyncTaskTimerModel("tmrCarregamento", tmrCarregamento_Tick, 500, pnlMapa, 60000);
            tmrCarregamento.Start();
        }

        /// <summary>
        /// Runs on each timer tick and does nothing until the service's Python process exists and
        /// has exited, then finishes the load once and stops the timer.
        /// </summary>
        private async Task tmrCarregamento_Tick()
        {
            try
            {
                // The lock is shared with MapasService, so the process is not swapped or cleared
                // while its state is read here.
                lock (mapaService.processLock)
                {
                    if (mapaService.pythonProcess == null || !mapaService.pythonProcess.HasExited)
                    {
                        return;
                    }
                }

                picLoading.Visible = false;
                mapaService.Carregado = true;
                // Map data is read and the route is built only for the interactive map file, and
                // the browser is opened for every completed load.
                if (mapaService.NomeArquivoMapa == MapasVariaveisModel.NomeArquivoMapaInterativo)
                {
                    mapaService.CarregarDadosMapa();

                    if (lblMapa != null)
                    {
                        lblMapa.Text = "Mapa carregado: " + mapaService.NomeArquivos;
                    }

                    PopularTrajetoriaMapa();
                }
                IniciarProcessamento();

                // The process is cleared under the same lock so later ticks, or a new load, see no
                // finished process to handle again.
                lock (mapaService.processLock)
                {
                    mapaService.pythonProcess.Dispose();
                    mapaService.pythonProcess = null;
                }
                tmrCarregamento.Dispose();
            }
            catch (InvalidOperationException ex)
            {
                Console.WriteLine("Erro ao verificar o estado do processo: " + ex.Message);
                picLoading.Visible = false;
                tmrCarregamento.Dispose();
            }
        }

        /// <summary>
        /// Builds one point list per selected street, in the order of RuasPercorrer, and turns each
        /// later street so it runs the same way as the first one; streets whose id is not in the
        /// map data are skipped.
        /// </summary>
        public void PopularTrajetoriaMapa()
        {
            if (mapaService.DadosMapa != null)
            {
                // -999 marks "no reference yet"; the reference direction comes from the first
                // street found and is not changed afterwards.
                double OrientacaoVeiculoRef = -999;
                TrajetoriaMapa = new List<List<GPSModel>>();
                foreach (string ID in RuasPercorrer)
                {
                    // Streets are matched on geometry.id, not on properties.Id.
                    MapaFeatureModel trajetoriaModelFeature = mapaService.DadosMapa.features.FirstOrDefault(x => ID == x.geometry.id);
                    if (trajetoriaModelFeature != null)
                    {
                        //Cria uma linha
                        TrajetoriaMapa.Add(new List<GPSModel>());

                        //Adiciona os pontos dentro da fileira
                        foreach (List<double> trajetoriaModelGeometryCoord in trajetoriaModelFeature.geometry.coordinates)
                        {
                            GPSModel gPSModel = new GPSModel
                            {
                                Longitude = trajetoriaModelGeometryCoord[0],
                                Latitude = trajetoriaModelGeometryCoord[1],
                            };
                            TrajetoriaMapa[TrajetoriaMapa.Count - 1].Add(gPSModel);
                        }

                        // Lista a ser verificada
                        List<GPSModel> pontosTrajetoria = TrajetoriaMapa[TrajetoriaMapa.Count - 1];

                        if (OrientacaoVeiculoRef == -999)
                        {
                            // The direction is taken from the last two points, so each selected
                            // street needs at least two coordinates.
                            OrientacaoVeiculoRef = GPSUtils.CalcularOrientacao(pontosTrajetoria[pontosTrajetoria.Count - 1], pontosTrajetoria[pontosTrajetoria.Count - 2]);
                        }
                        else
                        {
                            //Inverte lista de pontos
                            double Tolerancia = 45.0; // Tolerância de 45 graus
                            double OrientacaoVeiculoTrajetoria = GPSUtils.CalcularOrientacao(pontosTrajetoria[pontosTrajetoria.Count - 1], pontosTrajetoria[pontosTrajetoria.Count - 2]);

                            // Ajuste para garantir que o intervalo considere o cruzamento de 0/360
                            double orientacaoOposta = (OrientacaoVeiculoTrajetoria + 180) % 360;
                            // Example: reference 90, next street 270, opposite 90, which is within
                            // 45 of 90, so the street's points are reversed.
                            if (orientacaoOposta + Tolerancia >= OrientacaoVeiculoRef && orientacaoOposta - Tolerancia <= OrientacaoVeiculoRef)
                            {
                                pontosTrajetoria.Reverse();
                            }
                        }
                    }
                }

                if (TrajetoriaMapa.Any())
                {
                    // The operation's route is replaced only when at least one street matched;
                    // otherwise the previous route stays.
                    Variaveis.OperacaoEmAndamento.Trajetoria = new TrajetoriaMapaOperacaoModel(TrajetoriaMapa);
                    Variaveis.OperacaoEmAndamento.Trajetoria.ProjetarTrajetoriaFixa();
                }
            }
        }

        private void IniciarProcessamento()
        {
            // The previous browser is disposed before a new one is created, so repeated loads do
            // not stack WebView2 controls.
            browser?.Dispose();
            browser = new Microsoft.Web.WebView2.WinForms.WebView2();
            browser.Source = new Uri(mapaService.MapaUrl);
            // A load without a map panel (Parametrização's Carregar) has no page to show; failing
            // here would leave the load's timer running, recomputing the route on every tick.
            pnlMapa?.Controls.Add(browser);
            browser.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Only the last message on the selection topic counts; a message containing "[]" leaves
        /// the current route as it is.
        /// </summary>
        public void AtualizarRuasSelecionadas()
        {
            List<string> idRuasSelecionadas = new List<string>();
            bool dadosRecebidos = false;
            MqttService.MqttTopicosModel topicoSelecaoRuas = Variaveis.MqttService.Topicos.FirstOrDefault(x => x.Topico == MapasVariaveisModel.TopicoSelecaoRuasMapa);
            MqttService.MqttTopicosMensagensModel mensagemTopico = topicoSelecaoRuas.Mensagens.LastOrDefault();
            if (mensagemTopico != null && !mensagemTopico.Mensagem.Contains("[]"))
            {
                mensagemTopico.Mensagem = mensagemTopico.Mensagem.Replace("\n", "");
                // Removing newlines and quotes lets quoted ids parse as numbers, e.g. ["3","7"]
                // becomes [3,7] and then the ids "3" and "7".
                mensagemTopico.Mensagem = mensagemTopico.Mensagem.Replace("\"", "");
                if (!string.IsNullOrEmpty(mensagemTopico.Mensagem))
                {
                    idRuasSelecionadas = JsonConvert.DeserializeObject<int[]>(mensagemTopico.Mensagem).Select(x => x.ToString()).ToList();
                    dadosRecebidos = true;
                }
            }

            // The trajectory is rebuilt only when the selected rows or their order change.
            if (dadosRecebidos && !idRuasSelecionadas.SequenceEqual(RuasPercorrer))
            {
                RuasPercorrer = idRuasSelecionadas;
                PopularTrajetoriaMapa();
            }
        }

        /// <summary>
        /// Only releases references, without disposing the browser, timer or process, and keeps
        /// DadosMapa when ManterDadosCarregados is true.
        /// </summary>
        public void LimparDados(bool ManterDadosCarregados = false)
        {
            lblMapa = null;
            pnlMapa = null;
            browser = null;
            tmrCarregamento = null;
            picLoading = null;
            mapaService.CaminhoMapa = null;
            mapaService.MapaUrl = null;
            mapaService.CaminhoDadosMapa = null;
            mapaService.ArquivoSaida = null;
            mapaService.CaminhoArquivo = null;
            mapaService.Carregado = false;
            mapaService.NomeArquivoMapa = null;
            mapaService.NomeArquivos = null;
            mapaService.pythonProcess = null;
            mapaService.opfMapa = null;

            if (!ManterDadosCarregados)
            {
                mapaService.DadosMapa = null;
            }
        }
    }

    /// <summary>
    /// JSON shape of the map data read by MapasService, following the GeoJSON FeatureCollection
    /// layout.
    /// </summary>
    public class MapaFeatureCollectionModel
    {
        public string type { get; set; }
        public List<MapaFeatureModel> features { get; set; }
    }

    public class MapaFeatureModel
    {
        public string type { get; set; }
        public MapaFeaturePropertiesModel properties { get; set; }
        public MapaFeatureGeometryModel geometry { get; set; }
    }

    public class MapaFeaturePropertiesModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public double Length { get; set; }
        public double Dist1 { get; set; }
        public double Dist2 { get; set; }
    }

    public class MapaFeatureGeometryModel
    {
        public string id { get; set; }
        public string type { get; set; }
        /// <summary>
        /// Each inner list is one point, with longitude at index 0 and latitude at index 1.
        /// </summary>
        public List<List<double>> coordinates { get; set; }
    }
}
