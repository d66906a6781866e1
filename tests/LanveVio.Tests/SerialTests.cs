using LanveVio.Forms;
using LanveVio.Models;
using LanveVio.Services;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;
using static LanveVio.Models.Enums;

namespace LanveVio.Tests
{
    /// <summary>
    /// Os dispositivos seriais que a varredura da janela principal acha nos substitutos de
    /// stubs/standins: GPS, adaptador CAN com seus módulos, rádio LoRa da base e caster NTRIP.
    /// </summary>
    public class SerialTests
    {
        private static bool Mapeado(T_Code codigo, string modulo = null) =>
            SerialService.DispositivosMapeados.ToList().Any(x => x.Dispositivo == codigo && (modulo == null || x.Mod_ID == modulo));

        private static bool Em(GPSModel gps, double lat, double lon) =>
            Math.Abs(gps.Latitude - lat) < 1e-6 && Math.Abs(gps.Longitude - lon) < 1e-6;

        [Fact]
        public async Task VarreduraAchaOGPSEMostraAPosicaoQueEleEnvia()
        {
            OperacaoTests.PrepararModulos();
            var gps = GPSService.UltimaLeitura;
            Bancada.Enviar("gps", "vel 0");
            Bancada.Enviar("gps", "rumo 271.5");
            Bancada.Enviar("gps", "pos -22.5083333 -47.5");
            Assert.True(await Bancada.Esperar(() => Em(gps, -22.5083333, -47.5) && gps.OrientacaoReal == 271.5, 40000));
            Assert.True(Mapeado(T_Code.Gps));
            Assert.Equal(14, gps.NumeroSatelites.valor);
            Assert.Equal(850, gps.Altitude, 3);

            // Sem rumo, o receptor manda "$GNTHS,,V": o rumo mostrado continua o último válido.
            Bancada.Enviar("gps", "rumo -");
            Bancada.Enviar("gps", "pos -21.25 -48.125");
            Assert.True(await Bancada.Esperar(() => Em(gps, -21.25, -48.125) && Em(GPSService.PenultimaLeitura, -21.25, -48.125)));
            Assert.Equal(271.5, gps.OrientacaoReal);

            // Sem satélites suficientes o GGA vem sem posição: a posição mostrada continua a última válida.
            Bancada.Enviar("gps", "satelites 2");
            try
            {
                Assert.True(await Bancada.Esperar(() => gps.NumeroSatelites.valor == 2));
                await Task.Delay(1000);
                Assert.True(Em(gps, -21.25, -48.125));
            }
            finally { Bancada.Enviar("gps", "satelites 14"); }
        }

        [Fact]
        public async Task VarreduraAchaSenAtuEMotoresNoCanComUmQuadroParaCada()
        {
            OperacaoTests.PrepararModulos();
            var modulos = new[] { "EF", "ET", "DT", "DF" };
            Assert.True(await Bancada.Esperar(() => Mapeado(T_Code.Sen) && Mapeado(T_Code.Atu) && modulos.All(m => Mapeado(T_Code.Mov, m) && Mapeado(T_Code.Dir, m)), 60000));

            // As leituras que os módulos mandam chegam ao programa.
            Bancada.Enviar("can", "massa 27.5");
            OperacaoModel Op() => Variaveis.OperacaoEmAndamento;
            Assert.True(await Bancada.Esperar(() => Op().DispAtu.Dados.MassaReservatorio == 27.5));
            Assert.True(await Bancada.Esperar(() => Op().DispSen.Dados.Conectado && Op().DispSen.Dados.DadosLeitura.Versao == 10
                && Equals(Op().DispSen.Dados.Sensores.First(x => x.ID == "AB12V").ValoresLeituras.First(x => x.funcao == FuncoesPinout.Tensao).atual.valor, 12.1)));
            Assert.True(await Bancada.Esperar(() => Op().DispMvd.Dados.Modulos.All(x => x.MovMotor.Tensao == 48 && x.DirMotor.Leitura?.FV == "1.0.5.7")));

            TelasTests.NaUI(() =>
            {
                foreach (var codigo in new[] { T_Code.Sen, T_Code.Atu, T_Code.Mvd })
                    Assert.Contains(Variaveis.DispositivosConectados.Single(x => x.Dispositivo == codigo).gpbItem, frmInstancial.frmPrincipal.Controls.Cast<object>());
            });
        }

        /// <summary>
        /// Cala os motores dados no substituto CAN ("oidN" na tração, "mksN" na direção) e apaga
        /// suas leituras e mapeamentos no programa, como se nunca tivessem respondido (o programa
        /// nunca esquece um módulo achado); "ligar" no substituto os traz de volta.
        /// </summary>
        internal static async Task CalarMotores(params string[] motores)
        {
            // Um motor calado no meio de um referenciamento (o da calibragem de uma execução) o
            // deixaria referenciando até o limite de 2 min, e a varredura não procura motores então.
            Assert.True(await Bancada.Esperar(() => !MKS057DCanService.Referenciando, 130000));
            var comando = "desligar " + string.Join(" ", motores);
            int Lidos() => Regex.Matches(Bancada.Log("can"), "comando: " + comando + "$", RegexOptions.Multiline).Count;
            var antes = Lidos();
            Bancada.Enviar("can", comando);
            Assert.True(await Bancada.Esperar(() => Lidos() > antes));
            await Task.Delay(200); // respostas que já estavam a caminho
            bool Calado(string tipo, byte endereco) => motores.Contains(tipo + endereco);
            lock (OIDCanService.DadosLeitura) OIDCanService.DadosLeitura.RemoveAll(x => Calado("oid", x.EnderecoTx));
            lock (MKS057DCanService.DadosLeitura) MKS057DCanService.DadosLeitura.RemoveAll(x => Calado("mks", x.EnderecoTx));
            foreach (var modulo in Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos)
                SerialService.DispositivosMapeados.RemoveAll(x => x.Mod_ID == modulo.Modulo_ID && (x.Dispositivo == T_Code.Mov && Calado("oid", modulo.MovMotor._EnderecoCAN_Tx) || x.Dispositivo == T_Code.Dir && Calado("mks", modulo.DirMotor._EnderecoCAN_Tx)));
            // Pedidos de leitura que já estavam na fila do programa ainda chegam aos motores calados;
            // respondidos depois de "ligar", recriariam a leitura sem o mapeamento, e a varredura
            // não os procuraria mais: espera 1,5 s sem nenhum pedido a eles (até 30 s).
            int Pedidos() => Regex.Matches(Bancada.Log("can"), $@"sem resposta \(({string.Join("|", motores)}) desligado\)").Count;
            int pedidos;
            var fim = DateTime.Now.AddSeconds(30);
            do { pedidos = Pedidos(); await Task.Delay(1500); } while (Pedidos() != pedidos && DateTime.Now < fim);
        }

        /// <summary>
        /// Com o motor calado e devolvido ao estado de nunca achado, a varredura volta a procurá-lo
        /// e não o mapeia.
        /// </summary>
        [Fact]
        public async Task ModuloQueNaoRespondeNaoEMapeado()
        {
            OperacaoTests.PrepararModulos();
            Assert.True(await Bancada.Esperar(() => Mapeado(T_Code.Mov, "DF"), 60000));
            // Sem leitura, o motor não é consultado: o que chega ao endereço 4 é a procura da varredura.
            int Procuras() => Regex.Matches(Bancada.Log("can"), @"sem resposta \(oid4 desligado\): t00420F00$", RegexOptions.Multiline).Count;
            try
            {
                await CalarMotores("oid4");
                var antes = Procuras();
                Assert.True(await Bancada.Esperar(() => Procuras() > antes, 40000));
                await Task.Delay(1000); // a procura espera a resposta por 500 ms
                Assert.False(Mapeado(T_Code.Mov, "DF"));
                Assert.True(Mapeado(T_Code.Mov, "DT"));
            }
            finally
            {
                Bancada.Enviar("can", "ligar oid4");
            }
            Assert.True(await Bancada.Esperar(() => Mapeado(T_Code.Mov, "DF"), 40000));
        }

        /// <summary>
        /// O modo base é o programa rodando de uma pasta com "AgroMonitor" no caminho
        /// (Variaveis.IsAgroMonitor); aqui, o caminho do sistema do próprio processo.
        /// </summary>
        [Fact]
        public async Task NaBaseAVarreduraAchaORadioEDecodificaAPosicaoDoRobo()
        {
            OperacaoTests.PrepararModulos();
            var caminho = Variaveis.CaminhoSistema;
            Variaveis.CaminhoSistema = Path.Combine(caminho, "AgroMonitor") + Path.DirectorySeparatorChar;
            try
            {
                Assert.True(Variaveis.IsAgroMonitor);
                Assert.True(await Bancada.Esperar(() => LoRaBaseService.Iniciado && Mapeado(T_Code.Lra), 40000));
                // Um quadro com a soma errada e outro cortado não trazem o robô 9.
                Bancada.Enviar("lora", "ruido 9 -10.5");
                Bancada.Enviar("lora", "robo 7 -22.0123456 -47.8901234 271");
                LoRaProtocoloTransmissaoModel Robo(byte endereco) => LoRaBaseService.LeituraDadosOperacao.ToList().FirstOrDefault(x => x.EnderecoCarro == endereco);
                Assert.True(await Bancada.Esperar(() => Math.Abs((Robo(7)?.Coordenadas.Latitude ?? 0) + 22.0123456) < 1e-7 && Math.Abs(Robo(7).Coordenadas.Longitude + 47.8901234) < 1e-7));
                Assert.True(await Bancada.Esperar(() => Robo(7).Coordenadas.Orientacao == 271));
                Assert.Null(Robo(9));
                // Esta latitude começa pelo byte 0x55, o mesmo que fecha o quadro.
                Bancada.Enviar("lora", "robo 8 -21.9999915 -47.5 90");
                Assert.True(await Bancada.Esperar(() => Math.Abs((Robo(8)?.Coordenadas.Latitude ?? 0) + 21.9999915) < 1e-7));
            }
            finally
            {
                Variaveis.CaminhoSistema = caminho;
                Bancada.Enviar("lora", "sem robo 7");
                Bancada.Enviar("lora", "sem robo 8");
            }
        }

        [Fact]
        public async Task CorrecoesDoCasterNtripChegamAoGPS()
        {
            OperacaoTests.PrepararModulos();
            int Quadros() => Regex.Matches(Bancada.Log("gps"), "rtcm 1005 recebido").Count;
            Assert.True(await Bancada.Esperar(() => Quadros() > 0, 40000));
            var antes = Quadros();
            Assert.True(await Bancada.Esperar(() => Quadros() >= antes + 2));
            Assert.True(GPSService.UltimoEnvioCorrecaoRTK > DateTime.Now.AddSeconds(-5));
            Assert.True(await Bancada.Esperar(() => GPSService.UltimaLeitura.QualidadeFix == TiposCorrecaoGPS.RTKFixo));
        }
    }
}
