namespace LanveVio.Models
{
    /// <summary>
    /// Enum para configurar a posição do sensor ultrassônico do equipamento
    /// </summary>
    public enum PosicaoSensorUltrassonico
    {
        /// <summary>Sensor não está conectado às portas do microcontrolador</summary>
        NaoConectado = 0,
        /// <summary>Sensor traseiro na posição esquerda</summary>
        TraseiroEsquerdo,
        /// <summary>Sensor traseiro na posição centro</summary>
        TraseiroCentro,
        /// <summary>Sensor traseiro na posição direita</summary>
        TraseiroDireito,
        /// <summary>Sensor frontal na posição esquerda</summary>
        FrontalEsquerdo,
        /// <summary>Sensor frontal na posição centro</summary>
        FrontalCentro,
        /// <summary>Sensor frontal na posição direita</summary>
        FrontalDireito,
        /// <summary>Sensor lateral esquerda na posição frontal</summary>
        LateralEsquerdaFrontal,
        /// <summary>Sensor lateral esquerda na posição central</summary>
        LateralEsquerdaCentral,
        /// <summary>Sensor lateral esquerda na posição traseira</summary>
        LateralEsquerdaTraseiro,
        /// <summary>Sensor lateral direita na posição frontal</summary>
        LateralDireitaFrontal,
        /// <summary>Sensor lateral direita na posição central</summary>
        LateralDireitaCentral,
        /// <summary>Sensor lateral direita na posição traseira</summary>
        LateralDireitaTraseiro
    }

    /// <summary>
    /// Enum para configurar o uso do sensor ultrassônico do equipamento
    /// </summary>
    public enum ConfiguracaoSensorUltrassonico
    {
        /// <summary>Sensor não está sendo utilizado</summary>
        NaoUtilizado = 0,
        /// <summary>Alinhamento da máquina com relação aos sulcos</summary>
        AlinhamentoLateral,
        /// <summary>Obstáculos em frente e atrás da máquina</summary>
        DeteccaoObstaculosFrenteETras,
        /// <summary>Calculo dos sulcos e buracos nos lados da máquina</summary>
        DeteccaoSulcosEBuracos,
        /// <summary>Ambientes estreitos, ex: estufas</summary>
        NavegacaoAmbienteEstreito,
        /// <summary>Mapear áreas com espinhos, árvore ou postes</summary>
        SupervisaoAreaComObstaculos
    }
}
