using LanveVio.Comum;
using LanveVio.Forms;
using LanveVio.Forms.Direcional;
using LanveVio.Forms.Movimentacao;
using LanveVio.Models;
using LanveVio.Models.Modules;
using LanveVio.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using static LanveVio.Models.Enums;

namespace LanveVio.Tests
{
    /// <summary>
    /// Módulos que a varredura da janela principal acha nos substitutos de stubs/standins.
    /// </summary>
    public class ModulosTests
    {
        /// <summary>
        /// Os três sensores do barramento Modbus (substituto "modbus") são achados pela varredura,
        /// que os lê a cada 500 ms: a corrente e a potência do PZEM seguem a carga dada e a energia acumula.
        /// </summary>
        [Fact]
        public async Task VarreduraAchaSensoresModbusEOPZEMSegueACarga()
        {
            OperacaoTests.PrepararModulos();
            Assert.True(await Bancada.Esperar(() => SerialService.DispositivosModbus.All(d => SerialService.DispositivosMapeados.ToArray().Any(x => x.Dispositivo == d && x.Endereco == "/dev/ttyS22")), 60000));

            Bancada.Enviar("modbus", "carga 12.5");
            Assert.True(await Bancada.Esperar(() => PZEMService.UltimaLeitura.Corrente == 12.5 && Math.Abs(PZEMService.UltimaLeitura.Potencia - 40 * 12.5) < 0.01));
            Bancada.Enviar("modbus", "carga 50");
            var energia = PZEMService.UltimaLeitura.Energia;
            Assert.True(await Bancada.Esperar(() => PZEMService.UltimaLeitura.Energia > energia && PZEMService.UltimaLeitura.Corrente == 50));
            Assert.Equal(40, PZEMService.UltimaLeitura.Tensao, 2);
            Bancada.Enviar("modbus", "carga 0");
        }

        /// <summary>
        /// A carga da bateria vem da tensão do barramento de 36 V do Sen (AB36V), entre a mínima e
        /// a máxima da bateria.
        /// </summary>
        [Fact]
        public async Task BateriaDoSenDaOPercentualPelaTensao()
        {
            OperacaoTests.PrepararModulos();
            var contador = ((DispositivosService<SensoriamentoModel>)TelasTests.Dispositivo(T_Code.Sen)).Dados.ContadorCarga;
            try
            {
                Bancada.Enviar("can", "valor 17 33 900");
                Assert.True(await Bancada.Esperar(() => contador.PercentualBateria == 25), contador.PercentualBateria.ToString());
                Bancada.Enviar("can", "valor 17 39 900");
                Assert.True(await Bancada.Esperar(() => contador.PercentualBateria == 75), contador.PercentualBateria.ToString());
            }
            finally { Bancada.Enviar("can", "valor 17 36.5 900"); }
        }

        /// <summary>
        /// Com o IP dos conversores apontado para esta máquina nas telas de configuração do Mvd, a
        /// varredura acha os drivers do substituto "conversor" (OID na tração, MKS na direção); um
        /// comando de velocidade chega ao OID e volta na leitura da velocidade.
        /// </summary>
        [Fact]
        public async Task VarreduraAchaMotoresNoConversorEVelocidadeVoltaNaLeitura()
        {
            OperacaoTests.PrepararModulos();
            var dados = Variaveis.OperacaoEmAndamento.DispMvd.Dados;
            var (ipMov, ipDir) = (dados.IP_Mov, dados.IP_Dir);
            // Os mesmos motores respondem no substituto CAN: calados, a varredura os procura nos conversores.
            var motoresCan = new[] { "oid1", "oid2", "oid3", "oid4", "mks5", "mks6", "mks7", "mks8" };
            await SerialTests.CalarMotores(motoresCan);
            try
            {
                await AcharMotoresNoConversor();
            }
            finally
            {
                (dados.IP_Mov, dados.IP_Dir) = (ipMov, ipDir);
                Variaveis.OperacaoEmAndamento.DispMvd.SalvarParametros(dados);
                OIDRs485Service.PararRotinas();
                MKS057DRs485Service.PararRotinas();
                Bancada.Enviar("can", "ligar " + string.Join(" ", motoresCan));
            }
            // A varredura volta a achar os motores CAN, como os outros testes os esperam.
            Assert.True(await Bancada.Esperar(() => Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.All(m => m.MovMotor.Inicializado && m.DirMotor.Inicializado), 60000));
        }

        private static async Task AcharMotoresNoConversor()
        {
            TelasTests.NaUI(() =>
            {
                var disp = TelasTests.Dispositivo(T_Code.Mvd);
                var mvd = TelasTests.Abrir(typeof(frmMvdConfig), () => TelasTests.Botao(disp.gpbItem, "btn" + disp._Nome + "Config").PerformClick());
                foreach (var (tipo, botao, salvar) in new[] { (typeof(frmMovConfig), "Movimentação", "btnSalvar"), (typeof(frmDirConfig), "Direcional", "btnSalvarSentido") })
                {
                    var tela = TelasTests.Abrir(tipo, () => mvd.Controls.OfType<Button>().Single(b => b.Text == botao).PerformClick());
                    tela.Controls.Find("txtIP", true).Single().Text = "127.0.0.1";
                    TelasTests.Botao(tela, salvar).PerformClick();
                    TelasTests.Fechar(tela);
                }
                TelasTests.Fechar(mvd);
            });
            var modulos = Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.Select(x => x.Modulo_ID).ToList();
            bool Mapeados(T_Code codigo) => modulos.All(m => SerialService.DispositivosMapeados.ToArray().Any(x => x.Dispositivo == codigo && x.Mod_ID == m && x.Endereco == "127.0.0.1"));
            Assert.True(await Bancada.Esperar(() => Mapeados(T_Code.Mov) && Mapeados(T_Code.Dir), 60000));

            var velocidade = OIDRs485Service.Parametros.First(x => x.Chave == "ControleVelocidade");
            var leitura = OIDRs485Service.Parametros.First(x => x.Chave == "VelocidadeAngular");
            // A fila guarda um só comando pendente por registro e valor: o de velocidade entra de novo até o
            // da configuração do driver ter saído e a leitura trazer a velocidade pedida.
            Assert.True(await Bancada.Esperar(() =>
            {
                OIDRs485Service.AdicionarComandoNaFila(new OIDComandoModel { Endereco = 1, Parametro = velocidade, Valor = 300 });
                OIDRs485Service.AdicionarComandoNaFila(new OIDComandoModel { Endereco = 1, Parametro = leitura, Get = true, AguardaResposta = true, TamanhoEsperado = 9 });
                return OIDRs485Service.DadosLeitura.ToArray().Single(x => x.EnderecoTx == 1).ERPM == 300 * velocidade.Escala;
            }, 60000));
            Assert.Contains($"OID 1: escreve 6003 = [0, {300 * velocidade.Escala}]", Bancada.Log("conversor"));
            OIDRs485Service.AdicionarComandoNaFila(new OIDComandoModel { Endereco = 1, Parametro = velocidade, Valor = 0 });
        }

        private static T Controle<T>(Form tela, Func<T, bool> filtro) where T : Control =>
            tela.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>().Prepend(c)).OfType<T>().First(filtro);

        /// <summary>
        /// O mapa de pinos do Mvd, que não tem arquivo versionado, reabre pelo botão do quadro do
        /// módulo com o que se salvou nele.
        /// </summary>
        [Fact]
        public void PinoutDoMvdReabreComOQueFoiSalvo()
        {
            var anterior = ModuloMvdModel.Pinout;
            TelasTests.NaUI(() =>
            {
                var disp = TelasTests.Dispositivo(T_Code.Mvd);
                Form Abrir() => TelasTests.Abrir(typeof(frmPinout), () => TelasTests.Botao(disp.gpbItem, "btn" + disp._Nome + "Pinout").PerformClick());
                try
                {
                    var tela = Abrir();
                    Controle<CheckBox>(tela, c => c.Text == "Expansor GPIO").Checked = true;
                    Controle<TextBox>(tela, c => true).Text = "0x21";
                    Controle<Button>(tela, c => c.Text == "Salvar").PerformClick();
                    TelasTests.Fechar(tela);

                    tela = Abrir();
                    Assert.True(Controle<CheckBox>(tela, c => c.Text == "Expansor GPIO").Checked);
                    Assert.Equal("0x21", Controle<TextBox>(tela, c => true).Text);
                    TelasTests.Fechar(tela);
                }
                finally { ModuloMvdModel.Pinout = anterior; }
            });
        }
    }
}
