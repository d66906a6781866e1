using static LanveVio.Models.Enums;
using System;

namespace LanveVio.Services
{
    /// <summary>
    /// One queued command and its reply; Tx fields describe what is sent, Rx fields what is
    /// expected or received.
    /// </summary>
    public class CanMessage
    {
        public DateTime Momento { get; set; }
        public T_Code Dispositivo { get; set; }
        public byte IdTx { get; set; } // TX pois é o RX do destinatário
        public byte IdRx { get; set; } // RX pois é o TX de quem está respondendo

        public byte funcCodeTx { get; set; } // TX pois é o dado que está sendo mandado pra redultar no RX
        public byte funcCodeRx { get; set; } // Rx recebido pra identificar a mensagem

        public byte[] DataTx { get; set; } // Vetor enviado
        public byte[] DataRx { get; set; } // Vetor esperado


        // Disparo
        public bool Enviado { get; set; } = false;
        public DateTime EnviadoEm { get; set; }

        // Se espera resposta, é alterado pra TRUE para esperar a resposta
        public bool ComResposta { get; set; }

        // Resposta
        public bool Respondido { get; set; } = false;
        public DateTime RespondidoEm { get; set; }

        // Propriedades auxiliares
        public string ChaveInterna { get; set; } // Chave interna para identificar mensagens únicas
    }
}
