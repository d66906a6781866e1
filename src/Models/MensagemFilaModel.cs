/*
 * Holds one queued message for a device and module, with its send and receive flags and optional
 * timestamps, a priority flag, a callback-wait flag and a resend counter.
 */
using LanveVio.Services;
using System;
using static LanveVio.Models.Enums;

namespace LanveVio.Models
{
    public class MensagemFilaModel
    {
        public int Id { get; set; }
        public T_Code Dispositivo { get; set; }
        public string ID_Modulo { get; set; }
        public string Mensagem { get; set; }
        public DateTime AdicionadoEm { get; set; }
        public bool Enviado { get; set; } = false;
        public DateTime? EnviadoEm { get; set; }
        public bool Recebido { get; set; } = false; 
        public DateTime? RecebidoEm { get; set; }
        public bool Prioridade { get; set; } = false;
        public bool AguardaCallback { get; set; }
        public int Reenvios { get; set; } = 0;
    }
}
