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
            var anterior = mvd.Dados.IP_Mov;
            mvd.Dados.IP_Mov = "127.0.0.2";
            try
            {
                mvd.SalvarParametros(mvd.Dados);

                var relido = DispositivosServiceFactory.CreateDispositivoService(T_Code.Mvd, "Nome: Mvd", "");
                relido.CarregarParametrosModulos();
                Assert.Equal("127.0.0.2", ((MovimentacaoUnificadaModel)relido.Dados).IP_Mov);
                Assert.Equal(mvd.Dados.Modulos.Count, ((MovimentacaoUnificadaModel)relido.Dados).Modulos.Count);
            }
            finally
            {
                mvd.Dados.IP_Mov = anterior;
                mvd.SalvarParametros(mvd.Dados);
            }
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
}
