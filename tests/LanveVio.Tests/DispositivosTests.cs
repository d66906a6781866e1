/*
 * Drives the main window's device handling and the operation workflow end to end, with form work
 * run through the TelasTests helpers and the field devices reached through Bancada's control FIFOs
 * and logs. The tests share static state in Variaveis, chiefly OperacaoEmAndamento and
 * DispositivosConectados, and those that change saved parameters or shared lists put them back in
 * finally blocks. Plans are written as .opr files, loaded or saved by answering file dialogs, and
 * read back through OperacaoModel. The execution test toggles pump and nozzle buttons, watches
 * reservoir mass and consumption, and then opens the results screen on the data.lgop it produced.
 * One test paints TopDownBboxView straight into a bitmap with no window.
 */
using LanveVio.Comum;
using LanveVio.Forms;
using LanveVio.Models.Operacoes;
using LanveVio.Models;
using LanveVio.Models.Modules;
using LanveVio.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SharpDX.DirectInput;
using System.Threading.Tasks;
using System.Windows.Forms;
using LanveVio.Forms.Operacoes;
using Xunit;
using static LanveVio.Models.Enums;

namespace LanveVio.Tests
{
    /// <summary>Ajustes, operação e plano: o que frmPrincipal faz ao achar os módulos e ao rodar.</summary>
    public class OperacaoTests
    {
        /// <summary>
        /// A janela principal dos testes de telas, com os dispositivos que a varredura cria.
        /// </summary>
        internal static void PrepararModulos() => TelasTests.NaUI(() => { });

        /// <summary>
        /// Builds a second service with the factory and reloads it, so the IP can only match if
        /// SalvarParametros really persisted it, not because the same object is read back.
        /// </summary>
        [Fact]
        public void AjustesDoModuloSaoGravadosERelidosDoPar()
        {
            PrepararModulos();
            // The cast gives typed access to Dados; First throws if the scan created no Mvd
            // device.
            var mvd = (DispositivosService<MovimentacaoUnificadaModel>)Variaveis.DispositivosConectados.First(x => x.Dispositivo == T_Code.Mvd);
            // Keeps the old IP so the finally block can save it again, since saved parameters
            // outlive this test and later tests read the Mvd IPs.
            var anterior = mvd.Dados.IP_Mov;
            mvd.Dados.IP_Mov = "127.0.0.2";
            try
            {
                mvd.SalvarParametros(mvd.Dados);

                // A fresh instance with nothing loaded yet; CarregarParametrosModulos must fill it
                // from what was just saved.
                var relido = DispositivosServiceFactory.CreateDispositivoService(T_Code.Mvd, "Nome: Mvd", "");
                relido.CarregarParametrosModulos();
                Assert.Equal("127.0.0.2", ((MovimentacaoUnificadaModel)relido.Dados).IP_Mov);
                // Also checks that the module list survives the round trip, not just the scalar
                // field.
                Assert.Equal(mvd.Dados.Modulos.Count, ((MovimentacaoUnificadaModel)relido.Dados).Modulos.Count);
            }
            finally
            {
                // The in-memory value is reset first, then saved, so both the object and the
                // stored parameters return to the old IP.
                mvd.Dados.IP_Mov = anterior;
                mvd.SalvarParametros(mvd.Dados);
            }
        }

        /// <summary>
        /// Cada amostra do log copia o controle; com a pulverização automática desligada, a cópia
        /// não desliga os bicos da operação em andamento.
        /// </summary>
        [Fact]
        public void CopiaDoControleMantemOsBicosDaOperacao()
        {
            // Works on the shared operation's control object; the added nozzle is removed in
            // finally so later tests see the list as it was.
            PrepararModulos();
            var controle = Variaveis.OperacaoEmAndamento.Controle;
            controle.PulverizadorAutomatico = false;
            var bico = Variaveis.OperacaoEmAndamento.DispAtu.Dados.BicosPulverizadores.First().Clone();
            // The nozzle is commanded on, so the second assertion can detect a clone that switches
            // nozzles off.
            bico.ComandoAtuar = true;
            controle.BicosAtuados.Add(bico);
            try
            {
                // Cloning must keep automatic spraying off, and the nozzle in the original list
                // must still be commanded on afterwards.
                Assert.False(controle.Clone().PulverizadorAutomatico);
                Assert.True(bico.ComandoAtuar);
            }
            finally { controle.BicosAtuados.Remove(bico); }
        }

        /// <summary>
        /// Um plano escolhido e iniciado no início de operação, pulverizado à mão na tela manual e
        /// encerrado pelo botão dela, deixa na pasta da execução o plano, o índice data.lgop e os
        /// logs; "Resultados" abre o data.lgop com as amostras da execução e as fotos das câmeras
        /// (as da foto que a simulação visual deu aos workers). Com os bicos ligados o
        /// reservatório (MASRS do Atu) esvazia e o contador de herbicida soma o consumo; desligados,
        /// nada muda.
        /// </summary>
        [Fact]
        public async Task ExecucaoDoPlanoDeixaOsLogsQueOsResultadosMostram()
        {
            PrepararModulos();
            // Writes a Manual plan with a map under the name that the start screen later picks.
            PythonTests.PlanoComMapa(ModoOperacao.Manual, "execucao.opr");
            // Sends a photo through the visual simulation, so the run records camera images; the
            // results check reads that image's 320-pixel width.
            TelasTests.NaUI(() => PythonTests.MandarFotoPelaSimulacao());
            frmOperacaoManual tela = null;
            // fecharTelas: false leaves the manual operation screen open, so later UI calls can
            // still click on it.
            TelasTests.NaUI(() =>
            {
                TelasTests.IniciarPlanoPeloInicio("execucao.opr");
                // The lambda stores the found form in tela, and later steps use it outside this UI
                // call.
                Assert.True(TelasTests.Ate(() => (tela = Application.OpenForms.OfType<frmOperacaoManual>().SingleOrDefault()) != null));
                // The start button's caption changes to "Finalizar Operação" once the operation is
                // running.
                Assert.True(TelasTests.Ate(() => TelasTests.Botao(tela, "btnIniciarOperacao").Text == "Finalizar Operação"));
            }, fecharTelas: false);
            var op = Variaveis.OperacaoEmAndamento;
            var atu = op.DispAtu.Dados;
            string pasta;
            OperacaoSensoriamentoLogModel[] amostras;
            try
            {
                // Waits up to 60 s for calibration to end, the load counter to start and a
                // positive reservoir mass; otherwise no drop in mass could be measured.
                Assert.True(await Bancada.Esperar(() => !op.Calibrando && atu.ContadorCarga.Iniciado && atu.MassaReservatorio > 0, 60000));

                // A bomba (na aba do pulverizador) pressuriza a linha; cada clique num bico o liga ou desliga.
                void Clicar(params string[] botoes) => TelasTests.NaUI(() => TelasTests.Botoes(tela).Where(b => botoes.Any(b.Name.StartsWith)).ToList().ForEach(b =>
                {
                    // Selects the button's tab first, because PerformClick does nothing on a
                    // button that cannot be selected, as on a hidden tab page.
                    if (b.Parent is TabPage aba) ((TabControl)aba.Parent).SelectedTab = aba;
                    b.PerformClick();
                }), fecharTelas: false);
                // Matches by name prefix, so this turns the pump on and clicks every button whose
                // name starts with "btn_", toggling each nozzle on.
                Clicar("btnLigarBomba", "btn_");
                var (massa, consumido) = (atu.MassaReservatorio, atu.ContadorCarga.VolumeConsumido_L);
                // Both must move: mass down by more than 0.1 kg and consumption up by more than
                // 0.05 L; the message shows both before and after values.
                Assert.True(await Bancada.Esperar(() => atu.MassaReservatorio < massa - 0.1 && atu.ContadorCarga.VolumeConsumido_L > consumido + 0.05), $"massa {massa} -> {atu.MassaReservatorio} kg, consumo {consumido} -> {atu.ContadorCarga.VolumeConsumido_L} L");
                // Turning the pump off and clicking the same nozzle buttons again toggles them
                // back off.
                Clicar("btnDesligarBomba", "btn_");
                // A nozzle counts as off when its EstadoLeitura reading is anything but Ligado,
                // including a null current value.
                Assert.True(await Bancada.Esperar(() => atu.BicosPulverizadores.All(b => !Equals(b.ValoresLeituras.First(x => x.funcao == FuncoesPinout.EstadoLeitura).atual?.valor, Estado.Ligado))));
                // A one-second pause lets the last readings settle before the snapshot; two
                // seconds later both values must be exactly equal.
                await Task.Delay(1000);
                (massa, consumido) = (atu.MassaReservatorio, atu.ContadorCarga.VolumeConsumido_L);
                await Task.Delay(2000);
                Assert.Equal(massa, atu.MassaReservatorio);
                Assert.Equal(consumido, atu.ContadorCarga.VolumeConsumido_L);

                // A second click on the same button ends the operation.
                TelasTests.NaUI(() => TelasTests.Botao(tela, "btnIniciarOperacao").PerformClick(), fecharTelas: false);
                // Waits until the operation is neither running nor finishing, so the files checked
                // next have been written.
                Assert.True(await Bancada.Esperar(() => !op.Iniciado && !op.Finalizando));
                // The folder name is CaminhoOperacoes and the operation ID joined as plain
                // strings, with no separator added here.
                pasta = Path.GetFullPath(Variaveis.CaminhoOperacoes + op.ID);
                foreach (var arquivo in new[] { "operacao.opr", "data.lgop", "operacao.json", "Mov.json", "Dir.json", "Atu.json", "Sen.json" })
                    Assert.True(File.Exists(Path.Combine(pasta, arquivo)), arquivo);
                // data.lgop is read through OperacaoModel under the "operacao" key and parsed as
                // the array of samples.
                amostras = JsonConvert.DeserializeObject<OperacaoSensoriamentoLogModel[]>(OperacaoModel.DeserializarDadosOperacao(Path.Combine(pasta, "data.lgop"), "operacao"));
                // At least five samples are needed for the results trackbar check; the message
                // shows the real count.
                Assert.True(amostras.Length >= 5, amostras.Length.ToString());
            }
            finally { TelasTests.NaUI(() => { }); }

            TelasTests.NaUI(() =>
            {
                // Opens the results screen from the main window's btnTela2 and loads the run's
                // data.lgop by answering the file dialog.
                var resultados = TelasTests.Abrir(typeof(frmResultadosOperacao), () => TelasTests.Botao(frmInstancial.frmPrincipal, "btnTela2").PerformClick());
                TelasTests.ResponderDialogos(() => TelasTests.Botao(resultados, "btnCarregarOperacao").PerformClick(), Path.Combine(pasta, "data.lgop"));
                var trb = Campo<TrackBar>(resultados, "trbMomento");
                // One trackbar position per sample, so 5 samples give a maximum of 4.
                Assert.True(TelasTests.Ate(() => trb.Maximum == amostras.Length - 1), trb.Maximum.ToString());
                // The first sample's time, formatted as HH:mm:ss, is what the results screen shows
                // first.
                Assert.Equal(amostras[0].Momento.ToString("HH:mm:ss"), Campo<TextBox>(resultados, "txtMomento").Text);
                Assert.Equal(320, Campo<PictureBox>(resultados, "picCameraCaminho").Image.Width);
                TelasTests.Fechar(resultados);
            });
        }

        /// <summary>
        /// Com "Personalizado" marcado, o Salvar da parametrização grava o plano pelo diálogo de
        /// arquivo, na pasta que o início de operação lista, e o plano relido traz os valores digitados.
        /// </summary>
        [Fact]
        public void ParametrizacaoSalvaOPlanoQueOInicioLista()
        {
            PrepararModulos();
            // Deletes the plan first, so the single match on the start screen cannot come from an
            // earlier run.
            var caminho = Variaveis.CaminhoSistema + Variaveis.CaminhoOperacoesSalvas + "Talhão 5.opr";
            File.Delete(caminho);
            TelasTests.NaUI(() =>
            {
                // Resets the operation to Manual defaults before the screen opens, so the form
                // starts from known values.
                OperacaoModel.CarregarParametrosOperacaoPadrao(ModoOperacao.Manual);
                Variaveis.OperacaoEmAndamento.Descricao = "Talhão 5";
                var tela = TelasTests.Abrir(typeof(frmParametrizacaoOperacao), () => TelasTests.Botao(frmInstancial.frmPrincipal, "btnTela1").PerformClick());
                Campo<NumericUpDown>(tela, "nudAnguloMaximo").Value = 27;
                Campo<NumericUpDown>(tela, "nudCapacidadereservatorio").Value = 55;
                Campo<NumericUpDown>(tela, "nudQtdCameras").Value = 2;
                // Half the maximum wheel RPM; after reloading, the same value must come back as
                // Controle.RPM_Max.
                Campo<NumericUpDown>(tela, "nudVelocidadeSemErvas").Value = VariaveisEquipamento.RPM_Max_Roda / 2;
                Campo<CheckBox>(tela, "chbSalvar").Checked = true;
                // The answers are the file name, then OK; dialogos[1] is the text of the second
                // dialog, the save confirmation.
                var dialogos = TelasTests.ResponderDialogos(() => TelasTests.Botao(tela, "btnSalvar").PerformClick(), "Talhão 5", "OK");
                Assert.StartsWith("Sucesso", dialogos[1]);

                var inicio = TelasTests.Abrir(typeof(frmInicioOperacao), () => TelasTests.Botao(frmInstancial.frmPrincipal, "btnTela0").PerformClick());
                // The start screen names each plan's panel "fpnl_" followed by the file name.
                Assert.Single(inicio.Controls.Find("fpnl_Talhão 5.opr", true));
                TelasTests.Fechar(inicio);
            });

            // Loads MapeamentoVisual defaults before rereading, so Manual and the typed values can
            // only come from the saved file.
            OperacaoModel.CarregarParametrosOperacaoPadrao(ModoOperacao.MapeamentoVisual);
            Variaveis.OperacaoEmAndamento.CarregarParametrizacaoOperacao(null, null, caminho);
            var op = Variaveis.OperacaoEmAndamento;
            Assert.Equal((ModoOperacao.Manual, "Talhão 5", 27d, 55d, 2), (op.Modo, op.Descricao, op.Controle.Angulo_Max, op.CapacidadeReservatorio, op.QuantidadeCamerasSolo));
            Assert.Equal(VariaveisEquipamento.RPM_Max_Roda / 2, op.Controle.RPM_Max);
        }

        /// <summary>
        /// Searches nested controls by name; Single throws when no control, or more than one, has
        /// that name and type.
        /// </summary>
        private static T Campo<T>(Form tela, string nome) where T : Control => tela.Controls.Find(nome, true).OfType<T>().Single();

        /// <summary>
        /// Um plano com mapa carregado e salvo na parametrização, escolhido e iniciado no início de
        /// operação, fica liberado durante a execução: o botão A do joystick move a tração.
        /// </summary>
        [Fact]
        public async Task PlanoComMapaSalvoNaParametrizacaoFicaLiberadoNaExecucao()
        {
            PrepararModulos();
            // The map-loading script must be up to date before a plan with a map can load its map.
            Assert.True(await Bancada.Esperar(() => VersionamentoService.ArquivoScript(TipoArquivoVersionado.Script_MapLoad).ArquivoAtualizado));
            var origem = PythonTests.PlanoComMapa(ModoOperacao.Manual, "origem.opr");
            File.Delete(Variaveis.CaminhoSistema + Variaveis.CaminhoOperacoesSalvas + "Talhão 7.opr");
            var mvd = TelasTests.Dispositivo(T_Code.Mvd);
            // Drive and steering motors must be initialized, or the joystick could not move the
            // traction.
            Assert.True(await Bancada.Esperar(() => ((MovimentacaoUnificadaModel)mvd.Dados).Modulos.All(m => m.MovMotor.Inicializado && m.DirMotor.Inicializado), 60000));
            var gamepad = DirectInput.AttachDevice(DeviceType.Gamepad, "Gamepad de teste");
            var cmb = frmInstancial.frmPrincipal.cmbJoysticks;
            try
            {
                TelasTests.NaUI(() =>
                {
                    var tela = TelasTests.Abrir(typeof(frmParametrizacaoOperacao), () => TelasTests.Botao(frmInstancial.frmPrincipal, "btnTela1").PerformClick());
                    // O usuário carrega o plano, carrega-o de novo depois que o mapa dele carregou, e salva.
                    for (int i = 0; i < 2; i++)
                    {
                        // Loading twice must replace Trajetoria both times; the second load runs
                        // after the map from the first has loaded.
                        TelasTests.ResponderDialogos(() => TelasTests.Botao(tela, "btnCarregar").PerformClick(), origem, "OK");
                        var trajetoria = Variaveis.OperacaoEmAndamento.Trajetoria;
                        Assert.True(TelasTests.Ate(() => Variaveis.OperacaoEmAndamento.Trajetoria != trajetoria));
                    }
                    Campo<CheckBox>(tela, "chbSalvar").Checked = true;
                    TelasTests.ResponderDialogos(() => TelasTests.Botao(tela, "btnSalvar").PerformClick(), "Talhão 7", "OK");
                    TelasTests.Fechar(tela);
                    // Marks the Mvd motors before the plan starts; the finally block clears the
                    // mark.
                    PythonTests.MarcarMotores(mvd, true);
                    TelasTests.IniciarPlanoPeloInicio("Talhão 7.opr");
                }, fecharTelas: false);
                // O início da execução desfaz a configuração e a calibragem dele segura os comandos:
                // vale a liberação que volta depois dela.
                TelasTests.NaUI(() => TelasTests.EsperarLiberacao(() => !Variaveis.OperacaoEmAndamento.Calibrando, 25), fecharTelas: false);
                var op = Variaveis.OperacaoEmAndamento;
                // Assert.False on the wait means OperacaoLiberada must stay true for the whole 5
                // s; if it drops, the message shows ErroOperacaoLiberada.
                Assert.False(await Bancada.Esperar(() => !op.OperacaoLiberada, 5000), op.ErroOperacaoLiberada);

                // Waits until the main window lists the test gamepad and has the first joystick
                // entry selected.
                Assert.True(await Bancada.Esperar(() => cmb.Items.Contains("Gamepad de teste") && cmb.SelectedIndex == 0, 60000));
                // Records the CAN log length, so Substring only sees lines written after the
                // button press.
                var antes = Bancada.Log("can").Length;
                // Button A pressed (value 128) must produce a nonzero velocity on one of the oid
                // drives.
                DirectInput.Feed(gamepad, JoystickOffset.Buttons0, 128);
                Assert.True(await Bancada.Esperar(() => Regex.IsMatch(Bancada.Log("can").Substring(antes), @"oid\d: velocidade [1-9]"), 5000), op.ErroOperacaoLiberada);
                antes = Bancada.Log("can").Length;
                // Releasing the button must bring velocity 0, a brake or a current command.
                DirectInput.Feed(gamepad, JoystickOffset.Buttons0, 0);
                Assert.True(await Bancada.Esperar(() => Regex.IsMatch(Bancada.Log("can").Substring(antes), @"oid\d: (velocidade 0|freio|corrente)"), 5000));
            }
            finally
            {
                // A varredura do joystick nota a desconexão e o solta.
                DirectInput.DetachDevice(gamepad);
                // Waits for the joystick scan to drop the gamepad; a timeout is ignored here so
                // cleanup goes on.
                await Bancada.Esperar(() => !cmb.Items.Contains("Gamepad de teste"), 10000);
                // Ends the operation if it is still running, then clears the motor mark on the UI
                // thread.
                if (Variaveis.OperacaoEmAndamento.Iniciado) await Variaveis.OperacaoEmAndamento.FinalizarOperacao();
                TelasTests.NaUI(() => PythonTests.MarcarMotores(mvd, false));
            }
        }

        /// <summary>
        /// Na vista de cima dos Resultados, uma caixa do lidar à esquerda do robô (Y positivo) fica
        /// à esquerda dele no desenho.
        /// </summary>
        [Fact]
        public void VistaDeCimaDesenhaAEsquerdaOQueEstaAEsquerdaDoRobo()
        {
            using var vista = new TopDownBboxView { Width = 800, Height = 600, ShowGrid = false, ShowLabels = false };
            // A box 2 m ahead and 1 m to the robot's left, since positive Y is left.
            vista.SetBboxes(new[] { new LivoxBboxModel { cx = 2, cy = 1, d = 0.5, w = 0.5, h = 0.5 } });
            using var imagem = new System.Drawing.Bitmap(800, 600);
            using (var g = System.Drawing.Graphics.FromImage(imagem))
                typeof(TopDownBboxView).GetMethod("OnPaint", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(vista, new object[] { new PaintEventArgs(g, new System.Drawing.Rectangle(0, 0, 800, 600)) });
            // Collects every column that has at least one Lime pixel, which the box is drawn in.
            var colunas = Enumerable.Range(0, 800).Where(x => Enumerable.Range(0, 600).Any(y => imagem.GetPixel(x, y).ToArgb() == System.Drawing.Color.Lime.ToArgb())).ToList();
            Assert.NotEmpty(colunas);
            // Every such column must lie in the left half of the 800-pixel width; the message
            // lists the columns.
            Assert.True(colunas.Max() < 400, string.Join(",", colunas));
        }

        /// <summary>
        /// O plano escolhido no Carregar da parametrização passa a ser a operação, e a tela mostra
        /// os valores dele.
        /// </summary>
        [Fact]
        public void ParametrizacaoCarregaOPlanoEscolhido()
        {
            PrepararModulos();
            var plano = new OperacaoParametrosModel
            {
                Modo = ModoOperacao.MapeamentoVisual,
                Descricao = "Talhão 3",
                DirAnguloMaximo = 30,
                MovVelocidadeSErvasPercent = 50,
                AtuPressaoLinha = 2.5,
                AtuCapacidadeReservatorio = 80,
                QtdCamerasSolo = 2,
                Mapa = new MapasModel()
            };
            // Writes the plan into the working directory under its full path, which is typed into
            // the file dialog.
            var caminho = Path.GetFullPath("teste.opr");
            File.WriteAllText(caminho, JsonConvert.SerializeObject(plano));

            TelasTests.NaUI(() =>
            {
                var tela = TelasTests.Abrir(typeof(frmParametrizacaoOperacao), () => TelasTests.Botao(frmInstancial.frmPrincipal, "btnTela1").PerformClick());
                try
                {
                    // The answers are the file path, then OK; dialogos[1] is the second dialog's
                    // text, expected to begin with "Sucesso".
                    var dialogos = TelasTests.ResponderDialogos(() => TelasTests.Botao(tela, "btnCarregar").PerformClick(), caminho, "OK");
                    Assert.StartsWith("Sucesso", dialogos[1]);
                    var op = Variaveis.OperacaoEmAndamento;
                    Assert.Equal("Talhão 3", op.Descricao);
                    Assert.Equal(2.5, op.Controle.PressaoLinha);
                    Assert.Equal("MapeamentoVisual", Campo<ComboBox>(tela, "cmbOperacao").Text);
                    Assert.Equal(30, Campo<NumericUpDown>(tela, "nudAnguloMaximo").Value);
                    // The minimum angle is shown as the mirror of the saved maximum: 30 gives -30.
                    Assert.Equal(-30, Campo<NumericUpDown>(tela, "nudAnguloMinimo").Value);
                    Assert.Equal(2, Campo<NumericUpDown>(tela, "nudQtdCameras").Value);
                    Assert.Equal(80, Campo<NumericUpDown>(tela, "nudCapacidadereservatorio").Value);
                    // The plan gives the speed as a percentage; 50% of a maximum of 3001 would be
                    // truncated by the cast from 1500.5 to 1500.
                    Assert.Equal((int)(VariaveisEquipamento.RPM_Max_Roda * 0.5), Campo<NumericUpDown>(tela, "nudVelocidadeSemErvas").Value);
                }
                finally { TelasTests.Fechar(tela); }
            });
        }
    }
}
