/*
 * Manages one LoRa radio module reached over CAN. It builds the two configuration messages (pin
 * map and radio parameters), asks the module for its current parameters and polls until a fresh
 * reading arrives, and pushes new parameters then waits for Configurado. It also packs GPS and
 * control state into short frames for the base station. Requests and sends go through
 * Variaveis.OperacaoEmAndamento.DispSen, while replies are expected to update ParametrosGet and
 * Configurado.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using static LanveVio.Services.LoRaEspService;

namespace LanveVio.Services
{
    public class ClusterModel
    {
        public int clusterId { get; set; }
        public int minY { get; set; }
        public int maxY { get; set; }
        public double depth { get; set; }
    }

    public class LoRaEspService
    {
        public enum LoRaCaracteresEspeciais
        {
            BeginMsg = 0xAA,
            BreakLine = 0xBB,
            EndMsg = 0x55
        }

        public enum DadosLoRaParse
        {
            DadosLivre = 102,
            GpsQualidade = 103,
            GpsLatitude = 104,
            GpsLongitude = 105,
            GpsGerais = 106,
            ComandoControle = 107,
            DadosControle = 108
        }

        public string ID { get; set; }
        public int ID_Num { get; set; }
        public S_Code Componente { get; set; }
        public LoRaParametrosModel ParametrosSet { get; set; } = new LoRaParametrosModel();
        public LoRaParametrosModel ParametrosGet { get; set; } = new LoRaParametrosModel();
        public bool Conectado { get; set; }
        public bool Configurado { get; set; }
        /// <summary>
        /// Both flags must be set; RedefinirParametros clears Configurado, so EnviarDadosParaBase
        /// sends nothing until the module confirms the new settings.
        /// </summary>
        public bool Iniciado => Conectado && Configurado;

        public List<FuncoesPinout> Funcoes { get; set; }

        /// <summary>
        /// Returns two messages addressed to ID_Num. Config1 holds the base address (1 when no base
        /// parameters are loaded) followed by the pin map of only the pins whose ComponenteID
        /// equals ID. Config2 holds the five ParametrosSet bytes in fixed order.
        /// </summary>
        public List<(int, CanMessagePosicaoDados, byte[])> ProtocoloConfiguracao(PinoutDataModel Pinout, bool conectar)
        {
            var pinoutProtocol = new List<byte> { Variaveis.LoraBaseParametros?.address ?? 1 };

            var localPinout = Pinout.Clone();
            localPinout.Pinos = localPinout.Pinos.Where(x => x.ComponenteID == ID).ToList();

            // With no matching pins, Config1 carries just the address byte.
            if (localPinout.Pinos.Count > 0)
            {
                byte[] pinosProtocolo = PinoutModel.PinoProtocolo(localPinout, Funcoes, false);
                pinoutProtocol.AddRange(pinosProtocolo);
            }

            List<byte> parametros_config = new List<byte> { ParametrosSet.address, ParametrosSet.baudAndAirRate, ParametrosSet.packetSizeAndPower, ParametrosSet.channel, ParametrosSet.tranModeAndWorCycle };
            Console.WriteLine("Parametros de configuracao LoRa: " + FuncoesGlobais.ConverterComandoBytesParaTexto(parametros_config.ToArray()));

            return new List<(int, CanMessagePosicaoDados, byte[])>
                {
                    (ID_Num, CanMessagePosicaoDados.Config1, pinoutProtocol.ToArray()),
                    (ID_Num, CanMessagePosicaoDados.Config2, parametros_config.ToArray())
                };
        }

        public async Task<(bool sucesso, LoRaParametrosModel leitura)> RequisitarParametrosModulo()
        {
            var inicio = DateTime.Now;
            bool parametrosAtualizados = false;

            Variaveis.OperacaoEmAndamento.DispSen?.Dados?.RequisitarDadosModulo(Variaveis.ID_Num_sLRA, CanMessagePosicaoDados.Command1, CanMessagePosicaoDados.Dados1, true);

            // Polls every 10 ms for up to 2000 ms, watching only ParametrosGet.UltimaLeitura; a
            // reading stamped at or before inicio counts as stale, so a timeout returns false with
            // the previous values.
            while (!parametrosAtualizados && inicio.AddMilliseconds(2000) > DateTime.Now)
            {
                await Task.Delay(10); // dá um respiro pro app
                parametrosAtualizados = ParametrosGet.UltimaLeitura > inicio;
            }

            return (parametrosAtualizados, ParametrosGet);
        }

        public async Task<(bool sucesso, LoRaParametrosModel leitura)> RedefinirParametros(LoRaParametrosModel parametros)
        {
            // ParametrosSet feeds Config2 in ProtocoloConfiguracao, so it is replaced before the
            // configuration protocols are sent.
            ParametrosSet = parametros.Clone();
            Configurado = false;

            //Enviar protocolos de Parametros e Comandos para modificar o modulo LoRa

            var inicio = DateTime.Now;

            Variaveis.OperacaoEmAndamento.DispSen?.EnviarProtocolosConfiguracao(true);
            // The result reports Configurado as it stands when this wait ends, together with the
            // last ParametrosGet.
            await FuncoesGlobais.AguardarCondicaoAsync(() => Configurado);

            return (Configurado, ParametrosGet);
        }

        public bool EnviarDadosLoRaViaCAN(byte[] payload)
        {
            // A payload must fit one 8-byte CAN frame: byte 0 is the data position, byte 1 the
            // target address, and up to 6 remaining bytes are the data.
            if (payload == null || payload.Length > 8) return false;

            var position = (CanMessagePosicaoDados)payload[0];
            var address = payload[1];

            Variaveis.OperacaoEmAndamento.DispSen?.AdicionarMensagemFila(address, position, position, payload.Skip(2).ToArray());
            return true;
        }

        public void EnviarDadosParaBase()
        {
            if (!Iniciado) return;

            // Envia os dados atuais do GPS e do Controle para a base via LoRa
            var sensores = Variaveis.OperacaoEmAndamento.Sensoriamento;
            var gps = sensores.Gps;
            var controle = sensores.Controle;

            var payloadsGps = LoRaSerializer.SerializeGPS(gps);

            // Frames go out in order: quality, latitude, longitude, general GPS, then the control
            // frame.
            foreach (var payloadGps in payloadsGps)
            {
                Variaveis.LoraService?.EnviarDadosLoRaViaCAN(payloadGps);
            }

            Variaveis.LoraService?.EnviarDadosLoRaViaCAN(LoRaSerializer.SerializeControleAtual(controle));
        }
    }
}
