using LanveVio.Forms;
using LanveVio.Models;
using LanveVio.Models.Modules;
using LanveVio.Services;
using SharpDX.DirectInput;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using static LanveVio.Models.Enums;

namespace LanveVio.Tests
{
    public class ComunicacaoTests
    {
        [Fact]
        public async Task JoystickBotaoAAcionaTracaoParaFrente()
        {
            OperacaoTests.PrepararModulos();
            OperacaoModel.CarregarParametrosOperacaoPadrao(ModoOperacao.TreinamentoIA);
            // GeneralJoystick é interna ao programa.
            var gj = typeof(SerialService).Assembly.GetType("LanveVio.GeneralJoystick");
            // Stays null until the main window's scan has connected a joystick, so the wait below
            // uses it to tell that the scan has taken the gamepad.
            object Conectado() => gj.GetField("JoystickConectado").GetValue(null);
            Direcao UltimaDirecao() => (Direcao)gj.GetField("UltimaDirecao").GetValue(null);
            // This is the live static list, not a copy, so each check below takes ToArray first
            // and queries that copy.
            var comandos = (List<ComandosDispositivo>)gj.GetField("Comandos").GetValue(null);
            var cmb = frmInstancial.frmPrincipal.cmbJoysticks;
            var guid = DirectInput.AttachDevice(DeviceType.Gamepad, "Gamepad de teste");
            try
            {
                // A varredura da janela principal acha o gamepad, lista-o e o seleciona.
                Assert.True(await Bancada.Esperar(() => Conectado() != null && cmb.Items.Contains("Gamepad de teste") && cmb.SelectedIndex == 0, 60000));

                // Only commands timed at or after this moment count, so entries left in the shared
                // list by the scan or by earlier tests cannot satisfy the waits.
                var inicio = DateTime.Now;
                // Pressing button A must give an Up command for the Mov device and leave the last
                // direction at Frente.
                DirectInput.Feed(guid, JoystickOffset.Buttons0, 128);
                Assert.True(await Bancada.Esperar(() => comandos.ToArray().Any(x => x.Comando == Keys.Up && x.Momento >= inicio), 3000));
                Assert.Equal(T_Code.Mov, comandos.ToArray().Last(x => x.Comando == Keys.Up).Dispositivo);
                Assert.Equal(Direcao.Frente, UltimaDirecao());

                // Releasing the button (value 0) must bring the direction back to Parado within 3
                // s.
                DirectInput.Feed(guid, JoystickOffset.Buttons0, 0);
                Assert.True(await Bancada.Esperar(() => UltimaDirecao() == Direcao.Parado, 3000));

                // O direcional à direita vira a direção; passando por cima antes de voltar ao centro, ela para.
                inicio = DateTime.Now;
                // 9000 hundredths of a degree is 90°, the right side of the pad, which must give a
                // Right command.
                DirectInput.Feed(guid, JoystickOffset.PointOfViewControllers0, 9000);
                Assert.True(await Bancada.Esperar(() => comandos.ToArray().Any(x => x.Comando == Keys.Right && x.Momento >= inicio), 3000));
                DirectInput.Feed(guid, JoystickOffset.PointOfViewControllers0, 0);
                // The 300 ms pause keeps the up position (0) apart in time from the centre value
                // queued next.
                await Task.Delay(300);
                inicio = DateTime.Now;
                DirectInput.Feed(guid, JoystickOffset.PointOfViewControllers0, -1);
                // The stop must arrive as an Escape command addressed to the Dir device, and not
                // to Mov.
                Assert.True(await Bancada.Esperar(() => comandos.ToArray().Any(x => x.Comando == Keys.Escape && x.Dispositivo == T_Code.Dir && x.Momento >= inicio), 3000));
            }
            finally
            {
                // O temporizador do joystick nota a desconexão e o solta.
                DirectInput.DetachDevice(guid);
                // The result is ignored: the wait only gives the joystick timer up to 5 s to drop
                // the device before the next test, and a timeout does not fail this test.
                await Bancada.Esperar(() => Conectado() == null, 5000);
            }
        }

        [Fact]
        public void ComandoDaBaseSobreviveASerializacao()
        {
            var comando = new OperacaoControleBaseModel { Momento = DateTime.Now, Tecla = Keys.Up, Dispositivo = T_Code.Mov, PercentualVelocidadeSP = 40, AnguloMP = -12.5, VelocidadeMP = 3, Emergencia = true, TipoMovimento = TipoMovimentoDirecional.RodasDianteiras };
            var bytes = LoRaSerializer.SerializeControleModel(comando);
            // The LoRa frame has a fixed size of 45 bytes, so adding or resizing a field in the
            // serializer breaks this check.
            Assert.Equal(45, bytes.Length);
            var lido = LoRaSerializer.DeserializeControleModel(bytes);
            // DateTime equality compares ticks, so the serialized time must keep full tick
            // precision to come back equal.
            Assert.Equal(comando.Momento, lido.Momento);
            Assert.Equal(Keys.Up, lido.Tecla);
            Assert.Equal(T_Code.Mov, lido.Dispositivo);
            Assert.Equal(-12.5, lido.AnguloMP);
            Assert.True(lido.Emergencia);
            Assert.Equal(TipoMovimentoDirecional.RodasDianteiras, lido.TipoMovimento);
        }

        [Fact]
        public async Task MqttEntregaMensagemPublicadaAoTopicoInscrito()
        {
            var servico = new MqttService("127.0.0.1", 1883);
            var recebidas = new TaskCompletionSource<string>();
            // The random suffix gives each run its own topic, so stored messages from other runs
            // cannot complete the task. TrySetResult is used because several of the publishes
            // below may all be delivered.
            var topico = await servico.AdicionarNovoTopico("lanvevio/teste/" + Guid.NewGuid().ToString("N"), true, 1, m => { recebidas.TrySetResult(m.Mensagem); return Task.CompletedTask; });
            // Up to 10 publishes, 500 ms apart (about 5 s), cover the time before the subscription
            // is active. Errors from publishing are swallowed, so a client that is not connected
            // yet just tries again.
            for (int i = 0; i < 10 && !recebidas.Task.IsCompleted; i++)
            {
                try { await servico.PublishAsync(topico, "{\"lat\":-22.5}"); } catch { }
                await Task.WhenAny(recebidas.Task, Task.Delay(500));
            }
            Assert.True(recebidas.Task.IsCompleted, "nenhuma mensagem do broker local");
            Assert.Equal("{\"lat\":-22.5}", recebidas.Task.Result);
            // Besides calling the handler, the topic object keeps each received message in its
            // Mensagens list.
            Assert.Contains(topico.Mensagens, x => x.Mensagem == "{\"lat\":-22.5}");
        }
    }

    public class MotoresTests
    {
        [Fact]
        public void ComandoModbusDeLeituraTemCrcDoManual()
        {
            var parametro = OIDRs485Service.Parametros.First(x => x.Chave == "CodErro");
            // Valores do manual do OID, na descrição do parâmetro.
            Assert.Equal(new byte[] { 0x01, 0x04, 0x13, 0x88, 0x00, 0x01, 0xB5, 0x64 }, ModbusService.ComandoGetParametro(1, parametro));
            Assert.True(ModbusService.VerifyChecksum(new byte[] { 0x01, 0x04, 0x02, 0x00, 0x00, 0xB9, 0x30 }));
            // Only the last data byte differs from the valid frame above, which is enough for the
            // checksum check to reject it.
            Assert.False(ModbusService.VerifyChecksum(new byte[] { 0x01, 0x04, 0x02, 0x00, 0x01, 0xB9, 0x30 }));
        }

        [Fact]
        public void FindModbusAchaRespostaNoMeioDoRuido()
        {
            var pedido = new byte[] { 0x01, 0x03, 0x00, 0x10, 0x00, 0x01 };
            var resposta = new List<byte> { 0x01, 0x03, 0x02, 0x00, 0x2A };
            resposta.AddRange(ModbusService.Crc16(resposta.ToArray()));
            // The response is placed between noise bytes (FF 00 before, 13 after). FindModbus must
            // skip them and return exactly the 7-byte response, with its CRC, as the out value.
            var recebido = new byte[] { 0xFF, 0x00 }.Concat(resposta).Concat(new byte[] { 0x13 }).ToArray();
            Assert.True(ModbusService.FindModbus(pedido.Concat(ModbusService.Crc16(pedido)).ToArray(), recebido, out var modbus));
            Assert.Equal(resposta.ToArray(), modbus);
        }
    }
}
