/*
 * Builds the configuration and command payloads for one pump actuator from its own fields, the
 * pinout table and the line pressure held in the current operation's Controle. Configuration is
 * split across two messages, Config1 and Config2, each starting with the component code. The
 * command repeats the line pressure, so both calls reflect whatever PressaoLinha holds at the
 * moment they run. Unlike the nozzle model, ComandoAtuar here is a plain property with no on-time
 * tracking.
 */
using LanveVio.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using static LanveVio.Models.Enums;

namespace LanveVio.Models.Modules
{
	public class AtuadorBombaModel
	{
        //protocol
        public string ID { get; set; }
        public int ID_Num { get; set; }
        public Enums.S_Code Componente { get; set; } = Enums.S_Code.sBMB;

        //atuacao
        public bool ComandoAtuar { get; set; }

        public bool Comandar { get; set; }
        public bool Mandatorio { get; set; }
        /// <summary>
        /// Same release rule as the nozzle: true when not mandatory, otherwise only when both
        /// commanded and initialized.
        /// </summary>
        public bool Liberado => !Mandatorio || (Comandar && Inicializado);

		public System.Collections.Generic.List<FuncoesPinout> Funcoes { get; set; } = new System.Collections.Generic.List<FuncoesPinout>();

        //telemetry
        public List<SensorValoresLeituraModel> ValoresLeituras { get; set; } = new List<SensorValoresLeituraModel>();

        public bool Inicializado { get; set; } = false;
        public DateTime UltimaLeitura { get { return ValoresLeituras.OrderByDescending(x => x.atual.lidoEm).FirstOrDefault()?.atual?.lidoEm ?? DateTime.MinValue; } }
        
        public List<(CanMessagePosicaoDados Posicao, byte[] Dados)> ProtocoloConfiguracao(PinoutDataModel pinout, bool conectar)
        {
            List<byte> dadosConfig1 = new List<byte>() { (byte)this.Componente };
            // Config1 carries the component code, connect flag and current line pressure, then the
            // ENA and CS pins.
            dadosConfig1.Add((byte)(conectar ? 1 : 0)); dadosConfig1.Add((byte)Variaveis.OperacaoEmAndamento.Controle.PressaoLinha);
            // ENA, CS, INA, INB and PWM are each matched to this pump's ID.
            dadosConfig1.Add((byte)(pinout.Pinos.FirstOrDefault(x => x.ComponenteID == this.ID && x.Funcao == FuncoesPinout.ENA)?.Pino ?? PinoutUtils.PINO_INVALIDO));
            dadosConfig1.Add((byte)(pinout.Pinos.FirstOrDefault(x => x.ComponenteID == this.ID && x.Funcao == FuncoesPinout.CS)?.Pino ?? PinoutUtils.PINO_INVALIDO));
            // Config2 repeats the component code so each message identifies its component,
            // followed by the INA, INB and PWM pins.
            List<byte> dadosConfig2 = new List<byte>() { (byte)this.Componente };
            dadosConfig2.Add((byte)(pinout.Pinos.FirstOrDefault(x => x.ComponenteID == this.ID && x.Funcao == FuncoesPinout.INA)?.Pino ?? PinoutUtils.PINO_INVALIDO));
            dadosConfig2.Add((byte)(pinout.Pinos.FirstOrDefault(x => x.ComponenteID == this.ID && x.Funcao == FuncoesPinout.INB)?.Pino ?? PinoutUtils.PINO_INVALIDO));
            dadosConfig2.Add((byte)(pinout.Pinos.FirstOrDefault(x => x.ComponenteID == this.ID && x.Funcao == FuncoesPinout.PWM)?.Pino ?? PinoutUtils.PINO_INVALIDO));
            // Any pin with no matching pinout entry is sent as PINO_INVALIDO, so both payloads
            // always keep their fixed length.
            return new List<(CanMessagePosicaoDados, byte[])>() { (CanMessagePosicaoDados.Config1, dadosConfig1.ToArray()), (CanMessagePosicaoDados.Config2, dadosConfig2.ToArray()) };
        }

        public (int, CanMessagePosicaoDados, byte[]) ProtocoloComando()
        {
            // Two bytes, actuate flag then line pressure, addressed by ID_Num.
            return (ID_Num, CanMessagePosicaoDados.Command1, new byte[] { (byte)(ComandoAtuar ? 1 : 0), (byte)Variaveis.OperacaoEmAndamento.Controle.PressaoLinha });
        }
    }
}
