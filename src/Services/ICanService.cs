using static LanveVio.Models.Enums;
using System.IO.Ports;

namespace LanveVio.Services
{
    /// <summary>
    /// Serviço de comunicação CAN (adaptador serial SLCAN ou placa Waveshare), escolhido pelo CanManager.
    /// </summary>
    public interface ICanService
    {
        string _portName { get; }
        bool IsConnected { get; }
        bool Iniciado { get; }
        bool Inicializar(SerialPort Porta = null);
        void RegistrarHandler(byte endereco_rx, ICanMessageHandler handler);
        void AdicionarMensagemNaFila(T_Code Dispositivo, byte idTx, byte idRx, byte funcCodeTx, byte funcCodeRx, byte[] payload = null, bool get = true);
    }
}
