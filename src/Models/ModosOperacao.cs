using System;

namespace LanveVio.Models
{
    /// <summary>
    /// Enumeração dos diferentes modos de operação de um inversor de frequência
    /// </summary>
    public enum ModosOperacao
    {
        /// <summary>
        /// Controle em malha aberta com controle escalar
        /// </summary>
        CR_OPEN = 1,

        /// <summary>
        /// Controle em malha fechada com controle escalar
        /// </summary>
        CR_CLOSE = 2,

        /// <summary>
        /// Controle em malha aberta com controle vetorial
        /// </summary>
        CR_vFOC = 3,

        /// <summary>
        /// Controle em malha aberta com controle escalar em micro ciclos
        /// </summary>
        SR_OPEN = 4,

        /// <summary>
        /// Controle em malha fechada com controle escalar em micro ciclos
        /// </summary>
        SR_CLOSE = 5,

        /// <summary>
        /// Controle em malha aberta com controle vetorial em micro ciclos
        /// </summary>
        SR_vFOC = 6
    }

    /// <summary>
    /// Enumeração dos modos de controle do motor
    /// </summary>
    public enum ModosControle
    {
        /// <summary>
        /// Controle por número de pulsos
        /// </summary>
        Pulsos = 1,

        /// <summary>
        /// Controle por ângulo relativo
        /// </summary>
        AnguloRelativo = 2,

        /// <summary>
        /// Controle por ângulo absoluto 
        /// </summary>
        AnguloAbsoluto = 3
    }

    /// <summary>
    /// Enumeração dos modos de comando do motor
    /// </summary>
    public enum ModosComando
    {
        /// <summary>
        /// Obter versão do firmware
        /// </summary>
        GetVersao = 0,

        /// <summary>
        /// Obter contador de pulsos
        /// </summary>
        GetPulsos = 1,

        /// <summary>
        /// Obter status de entrada/saída
        /// </summary>
        GetIO = 2,

        /// <summary>
        /// Obter velocidade do motor
        /// </summary>
        GetRPM = 3,

        /// <summary>
        /// Definir posição zero
        /// </summary>
        SetZero = 4,

        /// <summary>
        /// Parar o motor
        /// </summary>
        SetParada = 5,

        /// <summary>
        /// Executar movimento conforme configurado
        /// </summary>
        SetMovimento = 6
    }

    /// <summary>
    /// Enumeração dos status de execução de comandos
    /// </summary>
    public enum StatusComando
    {
        /// <summary>
        /// Comando falhou na execução
        /// </summary>
        Falha = 0,

        /// <summary>
        /// Comando executado com sucesso
        /// </summary>
        Sucesso = 1,

        /// <summary>
        /// Erro na execução do comando
        /// </summary>
        Erro = 2,

        /// <summary>
        /// Retornando para posição inicial
        /// </summary>
        Retornando = 3,

        /// <summary>
        /// Movimento completado
        /// </summary>
        Completo = 4,

        /// <summary>
        /// Motor em movimento
        /// </summary>
        Movendo = 5,

        /// <summary>
        /// Parando o motor
        /// </summary>
        Parando = 6,

        /// <summary>
        /// Processo de calibração em andamento
        /// </summary>
        Calibrando = 7
    }

    /// <summary>
    /// Enumeração dos Object IDs (OIDs) para controle de modo do motor
    /// </summary>
    public enum OIDModoControle
    {
        /// <summary>
        /// Controle por corrente do motor
        /// </summary>
        Corrente,

        /// <summary>
        /// Controle por velocidade do motor
        /// </summary>
        Velocidade,

        /// <summary>
        /// Controle por ciclo de trabalho do sinal PWM
        /// </summary>
        CicloTrabalho,

        /// <summary>
        /// Controle por posição absoluta no encoder
        /// </summary>
        PosicaoAbsoluta,

        /// <summary>
        /// Controle por posição relativa (delta)
        /// </summary>
        PosicaoRelativa,

        /// <summary>
        /// Monitoramento da posição corrente
        /// </summary>
        PosicaoCorrente,

        /// <summary>
        /// Controle do freio do motor
        /// </summary>
        Freio,

        /// <summary>
        /// Controle do freio de mão
        /// </summary>
        FreioDeMao,

        /// <summary>
        /// Parâmetros de retorno à origem
        /// </summary>
        RetornoZero,

        /// <summary>
        /// Configurações de parada automática no retorno à origem
        /// </summary>
        RetornoZeroParada,

        /// <summary>
        /// Tempo de aceleração/desaceleração
        /// </summary>
        Rampa
    }

    /// <summary>
    /// Enumeração dos modos de retorno à origem
    /// </summary>
    public enum ModosRetornoOrigem
    {
        /// <summary>
        /// Retorno à origem está desativado
        /// </summary>
        Desativado = 0,

        /// <summary>
        /// Modo direção: o motor roda na mesma direção até o sensor
        /// </summary>
        ModoDirecao = 1,

        /// <summary>
        /// Modo aproximação: inverte a rotação gradativamente até o sensor
        /// </summary>
        ModoAproximacao = 2
    }

    /// <summary>
    /// Enumeração dos status de movimento específicos do protocolo MKS
    /// </summary>
    public enum MksMovimentStatus
    {
        /// <summary>
        /// Movimento falhou
        /// </summary>
        Fail = 0,

        /// <summary>
        /// Movimento iniciado com sucesso
        /// </summary>
        Starting = 1,

        /// <summary>
        /// Movimento completado
        /// </summary>
        Complete = 2
    }

    /// <summary>
    /// Enumeração dos estados de um temporizador
    /// </summary>
    public enum TimerState
    {
        /// <summary>
        /// Temporizador criado
        /// </summary>
        Created = 0,

        /// <summary>
        /// Temporizador em execução
        /// </summary>
        Running = 1,

        /// <summary>
        /// Temporizador parado
        /// </summary>
        Stopped = 2,

        /// <summary>
        /// Temporizador descartado
        /// </summary>
        Disposed = 3
    }
}
