/*
 * Record of one CAN request and its reply as tracked by the Waveshare service queue: the Tx fields
 * hold what is sent, the Rx fields what came back, and the flags with their times decide when the
 * entry is dropped.
 */
using LanveVio.Models.Enums;
using System;


namespace LanveVio.Services
{
    public class CanMessage
    {
        public DateTime Momento {  get; set; }

        public T_Code Dispositivo { get; set; }
        public byte IdTx { get; set; }
        public byte IdRx { get; set; }
        public byte funcCodeTx { get; set; }
        public byte funcCodeRx { get; set; }

        // Dados recebidos no formato byte[]
        public byte[] DataTx { get; set; }

        public byte[] DataRx { get; set; }

        public bool Enviado { get; set; }
        public DateTime EnviadoEm { get; set; }

        public bool ComResposta { get; set; }
        public bool Respondido { get; set; }
        public DateTime RespondidoEm { get; set; }

        public string ChaveInterna { get; set; }
    }
}
