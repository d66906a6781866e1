/*
 * Runs on-demand self-tests of eight equipment modules and shows each as a grid of checks, plus a
 * summary of success percentage and a fit or unfit rating per module. At load, a setup method per
 * module builds the ordered test rows from the current device data and draws them. A run then
 * commands the hardware, reads values back and fills those rows one by one through
 * PreencheDadosLinha, which judges each value and refreshes the summary. The static Diagnosticos
 * list is shared state whose order matches tab indices 0 to 7, and its running flags feed
 * Diagnosticando, which blocks the buttons while a run is active. A run covers either the selected
 * tab or all eight modules in sequence, then switches to the results tab.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using AForge.Video;
using AForge.Video.DirectShow;
using LanveVio.Comum;
using LanveVio.Models;
using LanveVio.Models.Components;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using LanveVio.Properties;
using LanveVio.Services;
using LanveVio.Services.Operadores;
using Image = System.Drawing.Image;

namespace LanveVio.Forms.IHM
{
    public partial class frmDiagnosticos : Form
    {
        /// <summary>
        /// The two strings serve as the fail and pass texts written into each row's result. When a
        /// row's ComplementoValorPadrao holds one of them, they also mark a yes/no row whose
        /// measured value is 0 or 1. Index 0 is the failure text and index 1 the success text, and
        /// several expressions index this array by a computed 0 or 1, so the order must not change.
        /// </summary>
        private static string[] ComplementosPadrao = { "Falha", "Sucesso" };
        /// <summary>
        /// Static, so Diagnosticando reads the same list from anywhere. The Load handler replaces
        /// it with eight fresh entries whose positions match the first eight tab indices (0
        /// Pulverizador through 7 Reles), and every routine that works by index relies on that
        /// match.
        /// </summary>
        private static List<DiagnosticoModel> Diagnosticos = new List<DiagnosticoModel>();
        /// <summary>
        /// Latest camera frame, written by the frame event handler and polled by
        /// VerificaImagemCamera; null means no frame has arrived yet for the camera under test.
        /// </summary>
        private Bitmap bitmapCamera = null;

        /// <summary>
        /// One module under test: its grid, its ordered list of test rows, the minimum success
        /// percentage needed to be rated fit, and the two flags that drive the status text shown in
        /// the summary table.
        /// </summary>
        private class DiagnosticoModel
        {
            public T_Code Modulo { get; set; }
            public string Descricao { get; set; }
            public double ResultadoMinimo { get; set; }
            public bool EmAndamento { get; set; }
            public bool Concluido { get; set; }
            /// <summary>
            /// Share of rows whose result is the success text, as a percentage of all rows, so rows
            /// still pending count against it. Example: 9 successes out of 12 rows gives 9 / 12 *
            /// 100 = 75. With no success, which includes an empty list, it returns 0 without
            /// dividing.
            /// </summary>
            public double PercentualSucesso
            {
                get
                {
                    double CompletosSucesso = Testes.Count(x => x.Resultado == ComplementosPadrao[1]);
                    return CompletosSucesso > 0 ? (CompletosSucesso / Testes.Count) * 100 : 0;
                }
            }
            /// <summary>
            /// Checks the running flag first, then the concluded flag. A running module shows the
            /// in-progress text. A concluded one is rated fit when PercentualSucesso reaches
            /// ResultadoMinimo: 75 against a minimum of 75 is fit, 74.9 is not. A module that has
            /// not been run shows pending.
            /// </summary>
            public string Resultado { get { return EmAndamento ? "Diagnosticando..." : Concluido ? PercentualSucesso >= ResultadoMinimo ? "Apto" : "Inapto" : "Pendente"; } }
            public DataGridView grid { get; set; }
            public List<ColunasDiagnosticoModel> Testes { get; set; }

            /// <summary>
            /// Sizes columns to their contents and lets the last column take the remaining width.
            /// It reads the column list, so it only works after the columns have been added.
            /// </summary>
            private void DefinirEstiloTabela()
            {
                grid.DefaultCellStyle.Font = new Font(FontFamily.GenericSansSerif, 10);
                grid.ColumnHeadersDefaultCellStyle.Font = new Font(FontFamily.GenericSansSerif, 10);
                grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
                grid.Columns[grid.Columns.Count - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }

            /// <summary>
            /// Rebuilds the grid from nothing. Columns 3 and 4 (measured value and result) are the
            /// cells PreencheDadosLinha writes by position, so the column order here must stay as
            /// is.
            /// </summary>
            private void PreencheCabecalho()
            {
                grid.Columns.Clear();
                grid.Rows.Clear();

                grid.Columns.Add("clComponente", "Componente");
                grid.Columns.Add("clTeste", "Teste");
                grid.Columns.Add("clValorPadrao", "Valor Padrão");
                grid.Columns.Add("clValorAferido", "Valor Aferido");
                grid.Columns.Add("clResultado", "Resultado");

                DefinirEstiloTabela();
            }

            /// <summary>
            /// Writes one grid row per test row, in list order, so grid row i always belongs to
            /// Testes[i].
            /// </summary>
            public void PreencherDadosTabela()
            {
                PreencheCabecalho();

                foreach (var linha in Testes)
                {
                    // Chooses the expected-value text. A yes/no row shows just the success word, a
                    // comparison row shows the operator before the number (for example "> 75"),
                    // and a row with no complement shows the bare number, such as 0 for a
                    // switch-off check.
                    string valorPadrao = ComplementosPadrao.Contains(linha.ComplementoValorPadrao) ? linha.ComplementoValorPadrao : !string.IsNullOrEmpty(linha.ComplementoValorPadrao) ? linha.ComplementoValorPadrao + " " + linha.ValorPadrao.ToString() : linha.ValorPadrao.ToString();
                    // The measured column starts from the raw number rather than the formatted
                    // text; it gets its formatted value when PreencheDadosLinha fills the row.
                    grid.Rows.Add(linha.Componente, linha.Teste, valorPadrao, linha.ValorAferido, linha.Resultado);
                }
            }

            public DiagnosticoModel() { }
        }
        /// <summary>
        /// One row of a module's test table: what is tested, the expected value, how the measured
        /// value is compared with it, and the last measured value and result.
        /// </summary>
        private class ColunasDiagnosticoModel
        {
            public string Componente { get; set; }
            public string Teste { get; set; }
            public double ValorPadrao { get; set; }
            /// <summary>
            /// Selects the comparison used by PreencheDadosLinha: "&lt;", "&gt;", "~", one of the
            /// ComplementosPadrao words for a yes/no row, or null for exact equality.
            /// </summary>
            public string ComplementoValorPadrao { get; set; }
            public double ValorAferido { get; set; }
            /// <summary>
            /// For a yes/no row, -1 shows as the failure word, and 0 or 1 index the array directly
            /// (0 failure, 1 success). Any other row shows the number with two decimals, so 12.345
            /// shows as 12.35.
            /// </summary>
            public string ValorAferidoStr { get { return ComplementosPadrao.Contains(ComplementoValorPadrao) ? ValorAferido == -1 ? ComplementosPadrao[0] : ComplementosPadrao[Convert.ToInt32(ValorAferido)] : ValorAferido.ToString("0.00"); } }
            public string Resultado { get; set; } = "Pendente";
        }

        /// <summary>
        /// True while any module is running. All three buttons return at once while it is set, so
        /// only one run can proceed at a time.
        /// </summary>
        public static bool Diagnosticando
        {
            get
            {
                return Diagnosticos.Any(x => x.EmAndamento);
            }
        }

        /// <summary>
        /// Wires the three image buttons through FuncoesGlobais.DefinirEventosPicBtn, each with an
        /// async action; the two diagnostic buttons also get an error text.
        /// </summary>
        public frmDiagnosticos()
        {
            InitializeComponent();

            FuncoesGlobais.DefinirEventosPicBtn(picVoltar, "", async () =>
            {
                // The back button does nothing while any module is running.
                if (frmDiagnosticos.Diagnosticando) { return; }
                this.Close();
            });

            FuncoesGlobais.DefinirEventosPicBtn(picDiagnosticarTudo, "Erro ao realizar diagnóstico geral!", async () =>
            {
                if (frmDiagnosticos.Diagnosticando) { return; }
                // The dialog returns the result paired with the pressed button, so anything other
                // than the Yes entry skips the run.
                var res = CustomDialog.ShowDialog<DialogResult?>("Iniciar Diagnóstico", "Iniciar o diagnóstico completo do equipamento?", MessageBoxIcon.Question, new Dictionary<(string Text, DialogResult? Result), Action>
                {
                    [("Sim", DialogResult.Yes)] = () => { },
                    [("Não", DialogResult.No)] = () => { }
                });
                if (res == DialogResult.Yes)
                {
                    // The loading image stays shown until every module in the sequence has
                    // finished.
                    picLoading.Image = Resources.loading;
                    // Each module is run by first selecting its tab, so its grid is visible while
                    // it fills, and then passing the selected index, which IniciarDiagnostico maps
                    // to a module. The eight runs are awaited one after another, so no two modules
                    // command hardware at the same time. The Resultados and failure-code tabs are
                    // not run here.
                    tabControl1.SelectedIndex = 0;
                    await IniciarDiagnostico(tabControl1.SelectedIndex);
                    tabControl1.SelectedIndex = 1;
                    await IniciarDiagnostico(tabControl1.SelectedIndex);
                    tabControl1.SelectedIndex = 2;
                    await IniciarDiagnostico(tabControl1.SelectedIndex);
                    tabControl1.SelectedIndex = 3;
                    await IniciarDiagnostico(tabControl1.SelectedIndex);
                    tabControl1.SelectedIndex = 4;
                    await IniciarDiagnostico(tabControl1.SelectedIndex);
                    tabControl1.SelectedIndex = 5;
                    await IniciarDiagnostico(tabControl1.SelectedIndex);
                    tabControl1.SelectedIndex = 6;
                    await IniciarDiagnostico(tabControl1.SelectedIndex);
                    tabControl1.SelectedIndex = 7;
                    await IniciarDiagnostico(tabControl1.SelectedIndex);

                    // Switches to the results tab and refreshes its numbers once all eight modules
                    // are done.
                    FinalizarDiagnostico();

                    picLoading.Image = null;
                    CustomDialog.ShowDialog<object>("Diagnóstico Concluído", "Diagnóstico completo do equipamento concluído com sucesso!", MessageBoxIcon.Information, new Dictionary<(string Text, object Result), Action>
                    {
                        [("OK", null)] = () => { }
                    });
                }

            });
            // Runs only the module on the selected tab. Its name is read when the button is
            // pressed and reused in both the confirmation and the final message.
            FuncoesGlobais.DefinirEventosPicBtn(picIniciarDiagnostico, "Erro ao realizar diagnóstico do módulo " + tabControl1.SelectedTab.Text, async () =>
            {
                if (frmDiagnosticos.Diagnosticando) { return; }
                string ModuloSelecionado = tabControl1.SelectedTab.Text;
                var res = CustomDialog.ShowDialog<DialogResult?>("Iniciar Diagnóstico", "Iniciar o diagnóstico do módulo " + ModuloSelecionado + "?", MessageBoxIcon.Question, new Dictionary<(string Text, DialogResult? Result), Action>
                {
                    [("Sim", DialogResult.Yes)] = () => { },
                    [("Não", DialogResult.No)] = () => { }
                });
                if (res == DialogResult.Yes)
                {
                    picLoading.Image = Resources.loading;

                    // The flag is false when the module routine stopped early because its device
                    // was missing; rows filled before that point keep their results.
                    var Sucesso = await IniciarDiagnostico(tabControl1.SelectedIndex);

                    FinalizarDiagnostico();

                    picLoading.Image = null;

                    if (Sucesso)
                    {
                        CustomDialog.ShowDialog<object>("Diagnóstico Concluído", "Diagnóstico do módulo " + ModuloSelecionado + " concluído com sucesso!", MessageBoxIcon.Information, new Dictionary<(string Text, object Result), Action>
                        {
                            [("OK", null)] = () => { }
                        });
                    }
                    else
                    {
                        CustomDialog.ShowDialog<object>("Diagnóstico Concluído", "Diagnóstico do módulo " + ModuloSelecionado + " concluído com erro!", MessageBoxIcon.Error, new Dictionary<(string Text, object Result), Action>
                        {
                            [("OK", null)] = () => { }
                        });
                    }
                }
            });
        }
        /// <summary>
        /// The tables are built when the form loads. The setup methods read the current device
        /// data, so the row lists reflect the devices known at that moment.
        /// </summary>
        private void frmDiagnosticos_Load(object sender, EventArgs e)
        {
            PreencherDadosDiagnosticos();
        }

        private void PreencherDadosDiagnosticos()
        {
            // Entry order must match the tab order in the designer, because IniciarDiagnostico and
            // the summary table address modules by position. ResultadoMinimo is the percentage
            // each module needs to be rated fit.
            Diagnosticos = new List<DiagnosticoModel>
            {
                new DiagnosticoModel { Modulo = T_Code.Atu, Descricao = "Pulverizador", ResultadoMinimo = 90, grid = dgPulverizador, Testes = new List<ColunasDiagnosticoModel>() },
                new DiagnosticoModel { Modulo = T_Code.Mov, Descricao = "Movimentação", ResultadoMinimo = 75, grid = dgMovimentacao, Testes = new List<ColunasDiagnosticoModel>() },
                new DiagnosticoModel { Modulo = T_Code.Dir, Descricao = "Direcional", ResultadoMinimo = 75, grid = dgDirecional, Testes = new List<ColunasDiagnosticoModel>() },
                new DiagnosticoModel { Modulo = T_Code.Pzm, Descricao = "Sensoriamento", ResultadoMinimo = 100, grid = dgSensoriamento, Testes = new List<ColunasDiagnosticoModel>() },
                new DiagnosticoModel { Modulo = T_Code.Lra, Descricao = "Comunicação", ResultadoMinimo = 60, grid = dgComunicacao, Testes = new List<ColunasDiagnosticoModel>() },
                new DiagnosticoModel { Modulo = T_Code.Cam, Descricao = "Cameras", ResultadoMinimo = 100, grid = dgCameras, Testes = new List<ColunasDiagnosticoModel>() },
                new DiagnosticoModel { Modulo = T_Code.Sen, Descricao = "Sinaleiros", ResultadoMinimo = 90, grid = dgSinaleiros, Testes = new List<ColunasDiagnosticoModel>() },
                new DiagnosticoModel { Modulo = T_Code.Mks, Descricao = "Reles", ResultadoMinimo = 90, grid = dgReles, Testes = new List<ColunasDiagnosticoModel>() }
            };

            // Each setup method replaces the empty Testes list with the module's rows and draws
            // its grid; the lookup by module code finds the entry just created.
            PreencherDadosDiagnosticoPulverizador(Diagnosticos.FirstOrDefault(x => x.Modulo == T_Code.Atu));
            PreencherDadosDiagnosticoMovimentacao(Diagnosticos.FirstOrDefault(x => x.Modulo == T_Code.Mov));
            PreencherDadosDiagnosticoDirecional(Diagnosticos.FirstOrDefault(x => x.Modulo == T_Code.Dir));
            PreencherDadosDiagnosticoSensoriamento(Diagnosticos.FirstOrDefault(x => x.Modulo == T_Code.Pzm));
            PreencherDadosDiagnosticoComunicacao(Diagnosticos.FirstOrDefault(x => x.Modulo == T_Code.Lra));
            PreencherDadosDiagnosticoCameras(Diagnosticos.FirstOrDefault(x => x.Modulo == T_Code.Cam));
            PreencherDadosDiagnosticoSinaleiros(Diagnosticos.FirstOrDefault(x => x.Modulo == T_Code.Sen));
            PreencherDadosDiagnosticoReles(Diagnosticos.FirstOrDefault(x => x.Modulo == T_Code.Mks));
            // Built after every module has its rows, because the summary shows each module's row
            // count.
            PreencherDadosTabelaResultado(dgResultados);

            // Fills the failure-code tree from the health modules; tab index 9 refreshes it again
            // on demand.
            OperacaoModel.PopularTreeView(tvwFalhas, HealthWorkerService.ModulosSaude);
        }
        /// <summary>
        /// Dispatches a tab index to its module routine. Index 9 only refreshes the failure tree
        /// and reports success. Indices 0 to 7 run the matching module, whose flags are set before
        /// the routine and cleared in finally, so Diagnosticando is true for exactly the time the
        /// routine runs.
        /// </summary>
        private async Task<bool> IniciarDiagnostico(int idx)
        {
            bool Sucesso = false;

            if (idx == 9) // Árvore de falhas
            {
                OperacaoModel.PopularTreeView(tvwFalhas, HealthWorkerService.ModulosSaude);
                return true;
            }
            // The index is used directly into Diagnosticos, which relies on tab positions 0 to 7
            // matching the list order.
            var Diagnostico = Diagnosticos[idx];

            // Only the model rows are reset here. The grid cells keep their previous text until
            // each row is written again during the run, while the summary counts every row as
            // pending from the next refresh onwards.
            Diagnostico.Testes.ForEach(x =>
            {
                x.Resultado = "Pendente";
                x.ValorAferido = 0;
            });
            Diagnostico.Concluido = false;
            // Setting EmAndamento makes Resultado show the in-progress text and blocks the buttons
            // until the finally block clears it.
            Diagnostico.EmAndamento = true;

            try
            {
                // PULVERIZADOR
                if (idx == 0)
                {
                    Sucesso = await IniciarDiagnosticoPulverizador(Diagnostico);
                }
                // MOVIMENTACAO
                else if (idx == 1)
                {
                    Sucesso = await IniciarDiagnosticoMovimentacao(Diagnostico);
                }
                // DIRECIONAL
                else if (idx == 2)
                {
                    Sucesso = await IniciarDiagnosticoDirecional(Diagnostico);
                }
                // SENSORIAMENTO
                else if (idx == 3)
                {
                    Sucesso = await IniciarDiagnosticoSensoriamento(Diagnostico);
                }
                // COMUNICACAO
                else if (idx == 4)
                {
                    Sucesso = await IniciarDiagnosticoComunicacao(Diagnostico);
                }
                // CAMERAS
                else if (idx == 5)
                {
                    Sucesso = await IniciarDiagnosticoCameras(Diagnostico);
                }
                // SINALEIROS
                else if (idx == 6)
                {
                    Sucesso = await IniciarDiagnosticoSinaleiros(Diagnostico);
                }
                // RELES
                else if (idx == 7)
                {
                    Sucesso = await IniciarDiagnosticoReles(Diagnostico);
                }
            }
            finally
            {
                // The module is marked concluded even when its routine returned early or threw, so
                // its rating is then computed from whichever rows were filled, and a new run can start.
                Diagnostico.Concluido = true;
                Diagnostico.EmAndamento = false;
            }

            return Sucesso;
        }
        private void FinalizarDiagnostico()
        {
            // Index 8 is the Resultados tab; it is selected after either kind of run.
            tabControl1.SelectedIndex = 8;
            AualizarDadosTabelaResultado(dgResultados);
        }

        /// <summary>
        /// Records one measured value into the next row and judges it. It writes the formatted
        /// value into grid cell 3 and the result into cell 4, then refreshes the summary so the
        /// module percentage moves as rows complete. It returns idx + 1, and every routine chains
        /// this return value, so rows must be filled exactly in the order the setup method created
        /// them.
        /// </summary>
        private int PreencheDadosLinha(DataGridView grid, List<ColunasDiagnosticoModel> Testes, int idx, double Valor)
        {
            var linha = Testes[idx];
            linha.ValorAferido = Valor;
            grid.Rows[idx].Cells[3].Value = linha.ValorAferidoStr;
            // The comparison follows ComplementoValorPadrao. "<" passes only below the expected
            // value and fails on -1, which would otherwise pass: with a limit of 65, a reading of
            // 40 passes, while 70 and -1 fail. ">" passes strictly above: with 75, a reading of 80
            // passes, while 75 and -1 fail. "~" passes only when the value has a fractional part,
            // so 12.5 passes while 12, 0 and -1 fail. Anything else needs exact equality: expected
            // 1 with 1 passes, expected 0 with 0 passes, and -1 fails.
            linha.Resultado = ComplementosPadrao[linha.ComplementoValorPadrao == "<" ? (linha.ValorAferido == -1 || linha.ValorAferido >= linha.ValorPadrao ? 0 : 1) : linha.ComplementoValorPadrao == ">" ? linha.ValorAferido > linha.ValorPadrao ? 1 : 0 : linha.ComplementoValorPadrao == "~" ? (linha.ValorAferido == Math.Floor(linha.ValorAferido) ? 0 : 1) : (linha.ValorAferido == linha.ValorPadrao ? 1 : 0)];
            grid.Rows[idx].Cells[4].Value = linha.Resultado;
            idx++;

            // Refreshing here keeps the summary percentages current after every single row, not
            // only at the end of a run.
            AualizarDadosTabelaResultado(dgResultados);

            return idx;
        }
        /// <summary>
        /// Creates one summary row per module in list order, so summary row i belongs to
        /// Diagnosticos[i]. The success column starts empty and is filled by the refresh at the
        /// end.
        /// </summary>
        private void PreencherDadosTabelaResultado(DataGridView grid)
        {
            grid.Columns.Clear();
            grid.Rows.Clear();

            grid.Columns.Add("clModulo", "Módulo");
            grid.Columns.Add("clTestes", "Testes");
            grid.Columns.Add("clResultadoMinimo", "Resultado mínimo");
            grid.Columns.Add("clSucesso", "Sucesso (%)");
            grid.Columns.Add("clResultado", "Resultado");

            foreach (var Diagnostico in Diagnosticos)
            {
                // The minimum is shown with two decimals and a percent sign, so 90 shows as
                // 90.00%.
                grid.Rows.Add(Diagnostico.Descricao, Diagnostico.Testes.Count().ToString(), Diagnostico.ResultadoMinimo.ToString("0.00") + "%", "", Diagnostico.Resultado);
            }

            grid.DefaultCellStyle.Font = new Font(FontFamily.GenericSansSerif, 10);
            grid.ColumnHeadersDefaultCellStyle.Font = new Font(FontFamily.GenericSansSerif, 10);
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            grid.Columns[grid.Columns.Count - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            AualizarDadosTabelaResultado(grid);
        }

        /// <summary>
        /// Rewrites the percentage and rating of every module by row index, which needs one summary
        /// row per entry in Diagnosticos, as PreencherDadosTabelaResultado builds it.
        /// </summary>
        private void AualizarDadosTabelaResultado(DataGridView grid)
        {
            for (int i = 0; i < Diagnosticos.Count(); i++)
            {
                grid.Rows[i].Cells[3].Value = Diagnosticos[i].PercentualSucesso.ToString("0.00") + "%";
                grid.Rows[i].Cells[4].Value = Diagnosticos[i].Resultado;
            }
        }

        /// <summary>
        /// Builds the sprayer rows in the exact order IniciarDiagnosticoPulverizador fills them.
        /// These are six yes/no start-up checks, one start-up row per nozzle, and four readings
        /// judged with "&gt;". They end with an on row (expected 1) and an off row (expected 0) per
        /// nozzle.
        /// </summary>
        private void PreencherDadosDiagnosticoPulverizador(DiagnosticoModel Diagnostico)
        {
            List<ColunasDiagnosticoModel> Testes = new List<ColunasDiagnosticoModel>
            {
                new ColunasDiagnosticoModel{ Componente = "Módulo", Teste = "Conectado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "Módulo", Teste = "Inicializado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "Bomba Hidráulica", Teste = "Inicializado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "Sensor de Massa", Teste = "Inicializado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "Sensor de Pressão", Teste = "Inicializado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "Sensor de Fluxo", Teste = "Inicializado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
            };

            // Nozzles come from the running operation's sprayer device, so the row count grows by
            // one here and by two below for each nozzle it lists.
            Testes.AddRange(Variaveis.OperacaoEmAndamento.DispAtu.Dados.BicosPulverizadores.SelectMany(x => (new List<ColunasDiagnosticoModel>
            {
                new ColunasDiagnosticoModel{ Componente = "Bico Pulverizador " + x.ID, Teste = "Inicializado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
            })));

            // The pump row's expected value of 75 doubles as the pressure target sent to the pump.
            // The flow row's expected value of 5 is the flow the first nozzle waits for.
            Testes.AddRange(new List<ColunasDiagnosticoModel>
            {
                new ColunasDiagnosticoModel{ Componente = "Bomba Hidráulica", Teste = "Atuação", ValorPadrao = 75, ComplementoValorPadrao = ">" },
                new ColunasDiagnosticoModel{ Componente = "Sensor de Massa", Teste = "Leitura", ValorPadrao = 1, ComplementoValorPadrao = ">" },
                new ColunasDiagnosticoModel{ Componente = "Sensor de Pressão", Teste = "Leitura", ValorPadrao = 75, ComplementoValorPadrao = ">" },
                new ColunasDiagnosticoModel{ Componente = "Sensor de Fluxo", Teste = "Leitura", ValorPadrao = 5, ComplementoValorPadrao = ">" },
            });

            // These rows have no complement, so PreencheDadosLinha needs the exact value: 1 after
            // switching on, 0 after switching off.
            Testes.AddRange(Variaveis.OperacaoEmAndamento.DispAtu.Dados.BicosPulverizadores.SelectMany(x => (new List<ColunasDiagnosticoModel>
            {
                new ColunasDiagnosticoModel{ Componente = "Bico Pulverizador " + x.ID, Teste = "Ligar", ValorPadrao = 1 },
                new ColunasDiagnosticoModel{ Componente = "Bico Pulverizador " + x.ID, Teste = "Desligar", ValorPadrao = 0 },
            })));

            Diagnostico.Testes = Testes;

            Diagnostico.PreencherDadosTabela();
        }
        /// <summary>
        /// Runs the sprayer checks, filling the rows in order. When the device is missing, it
        /// returns false right after the two module rows and leaves the remaining rows pending.
        /// Otherwise it starts the pump, takes the readings, cycles each nozzle on and off, stops
        /// the pump and returns true.
        /// </summary>
        private async Task<bool> IniciarDiagnosticoPulverizador(DiagnosticoModel Diagnostico)
        {
            int idx = 0;

            var grid = Diagnostico.grid;
            var Testes = Diagnostico.Testes;

            // Modulo conectado
            bool Conectado = SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Atu);
            // Connection means the serial service has mapped a device with this module code;
            // initialization is checked separately through the connected device list.
            idx = PreencheDadosLinha(grid, Testes, idx, Conectado ? 1 : 0);

            //Modulo Inicializado
            var Dispositivo = Variaveis.DispositivosConectados.FirstOrDefault(x => x.Dispositivo == T_Code.Atu) as DispositivosService<AtuadorModel>;
            bool Inicializado = Dispositivo != null && Dispositivo.Dados.ConexaoAtiva;
            idx = PreencheDadosLinha(grid, Testes, idx, Inicializado ? 1 : 0);
            // The check comes after the initialization row is written, so both module rows are
            // filled even when the device is absent.
            if (Dispositivo == null) { return false; }

            //Bomba Hidráulica Inicializado
            var Bomba = Dispositivo.Dados.BombasPressurizadoras.FirstOrDefault();
            bool BombaInicializado = Bomba.Inicializado;
            idx = PreencheDadosLinha(grid, Testes, idx, BombaInicializado ? 1 : 0);

            //Sensor de Massa Inicializado
            var sMAS = Dispositivo.Dados.Sensores.FirstOrDefault(x => x.Componente == S_Code.sMAS);
            bool MassaInicializado = sMAS != null ? sMAS.Inicializado : false;
            idx = PreencheDadosLinha(grid, Testes, idx, MassaInicializado ? 1 : 0);

            //Sensor de Pressão Inicializado
            var sPRS = Dispositivo.Dados.Sensores.FirstOrDefault(x => x.Componente == S_Code.sPRS);
            bool PressaoInicializado = sPRS != null ? sPRS.Inicializado : false;
            idx = PreencheDadosLinha(grid, Testes, idx, PressaoInicializado ? 1 : 0);

            //Sensor de Fluxo Inicializado
            var sFLX = Dispositivo.Dados.Sensores.FirstOrDefault(x => x.Componente == S_Code.sFLX);
            bool FluxoInicializado = sFLX != null ? sFLX.Inicializado : false;
            idx = PreencheDadosLinha(grid, Testes, idx, FluxoInicializado ? 1 : 0);

            //Bicos Pulverizadores Inicializado
            var B01 = Dispositivo.Dados.BicosPulverizadores[0];
            bool B01Inicializado = B01 != null && B01.Inicializado;
            // The four nozzles are read by position 0 to 3, so the device needs at least four. The
            // row order built at load matches this sequence when the device lists exactly four
            // nozzles.
            idx = PreencheDadosLinha(grid, Testes, idx, B01Inicializado ? 1 : 0);

            var B02 = Dispositivo.Dados.BicosPulverizadores[1];
            bool B02Inicializado = B02 != null && B02.Inicializado;
            idx = PreencheDadosLinha(grid, Testes, idx, B02Inicializado ? 1 : 0);

            var B03 = Dispositivo.Dados.BicosPulverizadores[2];
            bool B03Inicializado = B03 != null && B03.Inicializado;
            idx = PreencheDadosLinha(grid, Testes, idx, B03Inicializado ? 1 : 0);

            var B04 = Dispositivo.Dados.BicosPulverizadores[3];
            bool B04Inicializado = B04 != null && B04.Inicializado;
            idx = PreencheDadosLinha(grid, Testes, idx, B04Inicializado ? 1 : 0);


            // LIGA BOMBA
            await EnviarComandoBomba(true, Testes[idx].ValorPadrao, 5000, Dispositivo.Dados);

            // Lêi Pressão da linha
            double Pressao = PressaoInicializado ? Dispositivo.Dados.PressaoLinha : -1;
            // At this point idx points at the pump row, so the previous call used that row's 75 as
            // the pressure target, waited up to 5000 ms and switched the pump off once the line
            // pressure reached 75. Here -1 stands for a pressure sensor that did not start, and it
            // fails the ">" rows.
            idx = PreencheDadosLinha(grid, Testes, idx, Pressao);

            //Lê massa do reservatório
            double Massa = MassaInicializado ? Dispositivo.Dados.MassaReservatorio : -1;
            // -1 marks a mass sensor that did not start and fails the "> 1" row.
            idx = PreencheDadosLinha(grid, Testes, idx, Massa);

            //Lê pressão da linha
            idx = PreencheDadosLinha(grid, Testes, idx, Pressao);

            // Liga Bico 01
            await EnviarComandoBico(B01, true, 3000, Testes[idx].ValorPadrao, Dispositivo.Dados);

            //Lê fluxo da linha
            double Fluxo = FluxoInicializado ? Dispositivo.Dados.VazaoFluxoMLpSInstantanea : -1;
            // The flow row's 5 was the threshold the first nozzle waited for, up to 3000 ms. That
            // nozzle stays on while the flow is read here and while its on-state is checked next.
            idx = PreencheDadosLinha(grid, Testes, idx, Fluxo);

            bool statusB01_1 = B01Inicializado && (dynamic)B01.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.EstadoLeitura).atual.valor == Estado.Ligado;
            // 1 matches the expected value of the "Ligar" row. -1 marks the row as failed, whether
            // the nozzle did not initialize or its state did not read Ligado.
            idx = PreencheDadosLinha(grid, Testes, idx, statusB01_1 ? 1 : -1);

            // No device is passed, so switching off always waits the full 1000 ms before the state
            // is read back.
            await EnviarComandoBico(B01, false, 1000);

            bool statusB01_0 = B01Inicializado && (dynamic)B01.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.EstadoLeitura).atual.valor == Estado.Desligado;
            // 0 matches the expected value of the "Desligar" row. The state must read Desligado
            // after the nozzle has been switched off.
            idx = PreencheDadosLinha(grid, Testes, idx, statusB01_0 ? 0 : -1);

            // Liga Bico 02
            await EnviarComandoBico(B02, true, 1000);

            // Nozzles 2 to 4 get a fixed 1000 ms after each switch, with no flow wait, and are
            // judged on the state read alone: 1 or 0 when it matches, -1 otherwise.
            bool statusB02_1 = B02Inicializado && (dynamic)B02.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.EstadoLeitura).atual.valor == Estado.Ligado;
            idx = PreencheDadosLinha(grid, Testes, idx, statusB02_1 ? 1 : -1);

            await EnviarComandoBico(B02, false, 1000);

            bool statusB02_0 = B02Inicializado && (dynamic)B02.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.EstadoLeitura).atual.valor == Estado.Desligado;
            idx = PreencheDadosLinha(grid, Testes, idx, statusB02_0 ? 0 : -1);

            // Liga Bico 03
            await EnviarComandoBico(B03, true, 1000);

            bool statusB03_1 = B03Inicializado && (dynamic)B03.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.EstadoLeitura).atual.valor == Estado.Ligado;
            idx = PreencheDadosLinha(grid, Testes, idx, statusB03_1 ? 1 : -1);

            await EnviarComandoBico(B03, false, 1000);

            bool statusB03_0 = B03Inicializado && (dynamic)B03.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.EstadoLeitura).atual.valor == Estado.Desligado;
            idx = PreencheDadosLinha(grid, Testes, idx, statusB03_0 ? 0 : -1);

            // Liga Bico 04
            await EnviarComandoBico(B04, true, 1000);

            bool statusB04_1 = B04Inicializado && (dynamic)B04.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.EstadoLeitura).atual.valor == Estado.Ligado;
            idx = PreencheDadosLinha(grid, Testes, idx, statusB04_1 ? 1 : -1);

            await EnviarComandoBico(B04, false, 1000);

            bool statusB04_0 = B04Inicializado && (dynamic)B04.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.EstadoLeitura).atual.valor == Estado.Desligado;
            idx = PreencheDadosLinha(grid, Testes, idx, statusB04_0 ? 0 : -1);

            // The pump is switched off with no device, so the call sends the off command and then
            // waits the full 500 ms.
            await EnviarComandoBomba(false, 0, 500);

            return true;
        }
        /// <summary>
        /// Sends the pump on or off command and waits up to Timeout ms, polling every 100 ms. The
        /// command always targets the first pump of the running operation's sprayer device,
        /// whatever disp is. When disp is given and its line pressure reaches Pressao, the method
        /// calls itself with Ligar false and a zero timeout, which sends the off command and skips
        /// the wait loop, and then stops waiting.
        /// </summary>
        private async Task EnviarComandoBomba(bool Ligar, double Pressao, int Timeout, AtuadorModel disp = null)
        {
            var Bomba = Variaveis.OperacaoEmAndamento.DispAtu.Dados.BombasPressurizadoras.FirstOrDefault();
            // The control pressure is set 10 above the target, so a target of 75 sets 85, letting
            // the line reach 75 before the setpoint. The off call writes this value again.
            Variaveis.OperacaoEmAndamento.Controle.PressaoLinha = Pressao + 10;
            GeneralJoystick.EnviarComandoAtuador(S_Code.sBMB, Ligar, Bomba.ID, false);
            DateTime Inicio = DateTime.Now;
            while (DateTime.Now < Inicio.AddMilliseconds(Timeout))
            {
                await Task.Delay(100);
                if (disp != null && disp.PressaoLinha >= Pressao)
                {
                    await EnviarComandoBomba(false, Pressao, 0);
                    break;
                }
            }
        }
        /// <summary>
        /// Sends the nozzle command and waits up to Timeout ms in 100 ms steps. It can stop early
        /// only when disp is given, once the instantaneous flow reaches ValorComparar; without disp
        /// it always waits the full Timeout.
        /// </summary>
        private async Task EnviarComandoBico(AtuadorBicoModel Bico, bool Ligar, int Timeout, double ValorComparar = 0, AtuadorModel disp = null)
        {
            GeneralJoystick.EnviarComandoAtuador(S_Code.sBIC, Ligar, Bico.ID, false);
            DateTime Inicio = DateTime.Now;
            while (DateTime.Now < Inicio.AddMilliseconds(Timeout))
            {
                await Task.Delay(100);
                if (disp != null && disp.VazaoFluxoMLpSInstantanea >= ValorComparar)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Builds two rows for the sensing module, then sixteen rows per motion module, in the
        /// order IniciarDiagnosticoMovimentacao fills them.
        /// </summary>
        private void PreencherDadosDiagnosticoMovimentacao(DiagnosticoModel Diagnostico)
        {
            List<ColunasDiagnosticoModel> Testes = new List<ColunasDiagnosticoModel>();

            Testes.AddRange(new List<ColunasDiagnosticoModel>
            {
                new ColunasDiagnosticoModel{ Componente = "Módulo SEN", Teste = "Conectado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "Módulo SEN", Teste = "Inicializado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
            });

            // Per module, the rows are: start-up checks; temperatures and voltage; error code
            // (expected exactly 0); forward and reverse wheel speed above 2, each followed by a
            // stop at exactly 0; motor current above 0.2; brake servo angles; and brake voltage
            // and current. The brake angles depend on the module's brake setup: 15 to apply and 0
            // to release when incremental, otherwise 165 and 180.
            Testes.AddRange(Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.SelectMany(x => (new List<ColunasDiagnosticoModel>
            {
                new ColunasDiagnosticoModel{ Componente = x.Modulo_ID, Teste = "Conectado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = x.Modulo_ID, Teste = "Inicializado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "S_TMP_" + x.Modulo_ID, Teste = "Inicializado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = x.Modulo_ID, Teste = "Temperatura", ValorPadrao = 10, ComplementoValorPadrao = ">" },
                new ColunasDiagnosticoModel{ Componente = x.Modulo_ID, Teste = "Tensão", ValorPadrao = 36, ComplementoValorPadrao = ">" },
                new ColunasDiagnosticoModel{ Componente = x.Modulo_ID, Teste = "Temperatura Driver", ValorPadrao = 65, ComplementoValorPadrao = "<" },
                new ColunasDiagnosticoModel{ Componente = x.Modulo_ID, Teste = "Código Erro", ValorPadrao = 0 },
                new ColunasDiagnosticoModel{ Componente = x.Modulo_ID, Teste = "Para Frente", ValorPadrao = 2, ComplementoValorPadrao = ">" },
                new ColunasDiagnosticoModel{ Componente = x.Modulo_ID, Teste = "Parado", ValorPadrao = 0 },
                new ColunasDiagnosticoModel{ Componente = x.Modulo_ID, Teste = "Para Trás", ValorPadrao = 2, ComplementoValorPadrao = ">" },
                new ColunasDiagnosticoModel{ Componente = x.Modulo_ID, Teste = "Parado", ValorPadrao = 0 },
                new ColunasDiagnosticoModel{ Componente = x.Modulo_ID, Teste = "Corrente", ValorPadrao = 0.2, ComplementoValorPadrao = ">" },
                new ColunasDiagnosticoModel{ Componente = x.Modulo_ID + " Servo Freio", Teste = "Ativar", ValorPadrao = (x.MovMotor.ConfigFreio.Incremental ? 15 : 165) },
                new ColunasDiagnosticoModel{ Componente = x.Modulo_ID + " Servo Freio", Teste = "Desativar", ValorPadrao = (x.MovMotor.ConfigFreio.Incremental ? 0 : 180) },
                new ColunasDiagnosticoModel{ Componente = x.Modulo_ID + " Servo Freio", Teste = "Tensão", ValorPadrao = 7, ComplementoValorPadrao = ">" },
                new ColunasDiagnosticoModel{ Componente = x.Modulo_ID + " Servo Freio", Teste = "Corrente", ValorPadrao = 200, ComplementoValorPadrao = ">" },
            })));

            Diagnostico.Testes = Testes;

            Diagnostico.PreencherDadosTabela();
        }
        /// <summary>
        /// Runs the motion checks per module, with the shared control switched to diagnostic
        /// movement at 20 percent speed. The previous movement type and speed are saved first and
        /// put back after the last module.
        /// </summary>
        private async Task<bool> IniciarDiagnosticoMovimentacao(DiagnosticoModel Diagnostico)
        {
            int idx = 0;

            var grid = Diagnostico.grid;
            var Testes = Diagnostico.Testes;

            var _oldTipoMovimento = Variaveis.OperacaoEmAndamento.Controle.TipoMovimento;
            var _oldPercentualVelocidade = Variaveis.OperacaoEmAndamento.Controle.PercentualVelocidadeSP;

            Variaveis.OperacaoEmAndamento.Controle.TipoMovimento = TipoMovimentoDirecional.Diagnostico;
            Variaveis.OperacaoEmAndamento.Controle.PercentualVelocidadeSP = 20;

            //Dispositivo conectado, inicializado
            var Dispositivo = Variaveis.DispositivosConectados.FirstOrDefault(x => x.Dispositivo == T_Code.Mvd) as DispositivosService<MovimentacaoUnificadaModel>;
            // If the motion device is missing, the routine returns before writing any row, so
            // every row stays pending.
            if (Dispositivo == null) { return false; }

            //Dispositivo sensoriamento conectado
            bool SenConectado = SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Sen);
            idx = PreencheDadosLinha(grid, Testes, idx, SenConectado ? 1 : 0);

            //Dispositivo sensoriamento inicializado
            var Modulo_Sen = Variaveis.OperacaoEmAndamento.DispSen.Dados;
            // The sensing module's start-up row reads its Conectado flag from the running
            // operation's sensing device. The same flag gates the brake tests below.
            bool SenIniciado = Modulo_Sen.Conectado;
            idx = PreencheDadosLinha(grid, Testes, idx, SenIniciado ? 1 : 0);

            //Preenche os dados dos módulos
            foreach (var Modulo in Dispositivo.Dados.Modulos)
            {
                //Dispositivo conectado
                bool Conectado = SerialService.DispositivosMapeados.Any(x => (x.Dispositivo == T_Code.Bld || x.Dispositivo == T_Code.Mov) && x.Mod_ID == Modulo.Modulo_ID);
                idx = PreencheDadosLinha(grid, Testes, idx, Conectado ? 1 : 0);

                //Modulo Inicializado
                bool Inicializado = Modulo.MovMotor.Inicializado;
                idx = PreencheDadosLinha(grid, Testes, idx, Inicializado ? 1 : 0);

                //Temperatura inicializado
                var SensorTmp = Modulo_Sen.Sensores.FirstOrDefault(x => x.Componente == S_Code.sNTC && x.ID.Contains(Modulo.Modulo_ID));
                // The temperature sensor is matched on the sensing module by type and by an ID
                // containing the module ID.
                bool TempIniciado = SensorTmp != null ? SensorTmp.Inicializado : false;
                idx = PreencheDadosLinha(grid, Testes, idx, TempIniciado ? 1 : 0);

                //Temperatura
                double Temperatura = TempIniciado ? Modulo.MovMotor.Temperatura : -1;
                idx = PreencheDadosLinha(grid, Testes, idx, Temperatura);

                //Tensão
                double Tensao = Inicializado ? Modulo.MovMotor.Tensao : -1;
                idx = PreencheDadosLinha(grid, Testes, idx, Tensao);

                //Temperatura Driver
                double TemperaturaDriver = Inicializado ? Modulo.MovMotor.TemperaturaDriver : -1;
                idx = PreencheDadosLinha(grid, Testes, idx, TemperaturaDriver);

                //Código Erro
                int CodigoErro = !Inicializado ? 0 : (byte)Modulo.MovMotor.CodigoAlarme;
                idx = PreencheDadosLinha(grid, Testes, idx, CodigoErro);

                //Para Frente
                bool ParaFrente = Inicializado ? await EnviarComandoMov(Modulo, Direcao.Frente, Testes[idx], 5000) : false;
                idx = PreencheDadosLinha(grid, Testes, idx, Inicializado ? Testes[idx].ValorAferido : -1);

                //Corrente Motor
                double CorrenteMotor = Inicializado ? Modulo.MovMotor.Corrente_Motor : -1;

                //Parado
                bool Parado = Inicializado ? await EnviarComandoMov(Modulo, Direcao.Parado, Testes[idx], 5000) : false;
                idx = PreencheDadosLinha(grid, Testes, idx, Inicializado ? Testes[idx].ValorAferido : -1);

                //Para Trás
                bool ParaTras = Inicializado ? await EnviarComandoMov(Modulo, Direcao.Tras, Testes[idx], 5000) : false;
                idx = PreencheDadosLinha(grid, Testes, idx, Inicializado ? Testes[idx].ValorAferido : -1);

                //Parado
                Parado = Inicializado ? await EnviarComandoMov(Modulo, Direcao.Parado, Testes[idx], 5000) : false;
                idx = PreencheDadosLinha(grid, Testes, idx, Inicializado ? Testes[idx].ValorAferido : -1);

                //Corrente
                idx = PreencheDadosLinha(grid, Testes, idx, CorrenteMotor);

                // FREIO
                var ServoFreio = Modulo_Sen.Servos.FirstOrDefault(x => x.ID.Contains(Modulo.Modulo_ID) && x.Inicializado);

                //Ativar
                var (atuar, angAtivar) = Modulo.MovMotor.ConfigFreio.AtualizarDadosFreio(true, 0, 15);
                // The servo is commanded only when the sensing module reports itself connected and
                // a servo was found; the read angle is stored in the row's model by
                // EnviarComandoMovFreio.
                bool AtivarFreio = SenIniciado && ServoFreio != null ? await EnviarComandoMovFreio(Variaveis.OperacaoEmAndamento.DispSen, ServoFreio, angAtivar, Testes[idx], 2000) : false;
                idx = PreencheDadosLinha(grid, Testes, idx, ServoFreio != null ? Testes[idx].ValorAferido : -1);

                //Tensao
                var SensorAB7V2 = Modulo_Sen.Sensores.FirstOrDefault(x => x.ID == "AB7V2");
                // Brake current and voltage come from the AB7V2 sensor and are read while the
                // brake is applied. A null reading becomes -1, which fails both ">" rows.
                double CorrenteFreio = SensorAB7V2 != null ? (dynamic)SensorAB7V2.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.Corrente).atual.valor ?? -1 : -1;
                double TensaoFreio = SensorAB7V2 != null ? (dynamic)SensorAB7V2.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.Tensao).atual.valor ?? -1 : -1;

                //Desativar
                var (desatuar, angDesativar) = Modulo.MovMotor.ConfigFreio.AtualizarDadosFreio(false, 0, -1);
                bool DesativarFreio = SenIniciado && ServoFreio != null ? await EnviarComandoMovFreio(Variaveis.OperacaoEmAndamento.DispSen, ServoFreio, angDesativar, Testes[idx], 2000) : false;
                idx = PreencheDadosLinha(grid, Testes, idx, ServoFreio != null ? Testes[idx].ValorAferido : -1);

                //Tensao
                idx = PreencheDadosLinha(grid, Testes, idx, TensaoFreio);

                //Corrente
                idx = PreencheDadosLinha(grid, Testes, idx, CorrenteFreio);
            }

            Variaveis.OperacaoEmAndamento.Controle.TipoMovimento = _oldTipoMovimento;
            Variaveis.OperacaoEmAndamento.Controle.PercentualVelocidadeSP = _oldPercentualVelocidade;

            return true;
        }
        /// <summary>
        /// Drives one module in the requested direction and waits for it. It clears the command
        /// flag on every motion module and sets it only on this one, then sends the up, down or
        /// escape key for forward, reverse or stop. Every 500 ms it checks the wheel direction
        /// against the module's configured direction for the current movement type (skipped for
        /// stop), and the wheel speed against the row's limit. It stops when both hold or after
        /// Timeout ms, and stores the last speed read in the row either way.
        /// </summary>
        private async Task<bool> EnviarComandoMov(ModuloMvdModel Modulo, Direcao Sentido, ColunasDiagnosticoModel Teste, int Timeout)
        {
            Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.ForEach(x => x.MovMotor.Comandar = false);
            Modulo.MovMotor.Comandar = true;

            GeneralJoystick.EnviaComandoMotor(Sentido == Direcao.Frente ? Keys.Up : Sentido == Direcao.Tras ? Keys.Down : Keys.Escape, T_Code.Mov, false);

            DateTime Inicio = DateTime.Now;
            bool Sucesso = false;
            while (!Sucesso && Inicio.AddMilliseconds(Timeout) > DateTime.Now)
            {
                await Task.Delay(500);

                var sentidoMovimento = Sentido == Direcao.Frente ? Modulo.MovMotor.ConfigSentidos[Variaveis.OperacaoEmAndamento.Controle.TipoMovimento].Frente : Sentido == Direcao.Tras ? Modulo.MovMotor.ConfigSentidos[Variaveis.OperacaoEmAndamento.Controle.TipoMovimento].Tras : LanveVio.Models.Enums.Sentido.Parado;
                var sentidoCorreto = Sentido == Direcao.Parado ? true : Modulo.MovMotor.Sentido == sentidoMovimento;
                // Example: for a forward row with "> 2", a wheel at 3 RPM is correct; for a stop
                // row with expected 0 and no complement, only exactly 0 is.
                var rpmCorreto = Teste.ComplementoValorPadrao == "<" ? Modulo.MovMotor.RPM_Roda < Teste.ValorPadrao : Teste.ComplementoValorPadrao == ">" ? Modulo.MovMotor.RPM_Roda > Teste.ValorPadrao : Modulo.MovMotor.RPM_Roda == Teste.ValorPadrao;

                Sucesso = sentidoCorreto && rpmCorreto;
            }
            Teste.ValorAferido = Modulo.MovMotor.RPM_Roda;

            return Sucesso;
        }
        /// <summary>
        /// Moves one brake servo to Angulo and reads its angle back. Only the target servo is
        /// flagged for control, and the angle command is sent once. Each loop requests fresh data
        /// from the module, waits 1000 ms and compares the read angle with the row, so a 2000 ms
        /// timeout leaves room for roughly two reads. The last angle read is stored in the row.
        /// </summary>
        private async Task<bool> EnviarComandoMovFreio(DispositivosService<SensoriamentoModel> Dispositivo, SensorServoModel ServoFreio, int Angulo, ColunasDiagnosticoModel Teste, int Timeout)
        {
            //Ativa o freio
            Dispositivo.Dados.Servos.ForEach(x => x.Controlar = false);
            ServoFreio.Controlar = true;

            GeneralJoystick.EnviarComandoSensoriamento(S_Code.sFRO, ServoFreio.ID, Angulo);

            DateTime Inicio = DateTime.Now;
            bool Sucesso = false;
            double leituraAngulo = 0;

            while (!Sucesso && Inicio.AddMilliseconds(Timeout) > DateTime.Now)
            {
                // The data request comes before the wait, so the reply has a second to update the
                // servo's reading before it is compared.
                Dispositivo.Dados.RequisitarDadosModulo(ServoFreio.ID_Num, CanMessagePosicaoDados.Dados1, CanMessagePosicaoDados.Dados1, true);
                await Task.Delay(1000);

                leituraAngulo = (dynamic)ServoFreio.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.ServoAnguloLeitura).atual.valor;
                // The brake rows have no complement, so the read angle must equal the expected
                // value exactly, for example 165 when applying a non-incremental brake.
                Sucesso = Teste.ComplementoValorPadrao == "<" ? leituraAngulo < Teste.ValorPadrao : Teste.ComplementoValorPadrao == ">" ? leituraAngulo > Teste.ValorPadrao : leituraAngulo == Teste.ValorPadrao;
            }
            Teste.ValorAferido = leituraAngulo;

            return Sucesso;
        }

        /// <summary>
        /// Builds two sensing-module rows, then six rows per motion module for the steering motor.
        /// Those are the start-up checks, the error code (expected 0), left above 20, right below
        /// -20, and back to exactly 0.
        /// </summary>
        private void PreencherDadosDiagnosticoDirecional(DiagnosticoModel Diagnostico)
        {
            List<ColunasDiagnosticoModel> Testes = new List<ColunasDiagnosticoModel>();

            Testes.AddRange(new List<ColunasDiagnosticoModel>
            {
                new ColunasDiagnosticoModel{ Componente = "Módulo SEN", Teste = "Conectado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "Módulo SEN", Teste = "Inicializado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
            });

            Testes.AddRange(Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.SelectMany(x => (new List<ColunasDiagnosticoModel>
            {
                new ColunasDiagnosticoModel{ Componente = x.Modulo_ID, Teste = "Conectado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = x.Modulo_ID, Teste = "Inicializado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = x.Modulo_ID, Teste = "Código Erro", ValorPadrao = 0 },
                new ColunasDiagnosticoModel{ Componente = x.Modulo_ID, Teste = "Para Esquerda", ValorPadrao = 20, ComplementoValorPadrao = ">" },
                new ColunasDiagnosticoModel{ Componente = x.Modulo_ID, Teste = "Para Direita", ValorPadrao = -20, ComplementoValorPadrao = "<" },
                new ColunasDiagnosticoModel{ Componente = x.Modulo_ID, Teste = "Para Zero", ValorPadrao = 0 },
            })));

            Diagnostico.Testes = Testes;

            Diagnostico.PreencherDadosTabela();
        }
        /// <summary>
        /// Runs the steering checks per module. The device is checked before the shared control is
        /// changed; then movement type, angle 25 and speed 30 are set for the run, and the previous
        /// values are restored after the loop.
        /// </summary>
        private async Task<bool> IniciarDiagnosticoDirecional(DiagnosticoModel Diagnostico)
        {
            int idx = 0;

            var grid = Diagnostico.grid;
            var Testes = Diagnostico.Testes;

            var _oldTipoMovimento = Variaveis.OperacaoEmAndamento.Controle.TipoMovimento;
            var _oldAngulo = Variaveis.OperacaoEmAndamento.Controle.Angulo;
            var _oldVelocidadeMP = Variaveis.OperacaoEmAndamento.Controle.VelocidadeMP;

            var Dispositivo = Variaveis.DispositivosConectados.FirstOrDefault(x => x.Dispositivo == T_Code.Mvd) as DispositivosService<MovimentacaoUnificadaModel>;
            if (Dispositivo == null) { return false; }

            Variaveis.OperacaoEmAndamento.Controle.TipoMovimento = TipoMovimentoDirecional.Diagnostico;
            Variaveis.OperacaoEmAndamento.Controle.Angulo = 25;
            Variaveis.OperacaoEmAndamento.Controle.VelocidadeMP = 30;

            //Dispositivo sensoriamento conectado
            bool SenConectado = SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Sen);
            idx = PreencheDadosLinha(grid, Testes, idx, SenConectado ? 1 : 0);

            //Dispositivo sensoriamento inicializado
            var Modulo_Sen = Variaveis.OperacaoEmAndamento.DispSen.Dados;
            bool SenIniciado = Modulo_Sen.Conectado;
            idx = PreencheDadosLinha(grid, Testes, idx, SenIniciado ? 1 : 0);

            //Preenche os dados dos módulos
            foreach (var Modulo in Dispositivo.Dados.Modulos)
            {
                // The reading is taken once at the start of each module, before any steering
                // command.
                var Leitura = Modulo.DirMotor.Leitura;

                //Dispositivo conectado
                bool Conectado = SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Dir && x.Mod_ID == Modulo.Modulo_ID);
                idx = PreencheDadosLinha(grid, Testes, idx, Conectado ? 1 : 0);

                //Modulo Inicializado
                bool Inicializado = Modulo.DirMotor.Inicializado;
                idx = PreencheDadosLinha(grid, Testes, idx, Inicializado ? 1 : 0);

                //Código Erro
                int.TryParse(Leitura?.Mensagem ?? "", out int CodigoErro);
                // A missing or non-numeric message parses to 0, which matches the expected error
                // code. A motor that did not start is given -1 instead, which fails.
                idx = PreencheDadosLinha(grid, Testes, idx, Inicializado ? CodigoErro : -1);

                //Para Esquerda
                if (Inicializado) await EnviarComandoDir(Modulo, Direcao.Esquerda, Testes[idx], 5000); else Testes[idx].ValorAferido = -1;
                // EnviarComandoDir writes the final angle into this row's model, and this line
                // passes that same value in. A motor that did not start gets -1, which fails ">
                // 20" and the exact 0 row, and fails "< -20" through the -1 rule in
                // PreencheDadosLinha.
                idx = PreencheDadosLinha(grid, Testes, idx, Testes[idx].ValorAferido);

                //Para Direita
                if (Inicializado) await EnviarComandoDir(Modulo, Direcao.Direita, Testes[idx], 5000); else Testes[idx].ValorAferido = -1;
                idx = PreencheDadosLinha(grid, Testes, idx, Testes[idx].ValorAferido);

                //Parado
                if (Inicializado) await EnviarComandoDir(Modulo, Direcao.Parado, Testes[idx], 5000); else Testes[idx].ValorAferido = -1;
                idx = PreencheDadosLinha(grid, Testes, idx, Testes[idx].ValorAferido);
            }

            Variaveis.OperacaoEmAndamento.Controle.TipoMovimento = _oldTipoMovimento;
            Variaveis.OperacaoEmAndamento.Controle.Angulo = _oldAngulo;
            Variaveis.OperacaoEmAndamento.Controle.VelocidadeMP = _oldVelocidadeMP;

            return true;
        }
        /// <summary>
        /// Resends the steering command every 200 ms until the motor angle meets the row's
        /// comparison or Timeout ms pass, then stores the last angle. Example: for the left row, an
        /// angle of 22 beats 20 and ends the loop; for the zero row, only an angle of exactly 0
        /// does.
        /// </summary>
        private async Task EnviarComandoDir(ModuloMvdModel Modulo, Direcao Sentido, ColunasDiagnosticoModel Teste, int Timeout)
        {
            DateTime Inicio = DateTime.Now;
            bool Sucesso = false;
            while (!Sucesso && Inicio.AddMilliseconds(Timeout) > DateTime.Now)
            {
                Modulo.DirMotor.EnviarComandoControle(Sentido);
                await Task.Delay(200);

                var anguloCorreto = Teste.ComplementoValorPadrao == "<" ? Modulo.DirMotor.Angulo < Teste.ValorPadrao : Teste.ComplementoValorPadrao == ">" ? Modulo.DirMotor.Angulo > Teste.ValorPadrao : Modulo.DirMotor.Angulo == Teste.ValorPadrao;

                Sucesso = anguloCorreto;
            }
            Teste.ValorAferido = Modulo.DirMotor.Angulo;
        }

        /// <summary>
        /// Builds twenty-four fixed rows in the order IniciarDiagnosticoSensoriamento reads them:
        /// power meter, the sensing module and its three supply rails, IMU, GPS, and four
        /// ultrasonic distances. The two "~" rows pass only when the reading has a fractional part.
        /// </summary>
        private void PreencherDadosDiagnosticoSensoriamento(DiagnosticoModel Diagnostico)
        {
            List<ColunasDiagnosticoModel> Testes = new List<ColunasDiagnosticoModel>();

            Testes.AddRange(new List<ColunasDiagnosticoModel>
            {
                new ColunasDiagnosticoModel{ Componente = "PZEM", Teste = "Conectado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "PZEM", Teste = "Inicializado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "PZEM", Teste = "Tensão Bateria", ValorPadrao = 36, ComplementoValorPadrao = ">" },
                new ColunasDiagnosticoModel{ Componente = "PZEM", Teste = "Corrente Bateria", ValorPadrao = 0.1, ComplementoValorPadrao = ">" },
                new ColunasDiagnosticoModel{ Componente = "Módulo Sen", Teste = "Conectado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "Módulo Sen", Teste = "Inicializado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "Módulo Sen", Teste = "Tensão Barramento 5V", ValorPadrao = 4.95, ComplementoValorPadrao = ">" },
                new ColunasDiagnosticoModel{ Componente = "Módulo Sen", Teste = "Corrente Barramento 5V", ValorPadrao = 500, ComplementoValorPadrao = ">" },
                new ColunasDiagnosticoModel{ Componente = "Módulo Sen", Teste = "Tensão Barramento 7V2", ValorPadrao = 7, ComplementoValorPadrao = ">" },
                new ColunasDiagnosticoModel{ Componente = "Módulo Sen", Teste = "Corrente Barramento 7V2", ValorPadrao = 0, ComplementoValorPadrao = ">" },
                new ColunasDiagnosticoModel{ Componente = "Módulo Sen", Teste = "Tensão Barramento 12V", ValorPadrao = 11.5, ComplementoValorPadrao = ">" },
                new ColunasDiagnosticoModel{ Componente = "Módulo Sen", Teste = "Corrente Barramento 12V", ValorPadrao = 0, ComplementoValorPadrao = ">" },
                new ColunasDiagnosticoModel{ Componente = "Módulo Sen", Teste = "IMU", ValorPadrao = 0, ComplementoValorPadrao = "~" },
                new ColunasDiagnosticoModel{ Componente = "GPS", Teste = "Conectado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "GPS", Teste = "Inicializado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "GPS", Teste = "Correção", ValorPadrao = 4, ComplementoValorPadrao = ">" },
                new ColunasDiagnosticoModel{ Componente = "GPS", Teste = "Satelites", ValorPadrao = 10, ComplementoValorPadrao = ">" },
                new ColunasDiagnosticoModel{ Componente = "GPS", Teste = "Orientação Mangética", ValorPadrao = 0, ComplementoValorPadrao = "~" },
                new ColunasDiagnosticoModel{ Componente = "Ultrassom", Teste = "Conectado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "Ultrassom", Teste = "Inicializado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "Ultrassom", Teste = "U1", ValorPadrao = 30, ComplementoValorPadrao = ">" },
                new ColunasDiagnosticoModel{ Componente = "Ultrassom", Teste = "U2", ValorPadrao = 30, ComplementoValorPadrao = ">" },
                new ColunasDiagnosticoModel{ Componente = "Ultrassom", Teste = "U3", ValorPadrao = 30, ComplementoValorPadrao = ">" },
                new ColunasDiagnosticoModel{ Componente = "Ultrassom", Teste = "U4", ValorPadrao = 30, ComplementoValorPadrao = ">" },
            });

            Diagnostico.Testes = Testes;
            Diagnostico.PreencherDadosTabela();
        }
        /// <summary>
        /// Reads present values only and sends no commands, filling all twenty-four rows in order;
        /// it returns true once it reaches the end.
        /// </summary>
        private async Task<bool> IniciarDiagnosticoSensoriamento(DiagnosticoModel Diagnostico)
        {
            int idx = 0;

            var grid = Diagnostico.grid;
            var Testes = Diagnostico.Testes;

            var Modulo_Sen = Variaveis.OperacaoEmAndamento.DispSen.Dados;

            //Dispositivo PZEM conectado
            bool PzmConectado = SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Pzm);
            idx = PreencheDadosLinha(grid, Testes, idx, PzmConectado ? 1 : 0);

            //Tensão PZEM
            var S36V = Variaveis.OperacaoEmAndamento.Sensoriamento.Bateria;
            bool S36VInicializado = S36V.Iniciado;
            // The battery reading's started flag fills the power meter's start-up row. When it is
            // false, the voltage and current rows get -1 and fail.
            idx = PreencheDadosLinha(grid, Testes, idx, S36VInicializado ? 1 : 0);
            double Tensao = S36VInicializado ? S36V.TensaoInstantanea : -1;
            idx = PreencheDadosLinha(grid, Testes, idx, Tensao);

            //Corrente PZEM
            double Corrente = S36VInicializado ? S36V.CorrenteInstantanea : -1;
            idx = PreencheDadosLinha(grid, Testes, idx, Corrente);

            //Dispositivo Sensoriamento conectado
            bool SenConectado = SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Sen);
            idx = PreencheDadosLinha(grid, Testes, idx, SenConectado ? 1 : 0);

            //Dispositivo Sensoriamento Inicializado
            bool SenIniciado = Modulo_Sen.Conectado;
            idx = PreencheDadosLinha(grid, Testes, idx, SenIniciado ? 1 : 0);

            // Tensão 5V
            var S5V = Modulo_Sen.Sensores.FirstOrDefault(x => x.ID == "AB5V");
            // The rail sensors are looked up by ID and read without a -1 fallback, so sensors with
            // these IDs must be present on the sensing module for the routine to get past this
            // point.
            double Tensao5V = (dynamic)S5V.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.Tensao).atual.valor;
            idx = PreencheDadosLinha(grid, Testes, idx, Tensao5V);

            // Corrente 5V
            double Corrente5V = (dynamic)S5V.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.Corrente).atual.valor;
            idx = PreencheDadosLinha(grid, Testes, idx, Corrente5V);

            // Tensão 7V2
            var S7V2 = Modulo_Sen.Sensores.FirstOrDefault(x => x.ID == "AB7V2");
            double Tensao7V2 = (dynamic)S7V2.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.Tensao).atual.valor;
            idx = PreencheDadosLinha(grid, Testes, idx, Tensao7V2);

            // Corrente 7V2
            double Corrente7V2 = (dynamic)S7V2.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.Corrente).atual.valor;
            idx = PreencheDadosLinha(grid, Testes, idx, Corrente7V2);

            // Tensão 12V
            var S12V = Modulo_Sen.Sensores.FirstOrDefault(x => x.ID == "AB12V");
            double Tensao12V = (dynamic)S12V.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.Tensao).atual.valor;
            idx = PreencheDadosLinha(grid, Testes, idx, Tensao12V);

            // Corrente 12V
            double Corrente12V = (dynamic)S12V.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.Corrente).atual.valor;
            idx = PreencheDadosLinha(grid, Testes, idx, Corrente12V);

            // IMU
            var SImu = Variaveis.OperacaoEmAndamento.Sensoriamento.IMU;
            // The rotation fills a "~" row: -1 or any whole number fails it, while 12.5 passes.
            double Orientacao = SImu.Iniciado ? SImu.Rotacao : -1;
            idx = PreencheDadosLinha(grid, Testes, idx, Orientacao);

            //GPS conectado
            bool GpsConectado = SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Gps);
            idx = PreencheDadosLinha(grid, Testes, idx, GpsConectado ? 1 : 0);

            //GPS inicializado
            bool GpsInicializado = GPSService.Iniciado;
            idx = PreencheDadosLinha(grid, Testes, idx, GpsInicializado ? 1 : 0);

            //Precisão do gps
            double Precisao = GpsInicializado ? (int)Variaveis.OperacaoEmAndamento.Sensoriamento.Gps.QualidadeFix : -1;
            idx = PreencheDadosLinha(grid, Testes, idx, Precisao);

            //Satelites do GPS
            double Satelites = GpsInicializado ? Variaveis.OperacaoEmAndamento.Sensoriamento.Gps.NumeroSatelites.valor : -1;
            idx = PreencheDadosLinha(grid, Testes, idx, Satelites);

            //Orientação Bússula GS
            double OrientacaoGPS = GpsInicializado ? Variaveis.OperacaoEmAndamento.Sensoriamento.Gps.OrientacaoReal : -1;
            idx = PreencheDadosLinha(grid, Testes, idx, OrientacaoGPS);

            // Ulrasom conectado
            bool A05Conectado = SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.A05);
            idx = PreencheDadosLinha(grid, Testes, idx, A05Conectado ? 1 : 0);

            // Ultrasom inicializado
            bool A05Inicializado = UltrasonicA05Service.Iniciado;
            idx = PreencheDadosLinha(grid, Testes, idx, A05Inicializado ? 1 : 0);

            // Ultrasom U1
            double U1 = A05Inicializado ? UltrasonicA05Service.DadosLeitura.U1 : -1;
            // Each distance must exceed 30; -1 for a reader that did not start fails all four.
            idx = PreencheDadosLinha(grid, Testes, idx, U1);

            // Ultrasom U2
            double U2 = A05Inicializado ? UltrasonicA05Service.DadosLeitura.U2 : -1;
            idx = PreencheDadosLinha(grid, Testes, idx, U2);

            // Ultrasom U3
            double U3 = A05Inicializado ? UltrasonicA05Service.DadosLeitura.U3 : -1;
            idx = PreencheDadosLinha(grid, Testes, idx, U3);

            // Ultrasom U4
            double U4 = A05Inicializado ? UltrasonicA05Service.DadosLeitura.U4 : -1;
            idx = PreencheDadosLinha(grid, Testes, idx, U4);

            return true;
        }

        /// <summary>
        /// Seven yes/no rows: sensing module connected and started, then radio module connected,
        /// started, parameters read, message sent and reply seen.
        /// </summary>
        private void PreencherDadosDiagnosticoComunicacao(DiagnosticoModel Diagnostico)
        {
            List<ColunasDiagnosticoModel> Testes = new List<ColunasDiagnosticoModel>();

            Testes.AddRange(new List<ColunasDiagnosticoModel>
            {
                new ColunasDiagnosticoModel{ Componente = "Módulo Sen", Teste = "Conectado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "Módulo Sen", Teste = "Inicializado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "Módulo LoRa", Teste = "Conectado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "Módulo LoRa", Teste = "Inicializado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "Módulo LoRa", Teste = "Parametrizado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "Módulo LoRa", Teste = "Envio", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "Módulo LoRa", Teste = "Recebimento", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
            });

            Diagnostico.Testes = Testes;
            Diagnostico.PreencherDadosTabela();
        }
        /// <summary>
        /// Runs the radio checks in order. The last three are attempted only when the radio service
        /// has started; otherwise they stay at 0 and fail.
        /// </summary>
        private async Task<bool> IniciarDiagnosticoComunicacao(DiagnosticoModel Diagnostico)
        {
            int idx = 0;

            var grid = Diagnostico.grid;
            var Testes = Diagnostico.Testes;

            bool SenConectado = SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Sen);
            idx = PreencheDadosLinha(grid, Testes, idx, SenConectado ? 1 : 0);

            var Dispositivo = Variaveis.DispositivosConectados.FirstOrDefault(x => x.Dispositivo == T_Code.Sen) as DispositivosService<SensoriamentoModel>;
            bool SenInicializado = Dispositivo != null ? Dispositivo.Dados.Conectado : false;
            idx = PreencheDadosLinha(grid, Testes, idx, SenInicializado ? 1 : 0);

            bool Conectado = SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Lra);
            idx = PreencheDadosLinha(grid, Testes, idx, Conectado ? 1 : 0);

            bool Inicializado = Variaveis.LoraService.Iniciado;
            idx = PreencheDadosLinha(grid, Testes, idx, Inicializado ? 1 : 0);

            bool sucesso = false;
            if (Inicializado)
            {
                (bool _sucesso, LoRaParametrosModel parametros) = await Variaveis.LoraService.RequisitarParametrosModulo();
                // The parameter request is awaited and its success flag kept. The returned
                // parameters are not used here, and the row also needs the service's stored
                // parameters to be set.
                sucesso = _sucesso;
            }
            bool Parametrizado = Inicializado && sucesso && Variaveis.LoraService.ParametrosGet != null;
            idx = PreencheDadosLinha(grid, Testes, idx, Parametrizado ? 1 : 0);

            bool MensagemEnviada = false;
            if (Inicializado)
            {
                // The send row passes once the send call returns and 2000 ms have elapsed; it does
                // not check delivery.
                Variaveis.LoraService.EnviarDadosParaBase();
                await Task.Delay(2000);
                MensagemEnviada = true;
            }
            idx = PreencheDadosLinha(grid, Testes, idx, MensagemEnviada ? 1 : 0);

            bool MensagemRecebida = false;
            if (Inicializado)
            {
                // Waits two ping intervals, then treats a known base position as proof that data
                // came back.
                await Task.Delay(VariaveisEquipamento.TempoEntrePingsConexao * 2);
                MensagemRecebida = VariaveisOperacao.PosicaoBase != null;
            }
            idx = PreencheDadosLinha(grid, Testes, idx, MensagemRecebida ? 1 : 0);

            return true;
        }

        /// <summary>
        /// Sends the relay state, waits Delay ms, asks the sensing module for fresh data and waits
        /// Delay ms again, so the reply can update the reading before the caller reads it. With
        /// 1000 ms the call takes about two seconds.
        /// </summary>
        private async Task EnviarComandoRele(DispositivosService<SensoriamentoModel> Dispositivo, SensorReleModel Rele, bool Ligar, int Delay)
        {
            var novoEstado = Ligar ? Estado.Ligado : Estado.Desligado;
            GeneralJoystick.EnviarComandoSensoriamento(S_Code.sRLE, Rele.ID, novoEstado);

            await Task.Delay(Delay);
            Dispositivo.Dados.RequisitarDadosModulo(Rele.ID_Num, CanMessagePosicaoDados.Dados1, CanMessagePosicaoDados.Dados1, true);

            await Task.Delay(Delay);
        }

        /// <summary>
        /// Three rows for the front path camera and three per ground camera: configured, connected
        /// and video, in the order IniciarDiagnosticoCameras fills them.
        /// </summary>
        private void PreencherDadosDiagnosticoCameras(DiagnosticoModel Diagnostico)
        {
            List<ColunasDiagnosticoModel> Testes = new List<ColunasDiagnosticoModel>();

            Testes.AddRange(new List<ColunasDiagnosticoModel>
            {
                new ColunasDiagnosticoModel{ Componente = "Caminho Frontal", Teste = "Configurado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "Caminho Frontal", Teste = "Conectado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "Caminho Frontal", Teste = "Vídeo", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
            });

            foreach (var camera in Variaveis.OperacaoEmAndamento.DispSen.Dados.CamerasSolo)
            {
                Testes.AddRange(new List<ColunasDiagnosticoModel>
                {
                    new ColunasDiagnosticoModel{ Componente = camera.Name, Teste = "Configurado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                    new ColunasDiagnosticoModel{ Componente = camera.Name, Teste = "Conectado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                    new ColunasDiagnosticoModel{ Componente = camera.Name, Teste = "Vídeo", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                });
            }

            Diagnostico.Testes = Testes;
            Diagnostico.PreencherDadosTabela();
        }
        /// <summary>
        /// Checks each camera in three steps that build on each other. Configured means an ID that
        /// is not empty and not the no-video text. Connected means a listed capture device contains
        /// that ID, and video means a frame arrived and was not black.
        /// </summary>
        private async Task<bool> IniciarDiagnosticoCameras(DiagnosticoModel Diagnostico)
        {
            int idx = 0;

            var grid = Diagnostico.grid;
            var Testes = Diagnostico.Testes;

            //Lista de Cameras Conectadas
            List<string> CamerasIDs = CameraService.ObterListaCameras().Values.ToList();

            //Camera Caminho Frontal Configurado
            string IDcamRua = Variaveis.OperacaoEmAndamento.DispSen.Dados.CameraCaminho.Id;
            bool RuaConfigurado = !string.IsNullOrEmpty(IDcamRua) && IDcamRua != "Sem video";
            idx = PreencheDadosLinha(grid, Testes, idx, RuaConfigurado ? 1 : 0);

            //Camera Caminho Frontal Conectado
            bool RuaConectado = RuaConfigurado && CamerasIDs.Any(x => x.Contains(IDcamRua));
            idx = PreencheDadosLinha(grid, Testes, idx, RuaConectado ? 1 : 0);

            //Camera Caminho Frontal Video
            bool RuaVideo = await VerificaImagemCamera(CamerasIDs, IDcamRua, RuaConectado);
            idx = PreencheDadosLinha(grid, Testes, idx, RuaVideo ? 1 : 0);

            foreach (var camera in Variaveis.OperacaoEmAndamento.DispSen.Dados.CamerasSolo)
            {
                //Camera Solo Configurado
                string IDcamSolo = camera.Id;
                bool SoloConfigurado = !string.IsNullOrEmpty(IDcamSolo) && IDcamSolo != "Sem video";
                idx = PreencheDadosLinha(grid, Testes, idx, SoloConfigurado ? 1 : 0);

                //Camera Solo Conectado
                bool SoloConectado = SoloConfigurado && CamerasIDs.Any(x => x.Contains(IDcamSolo));
                idx = PreencheDadosLinha(grid, Testes, idx, SoloConectado ? 1 : 0);

                //Camera Solo Video
                bool SoloVideo = await VerificaImagemCamera(CamerasIDs, IDcamSolo, SoloConectado);
                idx = PreencheDadosLinha(grid, Testes, idx, SoloVideo ? 1 : 0);
            }

            return true;
        }
        private void videoSource_NewFrame(object sender, NewFrameEventArgs eventArgs)
        {
            // The frame is cloned so the bitmap stays usable after the event returns. This
            // assignment is what ends the wait loop in VerificaImagemCamera.
            bitmapCamera = (Bitmap)eventArgs.Frame.Clone();
            picCamera.Image = bitmapCamera;
        }
        /// <summary>
        /// Opens the first capture device whose string contains ID, starts it, and polls every 200
        /// ms for up to 5000 ms until the frame handler sets bitmapCamera. A frame counts only if
        /// IsBlackFrame does not reject it as dark. The method returns false at once when the
        /// camera was not found connected.
        /// </summary>
        private async Task<bool> VerificaImagemCamera(List<string> CamerasIDs, string ID, bool Conecatdo)
        {
            if (!Conecatdo) { return false; }

            string videoSourceID = CamerasIDs.First(x => x.Contains(ID));
            VideoCaptureDevice videoSource = new VideoCaptureDevice(videoSourceID);
            videoSource.NewFrame += new NewFrameEventHandler(videoSource_NewFrame);
            videoSource.Start();
            DateTime Inicio = DateTime.Now;
            while (bitmapCamera == null && Inicio.AddMilliseconds(5000) > DateTime.Now) { await Task.Delay(200); }
            bool VideoSucesso = bitmapCamera != null && !IsBlackFrame(bitmapCamera);
            // The field must be cleared before the next camera, because the wait loop ends as soon
            // as it is not null; a leftover frame would end the next camera's wait at once.
            bitmapCamera = null;
            videoSource.Stop();
            return VideoSucesso;
        }
        /// <summary>
        /// Averages the HSL brightness (0 to 1) of every pixel and treats the frame as black below
        /// 0.1. Example: a 640x480 frame has 307200 pixels, and a brightness sum of 15360 gives an
        /// average of 0.05, so it counts as black.
        /// </summary>
        private bool IsBlackFrame(Bitmap bitmap)
        {
            float threshold = 0.1f;
            float brightnessSum = 0f;
            int pixelCount = bitmap.Width * bitmap.Height;

            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    Color pixelColor = bitmap.GetPixel(x, y);
                    brightnessSum += pixelColor.GetBrightness();
                }
            }

            float averageBrightness = brightnessSum / pixelCount;
            return averageBrightness < threshold;
        }

        /// <summary>
        /// Two module rows, then three per signal light: start-up, on (expected exactly 1) and off
        /// (expected exactly 0).
        /// </summary>
        private void PreencherDadosDiagnosticoSinaleiros(DiagnosticoModel Diagnostico)
        {
            List<ColunasDiagnosticoModel> Testes = new List<ColunasDiagnosticoModel>();

            Testes.AddRange(new List<ColunasDiagnosticoModel>
            {
                new ColunasDiagnosticoModel{ Componente = "Módulo", Teste = "Conectado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "Módulo", Teste = "Inicializado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
            });

            Testes.AddRange(Variaveis.OperacaoEmAndamento.DispSen.Dados.Sinaleiros.SelectMany(x => (new List<ColunasDiagnosticoModel>
            {
                new ColunasDiagnosticoModel{ Componente = x.ID, Teste = "Inicializado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = x.ID, Teste = "Ligar", ValorPadrao = 1 },
                new ColunasDiagnosticoModel{ Componente = x.ID, Teste = "Desligar", ValorPadrao = 0 },
            })));

            Diagnostico.Testes = Testes;
            Diagnostico.PreencherDadosTabela();
        }
        /// <summary>
        /// For each light, records start-up first. Only for a started light does it send on, read
        /// the LED status, send off and read it again. A light that did not start, or whose status
        /// does not match, gets -1 in both the on and off rows.
        /// </summary>
        private async Task<bool> IniciarDiagnosticoSinaleiros(DiagnosticoModel Diagnostico)
        {
            int idx = 0;

            var grid = Diagnostico.grid;
            var Testes = Diagnostico.Testes;

            bool Conectado = SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Sen);
            idx = PreencheDadosLinha(grid, Testes, idx, Conectado ? 1 : 0);

            var Dispositivo = Variaveis.DispositivosConectados.FirstOrDefault(x => x.Dispositivo == T_Code.Sen) as DispositivosService<SensoriamentoModel>;
            bool Inicializado = Dispositivo != null ? Dispositivo.Dados.Conectado : false;
            idx = PreencheDadosLinha(grid, Testes, idx, Inicializado ? 1 : 0);

            foreach (var Sinaleiro in Dispositivo.Dados.Sinaleiros)
            {
                bool Iniciado = Sinaleiro.Inicializado;
                idx = PreencheDadosLinha(grid, Testes, idx, Iniciado ? 1 : 0);
                if (Iniciado)
                {
                    await EnviarComandoSinaleiro(Dispositivo, Sinaleiro, true, 1000);
                }

                // The status is read back from the light's readings after EnviarComandoSinaleiro
                // requested fresh data.
                StatusLED? Status = (dynamic)Sinaleiro.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.StatusLEDLeitura).atual.valor;
                idx = PreencheDadosLinha(grid, Testes, idx, (Iniciado && Status == StatusLED.Aceso) ? 1 : -1);

                if (Iniciado)
                {
                    await EnviarComandoSinaleiro(Dispositivo, Sinaleiro, false, 1000);
                }

                Status = (dynamic)Sinaleiro.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.StatusLEDLeitura).atual.valor;
                // 0 matches the off row's expected value only when the light started and reads as
                // off.
                idx = PreencheDadosLinha(grid, Testes, idx, (Iniciado && Status == StatusLED.Apagado) ? 0 : -1);
            }

            return true;
        }
        /// <summary>
        /// Starts from the behaviour configured for the not-started status and overrides only the
        /// LED state. It then sends it, waits, requests fresh data and waits again, about 2 s with
        /// a 1000 ms delay.
        /// </summary>
        private async Task EnviarComandoSinaleiro(DispositivosService<SensoriamentoModel> Dispositivo, SensorSinaleiroModel Sinaleiro, bool Ligar, int Delay)
        {
            var Comportamento = VariaveisEquipamento.ComportamentoPorStatus(StatusOperacao.NaoIniciado);
            Comportamento.statusLED = Ligar ? StatusLED.Aceso : StatusLED.Apagado;
            GeneralJoystick.EnviarComandoSensoriamento(S_Code.sLED, Sinaleiro.ID, Comportamento);
            await Task.Delay(Delay);
            Dispositivo.Dados.RequisitarDadosModulo(Sinaleiro.ID_Num, CanMessagePosicaoDados.Dados1, CanMessagePosicaoDados.Dados1, true);
            await Task.Delay(Delay);
        }

        /// <summary>
        /// Same layout as the signal lights: two module rows, then start-up, on (1) and off (0) per
        /// relay.
        /// </summary>
        private void PreencherDadosDiagnosticoReles(DiagnosticoModel Diagnostico)
        {
            List<ColunasDiagnosticoModel> Testes = new List<ColunasDiagnosticoModel>();

            Testes.AddRange(new List<ColunasDiagnosticoModel>
            {
                new ColunasDiagnosticoModel{ Componente = "Módulo", Teste = "Conectado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = "Módulo", Teste = "Inicializado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
            });

            Testes.AddRange(Variaveis.OperacaoEmAndamento.DispSen.Dados.Reles.SelectMany(x => (new List<ColunasDiagnosticoModel>
            {
                new ColunasDiagnosticoModel{ Componente = x.ID, Teste = "Inicializado", ValorPadrao = 1, ComplementoValorPadrao = ComplementosPadrao[1] },
                new ColunasDiagnosticoModel{ Componente = x.ID, Teste = "Ligar", ValorPadrao = 1 },
                new ColunasDiagnosticoModel{ Componente = x.ID, Teste = "Desligar", ValorPadrao = 0 },
            })));

            Diagnostico.Testes = Testes;
            Diagnostico.PreencherDadosTabela();
        }
        /// <summary>
        /// Mirrors the signal-light routine for relays, using EnviarComandoRele and the relay's
        /// state reading. A matching state gives 1 for on and 0 for off; a relay that did not
        /// start, or whose state does not match, gets -1.
        /// </summary>
        private async Task<bool> IniciarDiagnosticoReles(DiagnosticoModel Diagnostico)
        {
            int idx = 0;

            var grid = Diagnostico.grid;
            var Testes = Diagnostico.Testes;

            bool Conectado = SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Sen);
            idx = PreencheDadosLinha(grid, Testes, idx, Conectado ? 1 : 0);

            var Dispositivo = Variaveis.DispositivosConectados.FirstOrDefault(x => x.Dispositivo == T_Code.Sen) as DispositivosService<SensoriamentoModel>;
            bool Inicializado = Dispositivo != null ? Dispositivo.Dados.Conectado : false;
            idx = PreencheDadosLinha(grid, Testes, idx, Inicializado ? 1 : 0);

            foreach (var Rele in Dispositivo.Dados.Reles)
            {
                bool Iniciado = Rele.Inicializado;
                idx = PreencheDadosLinha(grid, Testes, idx, Iniciado ? 1 : 0);
                if (Iniciado)
                {
                    await EnviarComandoRele(Dispositivo, Rele, true, 1000);
                }

                Estado? Status = (dynamic)Rele.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.EstadoLeitura).atual.valor;
                idx = PreencheDadosLinha(grid, Testes, idx, (Iniciado && Status == Estado.Ligado) ? 1 : -1);

                if (Iniciado)
                {
                    await EnviarComandoRele(Dispositivo, Rele, false, 1000);
                }

                Status = (dynamic)Rele.ValoresLeituras.FirstOrDefault(x => x.funcao == FuncoesPinout.EstadoLeitura).atual.valor;
                idx = PreencheDadosLinha(grid, Testes, idx, (Iniciado && Status == Estado.Desligado) ? 0 : -1);
            }

            return true;
        }
    }
}
