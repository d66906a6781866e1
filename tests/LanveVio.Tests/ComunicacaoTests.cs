using LanveVio.Forms;
using LanveVio.Models;
using LanveVio.Models.Modules;
using LanveVio.Services;
using SharpDX.DirectInput;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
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
            var guid = DirectInput.AttachDevice(DeviceType.Gamepad, "Gamepad de teste");
            // GeneralJoystick é interna ao programa.
            var gj = typeof(SerialService).Assembly.GetType("LanveVio.GeneralJoystick");
            object Chamar(string metodo) => gj.GetMethod(metodo).Invoke(null, null);
            Direcao UltimaDirecao() => (Direcao)gj.GetField("UltimaDirecao").GetValue(null);
            var comandos = (List<ComandosDispositivo>)gj.GetField("Comandos").GetValue(null);
            try
            {
                Chamar("IniciarRotinas");
                Chamar("AtualizaDispositivo");
                Assert.NotNull(gj.GetField("JoystickConectado").GetValue(null));
                Assert.Contains("Gamepad de teste", frmInstancial.frmPrincipal.cmbJoysticks.Items.Cast<string>());

                DirectInput.Feed(guid, JoystickOffset.Buttons0, 128);
                for (int i = 0; i < 30 && !comandos.Any(x => x.Comando == Keys.Up); i++) await Task.Delay(50);
                var comando = comandos.Last(x => x.Comando == Keys.Up);
                Assert.Equal(T_Code.Mov, comando.Dispositivo);
                Assert.Equal(Direcao.Frente, UltimaDirecao());

                DirectInput.Feed(guid, JoystickOffset.Buttons0, 0);
                for (int i = 0; i < 30 && UltimaDirecao() != Direcao.Parado; i++) await Task.Delay(50);
                Assert.Equal(Direcao.Parado, UltimaDirecao());
            }
            finally
            {
                DirectInput.DetachDevice(guid);
                Chamar("InicializarJoysticksConectados");
            }
        }

        [Fact]
        public void ComandoDaBaseSobreviveASerializacao()
        {
            var comando = new OperacaoControleBaseModel { Momento = DateTime.Now, Tecla = Keys.Up, Dispositivo = T_Code.Mov, PercentualVelocidadeSP = 40, AnguloMP = -12.5, VelocidadeMP = 3, Emergencia = true, TipoMovimento = TipoMovimentoDirecional.RodasDianteiras };
            var bytes = LoRaSerializer.SerializeControleModel(comando);
            Assert.Equal(45, bytes.Length);
            var lido = LoRaSerializer.DeserializeControleModel(bytes);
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
            var topico = await servico.AdicionarNovoTopico("lanvevio/teste/" + Guid.NewGuid().ToString("N"), true, 1, m => { recebidas.TrySetResult(m.Mensagem); return Task.CompletedTask; });
            for (int i = 0; i < 10 && !recebidas.Task.IsCompleted; i++)
            {
                try { await servico.PublishAsync(topico, "{\"lat\":-22.5}"); } catch { }
                await Task.WhenAny(recebidas.Task, Task.Delay(500));
            }
            Assert.True(recebidas.Task.IsCompleted, "nenhuma mensagem do broker local");
            Assert.Equal("{\"lat\":-22.5}", recebidas.Task.Result);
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
            Assert.False(ModbusService.VerifyChecksum(new byte[] { 0x01, 0x04, 0x02, 0x00, 0x01, 0xB9, 0x30 }));
        }

        [Fact]
        public void FindModbusAchaRespostaNoMeioDoRuido()
        {
            var pedido = new byte[] { 0x01, 0x03, 0x00, 0x10, 0x00, 0x01 };
            var resposta = new List<byte> { 0x01, 0x03, 0x02, 0x00, 0x2A };
            resposta.AddRange(ModbusService.Crc16(resposta.ToArray()));
            var recebido = new byte[] { 0xFF, 0x00 }.Concat(resposta).Concat(new byte[] { 0x13 }).ToArray();
            Assert.True(ModbusService.FindModbus(pedido.Concat(ModbusService.Crc16(pedido)).ToArray(), recebido, out var modbus));
            Assert.Equal(resposta.ToArray(), modbus);
        }

        /// <summary>
        /// O conversor RS-485/TCP é um listener local na porta do programa (8899); o endereço vem
        /// do ajuste IP_Mov do módulo Mvd. O listener responde como o driver OID ao pedido de erro.
        /// </summary>
        [Fact]
        public async Task OIDViaConversorTcpEDescobertoPeloCodigoDeErro()
        {
            OperacaoTests.PrepararModulos();
            OperacaoModel.CarregarParametrosOperacaoPadrao(ModoOperacao.TreinamentoIA);
            var mvd = Variaveis.OperacaoEmAndamento.DispMvd.Dados;
            mvd.IP_Mov = "127.0.0.1";
            // Os mesmos motores no substituto CAN ficam calados enquanto o conversor TCP responde por eles.
            await SerialTests.CalarMotoresOid(1, 2, 3, 4);
            var listener = new TcpListener(IPAddress.Loopback, VariaveisPortas.Ethernet_TCP);
            listener.Start();
            var pedidos = new List<byte[]>();
            var driver = Task.Run(async () =>
            {
                using (var cliente = await listener.AcceptTcpClientAsync())
                {
                    var s = cliente.GetStream();
                    var buf = new byte[256];
                    int n;
                    while ((n = await s.ReadAsync(buf, 0, buf.Length)) > 0)
                    {
                        var pedido = buf.Take(n).ToArray();
                        lock (pedidos) pedidos.Add(pedido);
                        var resposta = new List<byte> { pedido[0], pedido[1], 0x02, 0x00, 0x00 };
                        resposta.AddRange(ModbusService.Crc16(resposta.ToArray()));
                        await s.WriteAsync(resposta.ToArray(), 0, resposta.Count);
                    }
                }
            });
            try
            {
                Assert.True(await OIDRs485Service.VerificaPortaOID());
                var enderecos = mvd.Modulos.Select(x => x.MovMotor._EnderecoCAN_Tx).ToList();
                lock (pedidos)
                {
                    Assert.Contains(pedidos, p => p.Take(6).SequenceEqual(new byte[] { p[0], 0x04, 0x13, 0x88, 0x00, 0x01 }) && ModbusService.VerifyChecksum(p));
                    Assert.All(enderecos, e => Assert.Contains(pedidos, p => p[0] == e));
                }
                Assert.All(enderecos, e => Assert.True(OIDRs485Service.DadosLeitura.Single(x => x.EnderecoTx == e).Iniciado));
                Assert.Contains(SerialService.DispositivosMapeados, x => x.Dispositivo == T_Code.Mov);
            }
            finally
            {
                OIDRs485Service.PararRotinas();
                OIDRs485Service._ethernetService?.Disconnect();
                listener.Stop();
                Bancada.Enviar("can", "ligar oid1 oid2 oid3 oid4");
            }
        }
    }
}
