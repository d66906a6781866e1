using static LanveVio.Models.Enums;
using System;
using LanveVio.Models.Modules;

namespace LanveVio.Services
{
    public interface ISensorModelBase
    {
        /// <summary>
        /// ID is the text key and ID_Num the numeric index; keep the two consistent.
        /// </summary>
        string ID { get; set; }
        int ID_Num { get; set; }
        string Descricao { get; set; }
        S_Code Componente { get; set; }
        bool Aferir { get; set; }
        /// <summary>Indica se o módulo foi inicializado no firmware.</summary>
        bool Inicializado { get; }
        /// <summary>Gera o byte array de configuração para envio via CAN ao firmware.</summary>
        byte[] ProtocoloConfiguracao (PinoutDataModel pinout, bool conectar);
    }

    /// <summary>
    /// Sensor state as reported back by firmware, with Momento as the time of the reading.
    /// </summary>
    public interface IFirmwareSensorBase
    {
        DateTime Momento { get; set; }
        string ID { get; set; }
        int ID_Num { get; set; }
        bool Iniciado { get; set; }
    }
}
