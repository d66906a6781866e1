using LanveVio.Comum;
using LanveVio.Forms;
using LanveVio.Models.Operacoes;
using LanveVio.Models;
using LanveVio.Models.Modules;
using LanveVio.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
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

        [Fact]
        public void AjustesDoModuloSaoGravadosERelidosDoPar()
        {
            PrepararModulos();
            var mvd = (DispositivosService<MovimentacaoUnificadaModel>)Variaveis.DispositivosConectados.First(x => x.Dispositivo == T_Code.Mvd);
            mvd.Dados.IP_Mov = "127.0.0.2";
            mvd.SalvarParametros(mvd.Dados);

            var relido = DispositivosServiceFactory.CreateDispositivoService(T_Code.Mvd, "Nome: Mvd", "");
            relido.CarregarParametrosModulos();
            Assert.Equal("127.0.0.2", ((MovimentacaoUnificadaModel)relido.Dados).IP_Mov);
            Assert.Equal(mvd.Dados.Modulos.Count, ((MovimentacaoUnificadaModel)relido.Dados).Modulos.Count);
        }

        [Fact]
        public void PlanoOprCarregaParametrosDaOperacao()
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
            var caminho = Path.GetFullPath("teste.opr");
            File.WriteAllText(caminho, JsonConvert.SerializeObject(plano));

            var (ok, ruas) = Variaveis.OperacaoEmAndamento.CarregarParametrizacaoOperacao(null, null, caminho);

            Assert.True(ok);
            Assert.Empty(ruas);
            var op = Variaveis.OperacaoEmAndamento;
            Assert.Equal("Talhão 3", op.Descricao);
            Assert.Equal(2, op.QuantidadeCamerasSolo);
            Assert.Equal(80, op.CapacidadeReservatorio);
            Assert.Equal(30, op.Controle.Angulo_Max);
            Assert.Equal(-30, op.Controle.Angulo_Min);
            Assert.Equal(2.5, op.Controle.PressaoLinha);
            Assert.Equal((int)(VariaveisEquipamento.RPM_Max_Roda * 0.5), op.Controle.RPM_Max);
        }
    }

    public class GPSTests
    {
        private static void Nmea(string linha) =>
            typeof(GPSService).GetMethod("ProcessarDadosNMEA", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { linha });

        /// <summary>
        /// O Mono não abre pseudo-terminais como porta serial (ioctl de DTR/RTS) nem dispara
        /// DataReceived: as linhas entram pelo analisador que o manipulador da porta chama.
        /// </summary>
        [Fact]
        public void GPSInterpretaSentencasNMEA()
        {
            var cultura = Thread.CurrentThread.CurrentCulture;
            // O GNGGA troca '.' por ',' antes de converter: o programa roda em pt-BR.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            try
            {
                Nmea("$GNGGA,123519.00,2230.5000,S,04730.0000,W,4,12,0.9,545.4,M,46.9,M,,*47");
                Nmea("$GNVTG,84.4,T,,M,0.5,N,3.6,K,A*2E");
                Nmea("$GNTHS,271.5,A*1F");
            }
            finally { Thread.CurrentThread.CurrentCulture = cultura; }

            var gps = GPSService.UltimaLeitura;
            Assert.Equal(-22.508333, gps.Latitude, 5);
            Assert.Equal(-47.5, gps.Longitude, 5);
            Assert.Equal(12, gps.NumeroSatelites.valor);
            Assert.Equal(545.4, gps.Altitude, 3);
            Assert.Equal(TiposCorrecaoGPS.RTKFixo, gps.QualidadeFix);
            Assert.Equal(84.4, gps.CursoVerdadeiro, 3);
            Assert.Equal(3.6, gps.Velocidade, 3);
            Assert.Equal(271.5, gps.OrientacaoReal, 3);
            Assert.Equal(new TimeSpan(12, 35, 19), gps.DataHora.TimeOfDay);
        }

        [Fact]
        public void GGASemPosicaoZeraCoordenadasEQualidade5EFlutuante()
        {
            Nmea("$GNGGA,123520.00,,,,,5,08,1.2,,M,,M,,*47");
            Assert.Equal(0, GPSService.UltimaLeitura.Latitude);
            Assert.Equal(TiposCorrecaoGPS.RTKFlutuante, GPSService.UltimaLeitura.QualidadeFix);
            Assert.Equal(8, GPSService.UltimaLeitura.NumeroSatelites.valor);
        }
    }
}
