using LanveVio.Forms;
using LanveVio.Forms.Atuador;
using LanveVio.Forms.Direcional;
using LanveVio.Forms.IHM;
using LanveVio.Forms.Movimentacao;
using LanveVio.Forms.Operacoes;
using LanveVio.Forms.Sensoriamento;
using LanveVio.Forms.Simuladores;
using LanveVio.Models;
using LanveVio.Services;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static LanveVio.Models.Enums;

namespace LanveVio.Tests
{
    /// <summary>
    /// Abre cada tela pelo caminho que o programa usa, numa única thread de interface com a janela
    /// principal mostrada, e verifica que ela aparece e fecha sem exceção.
    /// </summary>
    public class TelasTests
    {
        private static readonly BlockingCollection<Action> fila = new BlockingCollection<Action>();
        private static readonly List<string> erros = new List<string>();
        private static frmPrincipal principal;
        private static readonly Lazy<bool> iniciado = new Lazy<bool>(Iniciar);

        private static bool Iniciar()
        {
            // Entre os testes a thread de interface continua tratando mensagens, como o laço do
            // programa: outras threads chamam a janela principal por Invoke.
            var ui = new Thread(() =>
            {
                while (true)
                {
                    if (fila.TryTake(out var acao, 10)) acao();
                    Application.DoEvents();
                }
            }) { IsBackground = true, Name = "UI" };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // A pasta do programa, onde o programa a acha ao rodar (o executor de testes roda de outra).
            Variaveis.CaminhoSistema = Path.GetDirectoryName(typeof(Variaveis).Assembly.Location) + Path.DirectorySeparatorChar;
            Executar(() =>
            {
                Application.ThreadException += (s, e) => erros.Add(e.Exception.ToString());
                principal = new frmPrincipal();
                frmInstancial.frmPrincipal = principal;
                principal.Show();
                Rodar(300);
                // O que a varredura faz ao terminar: cria os dispositivos e mostra o quadro de cada um.
                // A varredura só escreve no console o erro que AtualizarDispositivos lançar.
                try { SerialService.AtualizarDispositivos(); }
                catch (Exception ex) { Console.WriteLine("Erro ao realizar varredura de portas: " + ex.Message); }
                principal.MostrarDispositivos();
                Rodar(100);
            });
            return true;
        }

        /// <summary>
        /// Executa a ação na thread de interface e depois fecha as telas que ficaram abertas, salvo
        /// num passo de um teste que segue com elas.
        /// </summary>
        internal static void NaUI(Action acao, bool fecharTelas = true)
        {
            _ = iniciado.Value;
            bool executou = false;
            try { Executar(acao); executou = true; }
            finally
            {
                // Fecha o que ficou aberto, e o que um passo que falhou deixou, para não afetar os
                // testes seguintes.
                if (fecharTelas || !executou) Executar(() =>
                {
                    foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f != principal && f.Visible).ToList()) f.Close();
                    Rodar(100);
                });
            }
        }

        private static void Executar(Action acao)
        {
            Exception falha = null;
            using var feito = new ManualResetEventSlim();
            fila.Add(() =>
            {
                try { acao(); }
                catch (Exception ex) { falha = ex; }
                finally { feito.Set(); }
            });
            Assert.True(feito.Wait(30000), "a thread de interface não respondeu; telas abertas: " + string.Join(" | ", Application.OpenForms.Cast<Form>().ToList().Select(Textos)));
            if (falha != null) ExceptionDispatchInfo.Capture(falha).Throw();
        }

        internal static void Rodar(int ms)
        {
            var fim = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < fim)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private static string Textos(Control c) => string.Join(" ", new[] { c.Text }.Concat(c.Controls.Cast<Control>().Select(Textos)).Where(t => !string.IsNullOrEmpty(t)));

        /// <summary>
        /// Executa abrir e devolve a tela do tipo pedido que ficou visível. Diálogos modais de outro
        /// tipo (avisos de erro) contam como falha e são fechados; um modal do tipo pedido é
        /// verificado e fechado pelo temporizador.
        /// </summary>
        internal static Form Abrir(Type tipo, Action abrir)
        {
            Form tela = null;
            bool modal = false;
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.GetType() == tipo && f.Visible);
            erros.Clear();
            var tmr = new System.Windows.Forms.Timer { Interval = 100 };
            tmr.Tick += (s, e) =>
            {
                foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                {
                    if (f.GetType() == tipo) { tela = f; modal = true; }
                    else erros.Add($"diálogo inesperado: {Textos(f)}");
                    f.Close();
                }
            };
            tmr.Start();
            try
            {
                abrir();
                Rodar(400);
            }
            finally { tmr.Stop(); tmr.Dispose(); }
            tela ??= Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType() == tipo && f.Visible);
            Assert.Empty(erros);
            Assert.NotNull(tela);
            if (!modal) Assert.True(tela.Visible);
            return tela;
        }

        internal static void Fechar(Form tela)
        {
            if (tela.Visible) tela.Close();
            Rodar(150);
            Assert.Empty(erros);
            Assert.False(tela.Visible);
        }

        private static void AbrirEFechar(Type tipo, Action abrir) => Fechar(Abrir(tipo, abrir));

        internal static Button Botao(Control pai, string nome) => pai.Controls.Find(nome, true).OfType<Button>().Single();

        /// <summary>O clique num controle que não é botão (as figuras que as telas usam como botões).</summary>
        internal static void Clicar(Control c) => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { EventArgs.Empty });

        /// <summary>Na thread de interface: trata as mensagens até a condição valer ou o limite passar.</summary>
        internal static bool Ate(Func<bool> condicao, int segundos = 20)
        {
            for (var fim = DateTime.Now.AddSeconds(segundos); !condicao() && DateTime.Now < fim;) Rodar(100);
            return condicao();
        }

        internal static IEnumerable<Button> Botoes(Control c) => c.Controls.OfType<Button>().Concat(c.Controls.Cast<Control>().SelectMany(Botoes));

        /// <summary>
        /// Executa clicar e responde, na ordem, os diálogos modais que aparecem (até 15 s): o de
        /// arquivo recebe o caminho dado e abre ou salva; os outros, o botão de texto dado. Devolve os textos
        /// dos diálogos respondidos.
        /// </summary>
        internal static List<string> ResponderDialogos(Action clicar, params string[] respostas)
        {
            var pendentes = new Queue<string>(respostas);
            var vistos = new List<string>();
            var tmr = new System.Windows.Forms.Timer { Interval = 100 };
            tmr.Tick += (s, e) =>
            {
                var f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Visible && x.Modal);
                if (f == null || pendentes.Count == 0) return;
                vistos.Add(Textos(f));
                var resposta = pendentes.Dequeue();
                var nomeArquivo = f.Controls.OfType<ComboBox>().FirstOrDefault(x => x.GetType() == typeof(ComboBox) && x.DropDownStyle == ComboBoxStyle.DropDown);
                if (nomeArquivo != null) (nomeArquivo.Text, resposta) = (resposta, f.Text.StartsWith("Save") ? "Save" : "Open");
                Botoes(f).First(b => b.Text == resposta).PerformClick();
            };
            tmr.Start();
            try
            {
                clicar();
                Ate(() => pendentes.Count == 0, 15);
            }
            finally { tmr.Stop(); tmr.Dispose(); }
            Assert.Empty(pendentes);
            return vistos;
        }

        internal static IDispositivosService Dispositivo(T_Code codigo) => Variaveis.DispositivosConectados.First(x => x.Dispositivo == codigo);

        public static IEnumerable<object[]> BotoesTelas => new[]
        {
            new object[] { 0, typeof(frmInicioOperacao) },
            new object[] { 1, typeof(frmParametrizacaoOperacao) },
            new object[] { 2, typeof(frmResultadosOperacao) },
            new object[] { 4, typeof(frmDiagnosticos) },
            new object[] { 5, typeof(frmMovDiagnosticos) },
            new object[] { 6, typeof(frmSenCamera) },
            new object[] { 7, typeof(frmSimulacaoMapeamentoVisual) },
        };

        [Theory]
        [MemberData(nameof(BotoesTelas))]
        public void TelaAbrePeloBotaoDaJanelaPrincipal(int indice, Type tipo)
        {
            NaUI(() => AbrirEFechar(tipo, () => Botao(principal, "btnTela" + indice).PerformClick()));
        }

        /// <summary>
        /// Carrega uma operação como a escolha do plano faz, sem módulos obrigatórios (como a
        /// parametrização a deixa quando eles são desmarcados), e espera os workers que o programa
        /// iniciou a liberarem.
        /// </summary>
        internal static void CarregarOperacaoLiberada(ModoOperacao modo)
        {
            OperacaoModel.CarregarParametrosOperacaoPadrao(modo);
            Variaveis.OperacaoEmAndamento.ModulosMandatorios.Clear();
            EsperarLiberacao();
        }

        /// <summary>
        /// Na thread de interface: espera a liberação que os workers calcularam depois da carga da
        /// operação (com a condição dada, a rota do mapa pronta). A carga e o cálculo da rota marcam
        /// a operação como não configurada; o programa só a configura de novo depois de ler isso, e
        /// até lá ainda mostra a liberação de antes, que o clique seguinte já pode não achar. Vale a
        /// liberação lida com a operação configurada por 2 s seguidos (quatro leituras do programa).
        /// </summary>
        internal static void EsperarLiberacao(Func<bool> condicao = null, int segundos = 20)
        {
            DateTime? desde = null;
            bool Liberada()
            {
                var op = Variaveis.OperacaoEmAndamento;
                if (!(op.OperacaoConfigurada && op.OperacaoLiberada && (condicao?.Invoke() ?? true))) desde = null;
                else desde ??= DateTime.Now;
                return DateTime.Now - desde >= TimeSpan.FromSeconds(2);
            }
            Assert.True(Ate(Liberada, segundos), Variaveis.OperacaoEmAndamento.ErroOperacaoLiberada);
        }

        /// <summary>
        /// Na thread de interface: escolhe no início de operação o plano salvo dado, espera a
        /// liberação dele com a rota do mapa pronta e o inicia, com "Sim" na confirmação.
        /// </summary>
        internal static void IniciarPlanoPeloInicio(string arquivo)
        {
            var inicio = Abrir(typeof(frmInicioOperacao), () => Botao(principal, "btnTela0").PerformClick());
            Clicar(inicio.Controls.Find("fpnl_" + arquivo, true).Single().Controls.OfType<PictureBox>().Single());
            EsperarLiberacao(() => Variaveis.OperacaoEmAndamento.Trajetoria?.CorredorAtual != null);
            ResponderDialogos(() => Clicar(inicio.Controls.Find("picIniciar", true).Single()), "Sim");
            Assert.True(Ate(() => Variaveis.OperacaoEmAndamento.Iniciado));
        }

        [Theory]
        [InlineData(ModoOperacao.Manual, typeof(frmOperacaoManual))]
        [InlineData(ModoOperacao.MapaGPS, typeof(frmOperacaoMapaGPS))]
        [InlineData(ModoOperacao.Manual, typeof(frmAcompanhamento))]
        public void TelaDeOperacaoAbreComAOperacaoLiberada(ModoOperacao modo, Type tipo)
        {
            NaUI(() =>
            {
                var anterior = Variaveis.OperacaoEmAndamento;
                try
                {
                    CarregarOperacaoLiberada(modo);
                    // O acompanhamento abre pelo seu botão; a tela da operação, por onde a operação a abre.
                    AbrirEFechar(tipo, () =>
                    {
                        if (tipo == typeof(frmAcompanhamento)) Botao(principal, "btnTela3").PerformClick();
                        else Variaveis.OperacaoEmAndamento.AbrirForm();
                    });
                }
                finally { Variaveis.OperacaoEmAndamento = anterior; }
            });
        }

        [Fact]
        public void DialogoMapaAbrePeloInicioDeOperacao()
        {
            NaUI(() =>
            {
                var inicio = Abrir(typeof(frmInicioOperacao), () => Botao(principal, "btnTela0").PerformClick());
                try
                {
                    var picMapa = inicio.Controls.Find("picMapa", true).Single();
                    // Fechado, o diálogo abre de novo pela mesma figura.
                    AbrirEFechar(typeof(frmDialogoMapa), () => Clicar(picMapa));
                    AbrirEFechar(typeof(frmDialogoMapa), () => Clicar(picMapa));
                }
                finally { Fechar(inicio); }
            });
        }

        /// <summary>
        /// O diagnóstico dos sinaleiros, pelo seu botão, vai até o fim (uma luz que não iniciou
        /// só falha nas suas linhas) e a tela fecha depois dele.
        /// </summary>
        [Fact]
        public void DiagnosticoDosSinaleirosConcluiEATelaFecha()
        {
            NaUI(() =>
            {
                var tela = Abrir(typeof(frmDiagnosticos), () => Botao(principal, "btnTela4").PerformClick());
                tela.Controls.Find("tabControl1", true).OfType<TabControl>().Single().SelectedIndex = 6;
                var dialogos = ResponderDialogos(() => Clicar(tela.Controls.Find("picIniciarDiagnostico", true).Single()), "Sim", "OK");
                Assert.StartsWith("Diagnóstico Concluído", dialogos[1]);
                Clicar(tela.Controls.Find("picVoltar", true).Single());
                Rodar(150);
                Assert.False(tela.Visible);
            });
        }

        [Theory]
        [InlineData(T_Code.Mvd, typeof(frmMvdConfig))]
        [InlineData(T_Code.Atu, typeof(frmAtuConfig))]
        [InlineData(T_Code.Sen, typeof(frmSenConfig))]
        public void ConfiguracaoAbrePeloQuadroDoDispositivo(T_Code codigo, Type tipo)
        {
            NaUI(() =>
            {
                var disp = Dispositivo(codigo);
                AbrirEFechar(tipo, () => Botao(disp.gpbItem, "btn" + disp._Nome + "Config").PerformClick());
            });
        }

        [Theory]
        [InlineData(T_Code.Mvd)]
        [InlineData(T_Code.Atu)]
        [InlineData(T_Code.Sen)]
        public void PinoutAbrePeloQuadroDoDispositivo(T_Code codigo)
        {
            NaUI(() =>
            {
                var disp = Dispositivo(codigo);
                AbrirEFechar(typeof(frmPinout), () => Botao(disp.gpbItem, "btn" + disp._Nome + "Pinout").PerformClick());
            });
        }

        [Theory]
        [InlineData("Direcional", typeof(frmDirConfig))]
        [InlineData("Movimentação", typeof(frmMovConfig))]
        public void ConfiguracaoDoMvdAbrePeloSeuBotao(string botao, Type tipo)
        {
            NaUI(() =>
            {
                var disp = Dispositivo(T_Code.Mvd);
                var mvd = Abrir(typeof(frmMvdConfig), () => Botao(disp.gpbItem, "btn" + disp._Nome + "Config").PerformClick());
                try
                {
                    AbrirEFechar(tipo, () => mvd.Controls.OfType<Button>().Single(b => b.Text == botao).PerformClick());
                }
                finally { Fechar(mvd); }
            });
        }

        [Fact]
        public void ConfiguracaoA05AbrePelaParametrizacao()
        {
            NaUI(() =>
            {
                var param = Abrir(typeof(frmParametrizacaoOperacao), () => Botao(principal, "btnTela1").PerformClick());
                try
                {
                    // O grupo do Sen só fica habilitado com o módulo marcado.
                    param.Controls.Find("chbD_Sen", true).OfType<CheckBox>().Single().Checked = true;
                    AbrirEFechar(typeof(frmA05Config), () => Botao(param, "btnA05").PerformClick());
                }
                finally { Fechar(param); }
            });
        }
    }
}
