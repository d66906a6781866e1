namespace LanveVio.Models
{
    /// <summary>
    /// Shared enumerations; several carry explicit numeric values that identify modules, functions
    /// and data sets, so those numbers must stay unchanged.
    /// </summary>
    public class Enums
    {
        public enum TiposControladorDirecional
        {
            Manual,
            PID,
            MPC,
            IA
        }
        /// <summary>
        /// Requests use odd codes and their replies the next even code, e.g. ChkTx 201 is answered
        /// by ChkRx 202.
        /// </summary>
        public enum F_Code
        {
            Nda = -1,
            ChkTx = 201,    // Requisita o status online do módulo
            ChkRx = 202,
            CfgTx = 203,    // Requisita a parametrização atual do módulo
            CfgRx = 204,
            TstTx = 205,    // Solicita realizar teste no módulo 
            TstRx = 206,
            CmdTx = 207,    // Envia comandos para módulo operar
            CmdRx = 208,
            ErrTx = 209,    // Módulo envia mensagens de erros ao sistema central
            ErrRx = 210,
            MsgTx = 211,    // Módulo envia mensagens de informação ao sistema central
            MsgRx = 212,
            ReqTx = 213,    // Solicitar ao módulo troca de informações entre módulos diretamente
            ReqRx = 214
        }
        /// <summary>
        /// Explicit numbers identify the data set type; sVZO -1 marks no data set.
        /// </summary>
        public enum S_Code
        {
            sVZO = -1,
            sRPM = 1,   // Contém a telemetria de único dispositivo (p.ex. dados lidos do SEN)
            sTST = 2,   // Contém o resultado de teste realizado em módulos (p.ex. Motor ou Código de erro interno)
            sCFG = 3,   // Informa a parametrização do módulo
            sNTC = 4,   // Informa as temperaturas do módulo
            sENC = 5,   // Informa os valores do encoder RPM do Motor
            sCOR = 6,   // Informa as correntes de consumo do módulo
            sTEN = 7,   // Informa as tensões de saida do módulo
            sFLX = 8,   // Informa o status dos componentes do módulo
            sULT = 9,   // Informa os valores das réguas ultrasonicas do módulo
            sMAS = 10,  // Informa o mascaramento dos sensores ativos do módulo
            sBIC = 11,  // Informa os valores de posição do módulo
            sPRS = 12,  // Informa os valores de pressão capturados
            sMAG = 13,  // Informa o mapa magnético do módulo atualio
            sBMB = 14,  // Informa se o BMB está posicionado sobre bórda do mapa magnético
            sLED = 15,  // Informa o status dos leds no módulo
            sSNR = 16,  // Informa valores dos sensores LIDAR
            sBLD = 17,  // Informa valor do painel de LED's presentes no Módulo Ilumanador
            sCMD = 18,  // Informa o comando atual sendo executado pelo Módulo
            sMVD = 19,  // Informa valores de movimentação atual do módulo
            sATU = 20,  // Informa valores do Atuador do Módulo
            sRLE = 21,  // Informa o estado do relé
            sFRO = 22,  // Informa o estado da rotação atual do motor do módulo pulverizador
            sPOT = 23,  // Informa o estado da rotação atual do potenciômetro no módulo
            sMOD = 24,  // Informa parâmetros do motor
            sIMU = 25,  // Informa valores da IMU
            sLRA = 26,  // Informa valores do LoRa
            sTOD = 27,  // Informa tempo total de atividade do equipamento
            sGAS = 28,  // Informa os dados dos sensores de gases do módulo sensor
            sSHT = 29,  // Informa os dados de temperatura e umidade do sensores do módulo sensor
            sLUZ = 30,  // Informa os dados de luminosidade do módulo sensor
            sIUV = 31,  // Informa os dados dos sensores de irradiação UV do módulo sensor
            sQAR = 32,  // Informa os dados dos sensores de qualidade do ar do módulo sensor
            sCHV = 33,  // Informa o valor do sensor de chuva do módulo sensor
        }
        /// <summary>
        /// Explicit numbers identify each module type; Vzo -1 marks no module.
        /// </summary>
        public enum T_Code
        {
            Vzo = -1,
            Imu = 53,   // Unidade de medição inercial (IMU)
            Mov = 100,  // Calculo de diretrizes de movimento e rampas de movimento
            Dir = 101,  // Rodas direcionaveis
            Sen = 102,  // Sensores de obstáculos
            Atu = 103,  // Atualizador de dados para operadores
            Gps = 104,  // Rotinas de comunicação GPS
            Pzm = 105,  // PZEM-004T
            Lra = 106,  // Módulo de comunicação LoRa
            Wit = 107,  // Módulo WTReal
            Bld = 108,  // BLD310
            Mvd = 109,  // HW41
            Mbs = 110,  // Medidor de corrente INA180
            Mks = 111,  // Posicionamento preciso por stepper
            Cam = 112,  // Rotina de controle de luzes para camera Sensor
            Knt = 113,  // Controle Cinemático para módulos diferenciais
            A05 = 114,  // Atuador LM35
            Mod = 115,  // Modulador de Potência
            Oid = 116,  // Localização
            Snr = 117,
            Trj = 118,
        }
        public enum TipoSensorGas
        {
            MQ2,
            MQ7,
            MQ135
        }
        public enum TrajetoriaTipo
        {
            Rua,
            Dinamica,
            Geral
        }
        public enum TipoObstaculo
        {
            Ressalto,
            Rebaixo,
            BemPerto,
            BemLonge
        }

        /// <summary>
        /// Values are implicit from 0, so inserting a member shifts the numbers of all that follow.
        /// </summary>
        public enum Direcao
        {
            Parado,
            Frente,
            Tras,
            Esquerda,
            Direita,
            Cima,
            Baixo,
            EsquerdaBaixo,
            EsquerdaCima,
            DireitaBaixo,
            DireitaCima,
            EmFreio,
            Referenciar,
        }

        /// <summary>
        /// Parado is 0, so a default Sentido means stopped.
        /// </summary>
        public enum Sentido
        {
            Parado,
            Horario,
            Antihorario,
            Indefinido
        }

        public enum StatusModulo
        {
            Desconectado,
            Conectado,
            Falha,
            Alerta,
            Operante,
            Ok,
            Critico,
        }

        public enum StatusMotor
        {
            Estavel,
            Acelerando,
            Desacelerando,
        }
        public enum StatusSensorPotenciometro
        {
            Indefinido,
            Centro,
            AEsquerda,
            LimiteEsquerdo,
            ADireita,
            LimiteDireita
        }
        public enum DirecaoCarroRua
        {
            Parado,
            Ida,
            Volta,
            Manobra,
            Desconhecida
        }

        public enum StatusCarroMapa
        {
            Parado,
            EntrandoRua,
            CaminhandoRua,
            SaindoRua,
            Manobrando,
            Direcionando
        }
        /// <summary>
        /// Declaration order defines the button index; Vazio last marks no button.
        /// </summary>
        public enum BotoesJoystick
        {
            Y,
            B,
            A,
            X,
            L1,
            R1,
            L2,
            R2,
            Select,
            Start,
            L3,
            R3,
            SCima,
            SDireita,
            SBaixo,
            SEsquerda,
            AECima,
            AEDireita,
            AEBaixo,
            AEEsquerda,
            ADCima,
            ADDireita,
            ADBaixo,
            ADEsquerda,
            Vazio,
        }

        /// <summary>
        /// Desligado is 0, so a new model reports off until set.
        /// </summary>
        public enum Estado
        {
            Desligado,
            Ligado,
            Reset,
        }
        public enum AcaoFreio
        {
            SemAcao,
            Ativar,
            Desativar,
        }

        public enum TipoMapaOperacao
        {
            Indefinido,
            GPS,
            RuasPlantacao,
            Corredores,
        }

        public enum StatusLED
        {
            Apagado, 
            Aceso, 
            Piscando,
            OFF = Apagado,
            ON = Aceso
        }

        public enum TiposShuntCorrente
        {
            INA219_3A2,
            INA228_10A,
            INA228_50A,
            INA228_100A,
        }

        public enum TiposCorrecaoGPS
        {
            SemCorrecao,
            Autonomo,
            DGPS,
            PPS,
            RTKFixo,
            RTKFlutuante
        }

        public enum TipoMovimentoDirecional
        {
            RodasDianteiras,
            RodasTraseiras,
            RotacionarNoEixo,
            MovimentoArco,
            MovimentoLateral,
            MovimentoDiagonal,
            Diagnostico,
            RodasFrontais,
            SobRodas
        }


        /// <summary>
        /// Indefinido is -1, so PosicaoRobo starts at 0 and the rest follow in order.
        /// </summary>
        public enum TipoPontoRua
        {
            Indefinido = -1,
            PosicaoRobo,
            LigacaoEntrada,
            BordaEntrada,
            Rua,
            BordaSaida,
            LigacaoSaida,
            CruvaEntreCorredores,
            Desvio,
            CruvaEntreCorredores_Trajetoria
        }

        /// <summary>
        /// Members are numbered by position, so new entries should go at the end to keep existing
        /// values stable.
        /// </summary>
        public enum TipoArquivoVersionado
        {
            // ✅ Modelos IA
            ModeloIA_StreetDetector,
            ModeloIA_WeedDetector,


            // ✅ Parametros de Módulo
            ParametrosModulo_ATU,
            ParametrosModulo_MVD,
            ParametrosModulo_SEN,
            ParametrosModulo_KNT,

            // ✅ Pinout de Módulo
            PinoutModulo_ATU,
            PinoutModulo_SEN,

            // ✅ Script IA
            Script_StreetDetector,
            Script_WeedDetector,

            // ✅ Script Operadores
            Script_GreenDetector,
            Script_MapLoad,
            Script_MapFollow,
            Script_GpsViewer,

            // ✅ Arquivo Modelo 3D
            ArquivoModelo3D,

            // ✅ Script Câmeras OAK
            ScriptListOAKCaneras,

            // ✅ Script Código
            ScriptMPCController
        }
        /// <summary>
        /// Starts at 1, so the default value 0 matches no member.
        /// </summary>
        public enum ParametrosOperacao
        {
            CameraSolo = 1,
            Mapa = 2,
            Joystick = 3,
            Sonar = 4,
            LoRa = 5
        }

        public enum StatusOperacao
        {
            NaoIniciado,
            Parametrizando,
            Calibrando,
            Aguardando,
            EmAndamento,
            Parado,
            Concluido
        }

        /// <summary>
        /// NaoDefinido is 0, so an unset mode is undefined rather than Manual.
        /// </summary>
        public enum ModoOperacao
        {
            NaoDefinido,
            Manual,
            MapaGPS,
            TreinamentoIA,
            MapeamentoVisual
        }

        public enum TipoConexao
        {
            Desconhecido,
            PortaCOM,
            USB,
            Ethernet,
            CAN
        }

        public enum FuncoesPinout
        {
            NaoConectado,
            Desabilitado,
            RX,
            TX,
            SDA,
            SCL,
            I2C,
            SCK,
            CS,
            DT,
            Trigger,
            M0,
            M1,
            Aux,
            ENA,
            DIR,
            PUL,
            PWM,
            BRK,
            INA,
            INB,
            Solenoide,
            EncoderAbsoluto,
            ServoFreio,
            ServoAnguloLeitura,
            Sinaleiro,
            StatusLEDComando,
            StatusLEDLeitura,
            Tensao,
            Corrente,
            Potencia,
            Energia,
            Temperatura,
            TMP,
            Umidade,
            Pressao,
            PressaoSP,
            Fluxo,
            Massa,
            Gas,
            TVOC,
            ECO2,
            AQI,
            LuzAmbiente,
            LuzUV,
            Chuva,
            Iniciado,
            EstadoLeitura,
            CodAlarme
        }

        public enum ComparativoAnalogico
        {
            Igual,
            Maior,
            Menor
        }

        public enum AutonomiaCorredorStatus
        {
            OkCompleto,
            OkSomenteTransito,
            OkSupervisionado,
            Critico
        }

        public enum Sensor_INA3221_ShuntModel
        {
            S_003 = 0,
            S_001 = 1,
            S_050 = 2
        }

        public enum Sensor_MQGeral_TipoModel
        {
            MQ2 = 0,
            MQ7 = 1
        }
    }
}
