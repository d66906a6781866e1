namespace LanveVio.Services
{
    #region Enums e Constantes

    /// <summary>
    /// Enumeração dos comandos identificados com base no byte de controle CAN
    /// </summary>
    public enum CanMessagePosicaoDados
    {
        /// <summary>
        /// Values 0 to 7 are data positions, 51 to 55 are configuration and 101 to 110 are
        /// commands; the gaps keep the groups apart, so new members must stay inside their band.
        /// </summary>
        Status = 0,
        DadosAll = 1,
        Dados1 = 2,
        Dados2 = 3,
        Dados3 = 4,
        Dados4 = 5,
        Dados5 = 6,
        Dados6 = 7,

        // Configurações (Rx - configuração)
        Config1 = 51,
        Config2 = 52,
        Config3 = 53,
        Config4 = 54,
        Config5 = 55,

        // Comandos (Tx - comandos)
        Command1 = 101,
        Command2 = 102,
        Command3 = 103,
        Command4 = 104,
        Command5 = 105,
        Command6 = 106,
        Command7 = 107,
        Command8 = 108,
        Command9 = 109,    
        /// <summary>
        /// This value must fit in the single control byte of the CAN frame, so nothing may go above
        /// 255.
        /// </summary>
        Command10 = 110
    }

    #endregion

    #region Interfaces

    /// <summary>
    /// Interface para manipuladores de mensagens CAN
    /// </summary>
    public interface ICanMessageHandler
    {

        /// <summary>
        /// Dispositivo para quem a mensagem está sendo enviada ou recebida.
        /// </summary>
        Models.Enums.T_Code Dispositivo { get; set; }
        /// <summary>
        /// Processa uma mensagem CAN recebida
        /// </summary>
        /// <param name="mensagem">Mensagem CAN recebida</param>
        void ProcessarMensagem(CanMessage mensagem);
    }
    #endregion

}
