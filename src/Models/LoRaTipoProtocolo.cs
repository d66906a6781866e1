namespace LanveVio.Models
{
    /// <summary>
    /// Enumeração dos tipos de protocolo LoRa para comunicação entre Raspberry Pi e placa Máquina
    /// </summary>
    public enum LoRaTipoProtocolo
    {
        /// <summary>
        /// Protocolo de parametrização do módulo LoRa
        /// </summary>
        Parametrizacao = 0,

        /// <summary>
        /// Comunicação de mensagens de texto
        /// </summary>
        MensagemTexto = 1,

        /// <summary>
        /// Comunicação de dados de operação
        /// </summary>
        DadosOperacao = 2,

        /// <summary>
        /// Informações de posicionamento GPS entre Máquina e Raspberry
        /// </summary>
        PosicaoGPS = 3,

        /// <summary>
        /// Controle de servo motores pelo Raspberry Pi através da placa Máquina
        /// </summary>
        ComandoControle = 4
    }
}
