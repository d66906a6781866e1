/*
 * Describes one configurable sensor, its gating flags, its reading channels and its limits, and
 * builds its configuration payload. Liberado combines Mandatorio, Aferir and Inicializado to
 * decide whether the sensor lets things proceed. UltimaLeitura takes the newest timestamp across
 * ValoresLeituras. ProtocoloConfiguracao joins the component code, a connect flag, this sensor's
 * pin bytes and the bytes of each parameter marked for sending into one Config1 payload.
 */
using static LanveVio.Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanveVio.Models.Modules
{
    public class SensorModel
    {
        public string ID { get; set; }
        public int ID_Num { get; set; }
        public string Descricao { get; set; }
        public Enums.S_Code Componente { get; set; }
        public bool Mandatorio { get; set; }
        /// <summary>
        /// A non-mandatory sensor is always released. A mandatory one is released only when Aferir
        /// and Inicializado are both true, so Mandatorio=true with Aferir=false gives false.
        /// </summary>
        public bool Liberado
        {
            get
            {
                return Mandatorio ? (Aferir && Inicializado) : true;
            }
        }
        public bool Inicializado { get; set; }
        public DateTime UltimaLeitura
        {
            get
            {
                // Sorts the channels by atual.lidoEm and keeps the newest. An empty list yields
                // null, which becomes DateTime.MinValue.
                var UltimaLeitura = ValoresLeituras.OrderByDescending(x => x.atual.lidoEm).FirstOrDefault()?.atual?.lidoEm;
                return UltimaLeitura ?? DateTime.MinValue;
            }
        }
        public List<FuncoesPinout> Funcoes { get; set; }
        public List<SensorParametroModel> Parametros { get; set; } = new List<SensorParametroModel>();
        public List<SensorValoresLeituraModel> ValoresLeituras { get; set; } = new List<SensorValoresLeituraModel>();
        /// <summary>
        /// Always returns position Config1. The payload length varies with the matched pins and the
        /// parameters that are sent.
        /// </summary>
        public (Services.CanMessagePosicaoDados pos, byte[] dlc) ProtocoloConfiguracao(PinoutDataModel Pinout, bool conectar, Enums.T_Code Dispositivo)
        {
            // The first two bytes are always the component code, then 1 for connect or 0 for
            // disconnect.
            List<byte> dados = new List<byte>() { (byte)Componente, (byte)(conectar ? 0x01 : 0x00) };
            var InsumosFirmware = Pinout.Clone();

            // Pinos is filtered and reassigned on the object returned by Clone, not on the Pinout
            // argument. Only pins whose ComponenteID equals this sensor's ID remain.
            InsumosFirmware.Pinos = InsumosFirmware.Pinos.Where(x => x.ComponenteID == ID).ToList();
            // With no matching pins, no pin bytes are added and the parameters follow the two
            // header bytes directly.
            if (InsumosFirmware.Pinos.Count > 0)
            {
                bool isSensor = Dispositivo == Enums.T_Code.Sen;
                // isSensor is true only when the device is T_Code.Sen.
                var dlc = PinoutModel.PinoProtocolo(InsumosFirmware, Funcoes, isSensor);
                dados.AddRange(dlc);
            }

            // Parameters are appended in list order, and only those with Enviar set. Each adds the
            // one or two bytes produced by InterpretarParametro.
            foreach (var parametro in Parametros)
            {
                if (parametro.Enviar)
                {
                    var dlc = parametro.InterpretarParametro();
                    dados.AddRange(dlc);
                }
            }
            return (Services.CanMessagePosicaoDados.Config1, dados.ToArray());
        }
        
        /// <summary>
        /// Defaults to false, so a mandatory sensor stays unreleased until Aferir is set.
        /// </summary>
        public bool Aferir { get; set; } = false;
        public double LimiteMinimo { get; set; }
        public double LimiteMaximo { get; set; }
    };
}
