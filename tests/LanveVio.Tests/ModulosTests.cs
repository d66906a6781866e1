using LanveVio.Models;
using LanveVio.Services;
using System.Linq;
using System.Threading.Tasks;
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
        /// que os lê a cada 500 ms: a corrente do PZEM segue a carga dada e a energia acumula.
        /// </summary>
        [Fact]
        public async Task VarreduraAchaSensoresModbusEOPZEMSegueACarga()
        {
            OperacaoTests.PrepararModulos();
            Assert.True(await Bancada.Esperar(() => SerialService.DispositivosModbus.All(d => SerialService.DispositivosMapeados.ToArray().Any(x => x.Dispositivo == d && x.Endereco == "/dev/ttyS22")), 60000));

            Bancada.Enviar("modbus", "carga 12.5");
            Assert.True(await Bancada.Esperar(() => PZEMService.UltimaLeitura.Corrente == 12.5));
            Bancada.Enviar("modbus", "carga 50");
            var energia = PZEMService.UltimaLeitura.Energia;
            Assert.True(await Bancada.Esperar(() => PZEMService.UltimaLeitura.Energia > energia && PZEMService.UltimaLeitura.Corrente == 50));
            Assert.Equal(40, PZEMService.UltimaLeitura.Tensao, 2);
            Bancada.Enviar("modbus", "carga 0");
        }
    }
}
