using LanveVio.Comum;
using LanveVio.Forms;
using LanveVio.Forms.Operacoes;
using LanveVio.Forms.Simuladores;
using LanveVio.Models;
using LanveVio.Models.Components;
using LanveVio.Models.Modules;
using LanveVio.Models.Operacoes;
using LanveVio.Services;
using LanveVio.Services.Operadores;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using static LanveVio.Models.Enums;

namespace LanveVio.Tests
{
    /// <summary>
    /// O lado Python que o programa inicia por PythonService.RunScript: os workers (substituto
    /// stubs/operadores.py em Python/Scripts/workers/main_async.py), os scripts de mapa e o
    /// controlador MPC (stubs/mapas.py e stubs/operadores.py, arquivos versionados que o
    /// substituto do servidor serve).
    /// </summary>
    public class PythonTests
    {
        /// <summary>
        /// Atualiza os arquivos versionados como uma versão de produção (Producao ligado), que
        /// baixa a lista do servidor.
        /// </summary>
        internal static async Task AtualizarArquivosEmProducao()
        {
            var producao = Variaveis.Producao;
            Variaveis.Producao = true;
            try
            {
                Assert.True(await Bancada.Esperar(() => !VersionamentoService.AtualizandoArquivos));
                await VersionamentoService.AtualizarArquivoVersionamento(true);
            }
            finally { Variaveis.Producao = producao; }
        }

        [Fact]
        public async Task WorkersIniciadosPeloProgramaLiberamAOperacao()
        {
            OperacaoTests.PrepararModulos();
            var operadores = VariaveisOperacao.Operadores;
            OperacaoModel.CarregarParametrosOperacaoPadrao(ModoOperacao.Manual);
            // Sem módulos obrigatórios, como a parametrização os deixa quando desmarcados.
            Variaveis.OperacaoEmAndamento.ModulosMandatorios.Clear();
            bool Liberada() => Variaveis.OperacaoEmAndamento.OperacaoLiberada;
            Assert.True(await Bancada.Esperar(() => operadores.Conectado && Liberada()), Variaveis.OperacaoEmAndamento.ErroOperacaoLiberada);

            operadores.Encerrar();
            Assert.True(await Bancada.Esperar(() => !operadores.Conectado && !Liberada()));
            Assert.False(await Bancada.Esperar(Liberada, 5000));
            // O programa reinicia os workers depois de 10 s sem eles.
            Assert.True(await Bancada.Esperar(() => operadores.Conectado && Liberada(), 30000));
        }

        /// <summary>
        /// Um plano com mapa (três ruas GeoJSON, duas a percorrer, sem módulos obrigatórios),
        /// escolhido e iniciado no início de operação: o conversor de mapas dá as ruas e a
        /// trajetória, os workers liberam a operação e o usuário confirma o início.
        /// </summary>
        internal static readonly double[] longitudes = { -47.30000, -47.30003, -47.30006 };

        /// <summary>
        /// Um plano (.opr, como o da parametrização) de três ruas GeoJSON, duas a percorrer, sem
        /// módulos obrigatórios, na pasta dos planos salvos; devolve o caminho dele.
        /// </summary>
        internal static string PlanoComMapa(ModoOperacao modo, string arquivo, bool movimentoAutomatico = false)
        {
            var mapa = new MapasModel { RuasPercorrer = new List<string> { "0", "2" } };
            mapa.mapaService.DadosMapa = new MapaFeatureCollectionModel
            {
                type = "FeatureCollection",
                features = longitudes.Select(lon => new MapaFeatureModel
                {
                    type = "Feature",
                    properties = new MapaFeaturePropertiesModel { Name = "Rua" },
                    geometry = new MapaFeatureGeometryModel { type = "LineString", coordinates = new[] { -22.5, -22.5002, -22.5004 }.Select(lat => new List<double> { lon, lat }).ToList() }
                }).ToList()
            };
            var plano = new OperacaoParametrosModel { Modo = modo, Descricao = arquivo, DirAnguloMaximo = 30, MovVelocidadeSErvasPercent = 50, MovVelocidadeCErvasPercent = 30, AtuCapacidadeReservatorio = 80, AtuPressaoLinha = 60, QtdCamerasSolo = 1, MovimentoAutomatico = movimentoAutomatico, Mapa = mapa, ModulosMandatorios = new List<OperacaoModulosMandatoriosModel>(), ConfiguracaoUltrassom = UltrasonicA05Helper.CarregarConfiguracaoPadrao(ConfiguracaoSensorUltrassonico.NaoUtilizado) };
            var caminho = Variaveis.CaminhoSistema + Variaveis.CaminhoOperacoesSalvas + arquivo;
            Directory.CreateDirectory(Path.GetDirectoryName(caminho));
            File.WriteAllText(caminho, JsonConvert.SerializeObject(plano));
            return caminho;
        }

        [Fact]
        public async Task PlanoComMapaEIniciadoPeloInicioDeOperacao()
        {
            OperacaoTests.PrepararModulos();
            Assert.True(await Bancada.Esperar(() => VersionamentoService.ArquivoScript(TipoArquivoVersionado.Script_MapLoad).ArquivoAtualizado));
            PlanoComMapa(ModoOperacao.MapaGPS, "plano_mapa.opr", movimentoAutomatico: true);
            // O robô parado antes do começo da rua da trajetória, 5° fora do rumo dela (sul).
            Bancada.Enviar("gps", "pos -22.49995 -47.30003");
            Bancada.Enviar("gps", "rumo 175");
            Bancada.Enviar("gps", "vel 0");
            var gps = GPSService.UltimaLeitura;
            Assert.True(await Bancada.Esperar(() => Math.Abs(gps.Latitude + 22.49995) < 1e-6 && gps.OrientacaoReal == 175));
            var mvd = TelasTests.Dispositivo(T_Code.Mvd);
            Assert.True(await Bancada.Esperar(() => ((MovimentacaoUnificadaModel)mvd.Dados).Modulos.All(m => m.MovMotor.Inicializado && m.DirMotor.Inicializado), 60000));
            try
            {
                TelasTests.NaUI(() =>
                {
                    // Os motores marcados no quadro do Mvd recebem os comandos.
                    MarcarMotores(mvd, true);
                    frmInstancial.frmPrincipal.Controls.Find("btnTela0", true).OfType<Button>().Single().PerformClick();
                    TelasTests.Rodar(300);
                    var inicio = Application.OpenForms.OfType<frmInicioOperacao>().Single();
                    TelasTests.Clicar(inicio.Controls.Find("fpnl_plano_mapa.opr", true).Single().Controls.OfType<PictureBox>().Single());
                    var op = Variaveis.OperacaoEmAndamento;
                    TelasTests.EsperarLiberacao(() => op.Trajetoria?.CorredorAtual != null, 15);
                    Assert.Equal(new[] { "0", "1", "2" }, op.Mapa.mapaService.DadosMapa.features.Select(x => x.geometry.id));
                    Assert.Equal(new[] { longitudes[0], longitudes[2] }, op.Trajetoria.RuasPlantacao.Select(rua => rua.Select(p => p.Longitude).Distinct().Single()));

                    // O usuário confirma o início no diálogo.
                    using var sim = new System.Windows.Forms.Timer { Interval = 100 };
                    sim.Tick += (s, e) => Application.OpenForms.OfType<CustomDialog>().SelectMany(TelasTests.Botoes).FirstOrDefault(b => b.Text == "Sim")?.PerformClick();
                    sim.Start();
                    TelasTests.Clicar(inicio.Controls.Find("picIniciar", true).Single());
                    Assert.True(TelasTests.Ate(() => op.Iniciado && Application.OpenForms.OfType<frmOperacaoMapaGPS>().Any(f => f.Visible), 12));
                    // A tela do mapa aberta com a execução já iniciada oferece finalizá-la, não iniciar outra.
                    Assert.True(TelasTests.Ate(() => TelasTests.Botao(Application.OpenForms.OfType<frmOperacaoMapaGPS>().Single(), "btnIniciarOperacao").Text == "Finalizar Operação", 5));
                }, fecharTelas: false);
                // Depois da calibração e dos 25 s de espera do início, os comandos do gerente chegam
                // à tração e à direção.
                var op = Variaveis.OperacaoEmAndamento;
                Assert.True(await Bancada.Esperar(() => !op.Calibrando, 60000));
                var antes = Bancada.Log("can").Length;
                string Novos() => Bancada.Log("can").Substring(antes);
                Assert.True(await Bancada.Esperar(() => Regex.IsMatch(Novos(), @"oid1: velocidade [1-9]") && Regex.IsMatch(Novos(), @"mks\d: alvo"), 45000), Novos());
                // Já em curva, um erro maior muda o ângulo e a velocidade, compensada em cada roda.
                Bancada.Enviar("gps", "rumo 170");
                Assert.True(await Bancada.Esperar(() => Regex.Matches(Novos(), @"oid1: velocidade [1-9]").Count > 1, 5000), Novos());

                // "Finalizar Operação" na tela do mapa: o gerente manda a parada, que o programa
                // leva à tração antes de encerrar a execução.
                TelasTests.NaUI(() => TelasTests.Botao(Application.OpenForms.OfType<frmOperacaoMapaGPS>().Single(), "btnIniciarOperacao").PerformClick(), fecharTelas: false);
                Assert.True(await Bancada.Esperar(() => !op.Iniciado && !op.Finalizando, 10000));
                string Tracao(int oid) => Regex.Matches(Bancada.Log("can"), $@"oid{oid}: (velocidade -?\d+|freio|corrente -?\d+)").Cast<Match>().Last().Groups[1].Value;
                Assert.All(new[] { 1, 2, 3, 4 }, oid => Assert.Matches("^(velocidade 0|freio|corrente 0)$", Tracao(oid)));
            }
            finally
            {
                if (Variaveis.OperacaoEmAndamento.Iniciado) await Variaveis.OperacaoEmAndamento.FinalizarOperacao();
                TelasTests.NaUI(() => MarcarMotores(mvd, false));
            }
        }

        internal static void MarcarMotores(IDispositivosService mvd, bool marcar)
        {
            var motores = mvd.gpbItem.Controls.Find("clb" + mvd._Nome, true).OfType<CheckedListBox>().Single();
            for (int i = 0; i < motores.Items.Count; i++) motores.SetItemChecked(i, marcar);
        }

        /// <summary>
        /// A simulação de mapeamento visual manda ao worker visual a foto escolhida e mostra a
        /// análise dele: numa foto com o corredor de solo à direita do centro, erro lateral positivo.
        /// </summary>
        /// <summary>
        /// Na thread de interface: a simulação de mapeamento visual manda ao worker visual uma foto
        /// 320x240 com o corredor de solo à direita do centro; devolve a tela da simulação.
        /// </summary>
        internal static frmSimulacaoMapeamentoVisual MandarFotoPelaSimulacao()
        {
            var foto = Path.GetFullPath("0_rgb.jpeg");
            using (var bmp = new Bitmap(320, 240))
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.FromArgb(0, 160, 0));
                g.FillRectangle(new SolidBrush(Color.FromArgb(140, 90, 40)), 180, 0, 80, 240);
                bmp.Save(foto, ImageFormat.Jpeg);
            }
            frmInstancial.frmPrincipal.Controls.Find("btnTela7", true).OfType<Button>().Single().PerformClick();
            TelasTests.Rodar(300);
            var sim = Application.OpenForms.OfType<frmSimulacaoMapeamentoVisual>().Single();
            // O que a escolha da pasta deixa: a lista das fotos *_rgb.jpeg dela.
            typeof(frmSimulacaoMapeamentoVisual).GetField("imagens", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sim, new List<string> { foto });
            sim.Controls.Find("txtImagemAtual", true).Single().Text = "0";
            sim.Controls.Find("btnIr", true).OfType<Button>().Single().PerformClick();
            TelasTests.Ate(() => Variaveis.OperacaoEmAndamento.Sensoriamento.OperadorVisual?.Analises?.segmentacao?.width == 320, 10);
            return sim;
        }

        [Fact]
        public void SimulacaoVisualMostraAAnaliseDaFotoPeloWorker()
        {
            TelasTests.NaUI(() =>
            {
                var sim = MandarFotoPelaSimulacao();
                // O envio mostra a análise 50 ms depois, antes da resposta do worker: o botão
                // Atualizar mostra a que chegou.
                var erroLateral = sim.Controls.Find("txtErroLateral", true).Single();
                erroLateral.Text = "";
                sim.Controls.Find("btnAtualizar", true).OfType<Button>().Single().PerformClick();
                TelasTests.Ate(() => erroLateral.Text != "", 5);
                Assert.True(double.Parse(erroLateral.Text) > 20, erroLateral.Text);
                Assert.NotNull(sim.Controls.Find("imgSegmentacao", true).OfType<PictureBox>().Single().Image);
            });
        }

        [Fact]
        public async Task ControladorMPCRespondeAoErroDeRumo()
        {
            OperacaoTests.PrepararModulos();
            await AtualizarArquivosEmProducao();
            Assert.True(VersionamentoService.ArquivoScript(TipoArquivoVersionado.ScriptMPCController).ArquivoAtualizado);
            OperacaoModel.CarregarParametrosOperacaoPadrao(ModoOperacao.MapaGPS);
            // Uma rua reta para o norte, pontos a cada ~11 m: o rumo até o próximo ponto é 0°.
            var pontos = Enumerable.Range(0, 5).Select(i => new PontoTrajetoriaModel(TipoPontoRua.Rua) { Posicao = new GPSModel { Latitude = -22.5 + i * 0.0001, Longitude = -47.3 }, LarguraCorredor = 1 }).ToList();
            Variaveis.OperacaoEmAndamento.Trajetoria = new TrajetoriaMapaOperacaoModel(new List<List<GPSModel>>()) { _TrajetoriaFixa = pontos };
            try
            {
                Assert.True(await Bancada.Esperar(() =>
                {
                    HealthWorkerService.AtualizarDadosOperacao();
                    return RedisService.GetField<object[]>(RedisService.CtxDados_Operacao, "Dir.Trajetoria.Pontos")?.Length == 5;
                }));
                var mpc = Variaveis.OperacaoEmAndamento.Controle.ControladorMPC;

                var aDireita = await mpc.Compute(-22.5001, -47.3, 10, 1);
                var aEsquerda = await mpc.Compute(-22.5001, -47.3, 340, 1);

                Assert.Equal(-10, aDireita.angulo, 1);
                Assert.Equal(20, aEsquerda.angulo, 1);
                Assert.Equal(TipoMovimentoDirecional.RodasDianteiras, aEsquerda.tipo);
            }
            // Essa trajetória, sem a janela que o carregamento do mapa monta, não serve à leitura
            // do GPS, que a atualiza a cada posição: a operação padrão volta no fim.
            finally { OperacaoModel.CarregarParametrosOperacaoPadrao(ModoOperacao.Manual); }
        }
    }
}
