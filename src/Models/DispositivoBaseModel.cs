/*
 * Declares what a device model must expose: whether its connection is active, its sampling rate
 * and CAN send and receive addresses, plus logger start and stop and data clearing.
 */
using LanveVio.Services;
using System.Collections.Generic;

namespace LanveVio.Models
{
    public interface DispositivoBaseModel
    {
        bool ConexaoAtiva { get; }

        int _TaxaAmostragem { get; set; }
        byte _EnderecoCAN_Tx { get; set; }
        byte _EnderecoCAN_Rx { get; set; }

        /// <summary>
        /// Returns tuples of an ID, the expected receive position and the payload bytes, built
        /// according to the Conectar flag.
        /// </summary>
        List<(int ID, CanMessagePosicaoDados PosicaoRx, byte[] Dados)> ProtocoloConfiguracao(bool Conectar);
        void IniciarRegistrador();
        void PararRegistrador();
        void LimparDados<T>(T Dados);
    }
}
