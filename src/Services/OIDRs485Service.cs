/*
 * Talks to motor drivers over an Ethernet link using Modbus-style frames. It holds a static
 * register catalogue, probes for responsive modules, queues commands, and runs two timers: one
 * sends the queued commands and one refills the queue with heartbeats. VerificaPortaOID (or
 * VerificaPortaOID2) reconnects through InicializarEthernetService, reads the CodErro register of
 * candidate addresses and hands responsive modules to DefinirDispositivo, which starts the timers,
 * queues driver setup writes and maps the device. Callers and timers enqueue through
 * AdicionarComandoNaFila, and tmrLoopComandos_Tick sends pending writes before and between pending
 * reads. EnviarComandoControle builds, sends and receives each frame, and DecifrarResposta updates
 * the per-address cache in DadosLeitura and the shared Parametros entries. The probes and the
 * command loop clear EnvioLiberado while they use the connection, and the loop skips its tick
 * while the flag is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using LanveVio.Models;
using LanveVio.Models.Modules;

using static LanveVio.Models.Enums;

namespace LanveVio.Services
{
    /// <summary>
    /// Every member except CodigosErro is static, so one connection, one queue and one cache are
    /// shared by all callers in the process.
    /// </summary>
    public class OIDRs485Service
    {
        #region Variaveis

        /// <summary>
        /// Catalogue of driver registers, looked up by Chave with First, which throws when a key is
        /// absent, so renaming a Chave breaks every lookup of it. Entries up to Registro 5020 set
        /// LeituraEntrada, matching the function 04 frames in their descriptions. Entries from 6000
        /// on are writable, and the two-register ones set EscritaMultipla, matching the function 10
        /// frames. Escala values taken from VariaveisEquipamento.NumeroPolosMotor are copied once,
        /// when this class is initialized. DecifrarResposta writes decoded bytes into an entry's
        /// Valor, and entries are shared by all addresses, so that Valor holds whichever device was
        /// decoded last.
        /// </summary>
        public static List<ModbusParametrosModel> Parametros = new List<ModbusParametrosModel>()
        {
            //Leitura
            new ModbusParametrosModel
            {
                // Both probes read this register and ask ReceiveDataAsync for 7 bytes, the length
                // of the one-register reply shown in its description.
                Chave = "CodErro",
                Descricao = "Verifica o codigo de erro. Envio (01 04 13 88 00 01 B5 64) retorno (01 04 02 00 00 B9 30)",
                Escala = 1,
                LeituraLoop = true,
                LeituraGeral = true,
                N_Registros = 1,
                Registro = 5000,
                LeituraEntrada = true
            },
            new ModbusParametrosModel
            {
                Chave = "VelocidadeAngular",
                Descricao = "Verifica a velocidade angular do motor em erpm (rpm = erpm / numero de polos). Envio (01 04 13 89 00 02 A4 A5) retorno (01 04 04 00 00 05 41 38 E4) 1345 erpm",
                Escala = 1,
                LeituraLoop = true,
                LeituraGeral = true,
                N_Registros = 2,
                Registro = 5001,
                LeituraEntrada = true
            },
            new ModbusParametrosModel
            {
                Chave = "CicloTrabalho",
                Descricao = "Verifica o ciclo de trabalho, variando de -1000 ~ 1000, onde 1000 equivale a 100% de potencia. Envio (01 04 13 8B 00 01 45 64) retorno (01 04 02 00 64 B8 BD) 100, equivalente a 10%",
                Escala = 10,
                LeituraLoop = true,
                LeituraGeral = true,
                N_Registros = 1,
                Registro = 5003,
                LeituraEntrada = true
            },
            new ModbusParametrosModel
            {
                Chave = "Potencia",
                Descricao = "Verifica a potencia do motor (w). Envio (01 04 13 8C 00 01 F4 A5) retorno (01 04 02 00 00 B9 30) 0w",
                Escala = 1,
                LeituraLoop = true,
                LeituraGeral = true,
                N_Registros = 1,
                Registro = 5004,
                LeituraEntrada = true
            },
            new ModbusParametrosModel
            {
                Chave = "Tensao",
                Descricao = "Verifica a tensao de alimentacao (v). Envio (01 04 13 8D 00 01 A5 65) retorno (01 04 02 00 30 B9 24) 48v",
                Escala = 1,
                LeituraLoop = true,
                LeituraGeral = true,
                N_Registros = 1,
                Registro = 5005,
                LeituraEntrada = true
            },
            new ModbusParametrosModel
            {
                Chave = "CorrenteMotor",
                Descricao = "Verifica a corrente do motor (10 ma). Corrente positiva para Frente, corrente negativa para Tras. Envio (01 04 13 8E 00 01 55 65) retorno (01 04 02 01 A7 F9 1A) 423, ou seja, 4,23A",
                Escala = 100,
                LeituraLoop = true,
                LeituraGeral = true,
                N_Registros = 1,
                Registro = 5006,
                LeituraEntrada = true
            },
            new ModbusParametrosModel
            {
                Chave = "CorrenteBarramento",
                Descricao = "Verifica a corrente do barramento (10 ma). Envio (01 04 13 8F 00 01 04 A5) retorno (01 04 02 00 00 B9 30) 0A",
                Escala = 100,
                LeituraLoop = true,
                LeituraGeral = true,
                N_Registros = 1,
                Registro = 5007,
                LeituraEntrada = true
            },
            new ModbusParametrosModel
            {
                Chave = "Temperatura",
                Descricao = "Verifica a temperatura. Envio (01 04 13 90 00 01 35 63) retorno (01 04 02 00 1B F9 3B) 27 graus",
                Escala = 1,
                LeituraLoop = true,
                LeituraGeral = true,
                N_Registros = 1,
                Registro = 5008,
                LeituraEntrada = true
            },
            new ModbusParametrosModel
            {
                Chave = "Angulo",
                Descricao = "Verifica o angulo (0,01 graus). Envio (01 04 13 91 00 01 64 A3) retorno (01 04 02 00 5A 39 0B) 90, ou seja, 0,9 graus",
                Escala = 100,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 2,
                Registro = 5009,
                LeituraEntrada = true
            },
            new ModbusParametrosModel
            {
                Chave = "Localizacao",
                Descricao = "Verifica a localizacao. Envio (01 04 13 92 00 02 D4 A2) retorno (01 04 04 00 00 70 DA 5F DF) 28890, ou seja, 288,9 graus",
                Escala = 100,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 2,
                Registro = 5010,
                LeituraEntrada = true
            },
            new ModbusParametrosModel
            {
                Chave = "RetornaZeroStatus",
                Descricao = "Realiza leitura do status de retorno a zero. Envio (01 04 13 94 00 01 74 A2) retorno (01 04 02 01 00 B8 A0)",
                Escala = 1,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 1,
                Registro = 5012,
                LeituraEntrada = true
            },
            new ModbusParametrosModel
            {
                Chave = "EntradaZ",
                Descricao = "Leitura da entrada Z. Envio (01 04 13 95 00 01 25 62) retorno (01 04 02 00 00 b9 30) 0, nao encontrado",
                Escala = 1,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 1,
                Registro = 5013,
                LeituraEntrada = true
            },
            new ModbusParametrosModel
            {
                Chave = "ErroHistorico1",
                Descricao = "Verifica o historico de erro 1. Envio (01 04 13 96 00 01 d5 62) retorno (01 04 02 00 00 b9 30) 0, sem erro",
                Escala = 1,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 1,
                Registro = 5014,
                LeituraEntrada = true
            },
            new ModbusParametrosModel
            {
                Chave = "ErroHistorico2",
                Descricao = "Verifica o historico de erro 2",
                Escala = 1,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 1,
                Registro = 5015,
                LeituraEntrada = true
            },
            new ModbusParametrosModel
            {
                Chave = "ErroHistorico3",
                Descricao = "Verifica o historico de erro 3",
                Escala = 1,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 1,
                Registro = 5016,
                LeituraEntrada = true
            },
            new ModbusParametrosModel
            {
                Chave = "ErroHistorico4",
                Descricao = "Verifica o historico de erro 4",
                Escala = 1,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 1,
                Registro = 5017,
                LeituraEntrada = true
            },
            new ModbusParametrosModel
            {
                Chave = "ErroHistorico5",
                Descricao = "Verifica o historico de erro 5",
                Escala = 1,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 1,
                Registro = 5018,
                LeituraEntrada = true
            },
            new ModbusParametrosModel
            {
                Chave = "IO",
                Descricao = "Verifica as entradas IO. Envio (01 04 13 9b 00 01 44 a1) retorno (01 04 02 00 0A 39 37) 0x000A binario e 0b00001010, que esta IN2 e IN4 sao niveis eficazes, IN1 e IN3 sem sinal valido",
                Escala = 1,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 1,
                Registro = 5019,
                LeituraEntrada = true
            },
            new ModbusParametrosModel
            {
                Chave = "E/S",
                Descricao = "Verifica o status da IO de saida. Envio (01 04 13 9c 00 01 f5 60) retorno (01 04 02 00 01 78 F0) saida out1 valida",
                Escala = 1,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 1,
                Registro = 5020,
                LeituraEntrada = true
            },
            //Escrita
            new ModbusParametrosModel
            {
                Chave = "Heartbeat",
                Descricao = "Envia o ping de conexao para o driver. Precisa ser enviado a cada metade do TempoVida. Envio (01 06 17 70 00 01 4C 65)",
                Escala = 1,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 1,
                Registro = 6000
            },
            new ModbusParametrosModel
            {
                Chave = "ModoControle",
                Descricao = "Verifica/Define o modo de controle do driver. Envio (01 06 17 71 00 00 DC 65) set controle padrao",
                Escala = 1,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 1,
                Registro = 6001
            },
            new ModbusParametrosModel
            {
                Chave = "ControleCorrente",
                Descricao = "Verifica/Define a corrente de controle em escala de 10 ma. Envio (01 06 17 72 00 64 2D 8E) 100 = 1A",
                Escala = 100,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 1,
                Registro = 6002
            },
            new ModbusParametrosModel
            {
                Chave = "ControleVelocidade",
                Descricao = "Verifica/Define a velocidade de controle em escala de erpm (erpm = rpm * numero de polos). Envio (01 10 17 73 00 02 04 00 00 0F A0 5A E6) 4000rpm",
                Escala = VariaveisEquipamento.NumeroPolosMotor,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 2,
                Registro = 6003,
                EscritaMultipla = true
            },
            new ModbusParametrosModel
            {
                Chave = "ControleCicloTrabalho",
                Descricao = "Verifica/Define o ciclo de trabalho em escala de -1000 ~ 1000, indicando potencia maxima para traz e para frente. Envio (01 06 17 75 00 64 9C 4F) 100 = 10%",
                Escala = 10,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 1,
                Registro = 6005
            },
            new ModbusParametrosModel
            {
                Chave = "ControlePosicaoAbosuluta",
                Descricao = "Verifica/Define a posicao absoluta de controle em escala de 0,01 graus. Envio (01 10 17 76 00 02 04 00 00 8C A0 FB E9) 36000 = 360 graus",
                Escala = 100,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 2,
                Registro = 6006,
                EscritaMultipla = true
            },
            new ModbusParametrosModel
            {
                Chave = "ControlePosicaoRelativa1",
                Descricao = "Verifica/Define a posicao relativa de controle ao valor alvo anterior em escala de 0,01 graus. Envio (01 10 17 78 00 02 04 00 00 8C A0 7A 65) 36000 = 360 graus",
                Escala = 100,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 2,
                Registro = 6008,
                EscritaMultipla = true
            },
            new ModbusParametrosModel
            {
                Chave = "ControlePosicaoRelativa2",
                Descricao = "Verifica/Define a posicao relativa de controle ao valor alvo atual em escala de 0,01 graus. Envio (01 10 17 7A 00 02 04 00 00 8C A0 FB BC) 36000 = 360 graus",
                Escala = 100,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 2,
                Registro = 6010,
                EscritaMultipla = true
            },
            new ModbusParametrosModel
            {
                Chave = "ControleLocalizacaoAtual",
                Descricao = "Verifica/Define a localizacao atual em 0,01 graus. Envio (01 10 17 7C 00 02 04 00 00 00 00 1F 2E) define posicao atual como 0",
                Escala = 100,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 2,
                Registro = 6012,
                EscritaMultipla = true
            },
            new ModbusParametrosModel
            {
                Chave = "ControleCorrenteFreio",
                Descricao = "Verifica/Define a corrente de freio em escala de 10 ma. Envio (01 06 17 7E 00 64 ED 8D) 100 = 1A",
                Escala = 100,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 1,
                Registro = 6014
            },
            new ModbusParametrosModel
            {
                Chave = "ControleCorrenteFreioMao",
                Descricao = "Verifica/Define a corrente de freio de mao em escala de 10 ma. O sistema forca um angulo especifico para o motor, mantendo-o travado, usar apenas com o motor parado. Envio (01 06 17 7F 00 64 AC 4D) 100 = 1A",
                Escala = 100,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 1,
                Registro = 6015
            },
            new ModbusParametrosModel
            {
                Chave = "RampaSubidaVelocidade",
                Descricao = "Verifica/Define o tempo de rampa em modo velocidade. Envio (01 10 17 80 00 02 04 00 00 07 D0 13 93) aceleracao = 2000 erpm/s2",
                Escala = VariaveisEquipamento.NumeroPolosMotor,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 2,
                Registro = 6016,
                EscritaMultipla = true
            },
            new ModbusParametrosModel
            {
                Chave = "ControleVelocidadeMaxima",
                Descricao = "Verifica/Define a velocidade maxima. Envio (01 10 17 82 00 02 04 00 00 13 88 9C B0) velocidade maxima definida para 5000 rpm",
                Escala = VariaveisEquipamento.NumeroPolosMotor,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 2,
                Registro = 6018,
                EscritaMultipla = true
            },
            new ModbusParametrosModel
            {
                Chave = "ControleAceleracaoMaxima",
                Descricao = "Verifica/Define a aceleracao maxima. Envio (01 10 17 84 00 02 04 00 00 13 88 1C 9A) aceleracao definida para 5000 rpm/s2",
                Escala = VariaveisEquipamento.NumeroPolosMotor,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 2,
                Registro = 6020,
                EscritaMultipla = true
            },
            new ModbusParametrosModel
            {
                Chave = "ControleDesaceleracaoMaxima",
                Descricao = "Verifica/Define a desaceleracao maxima. Envio (01 10 17 86 00 02 04 00 00 13 88 9D 43) desaceleracao definida para 5000 rpm/s2",
                Escala = VariaveisEquipamento.NumeroPolosMotor,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 2,
                Registro = 6022,
                EscritaMultipla = true
            },
            new ModbusParametrosModel
            {
                Chave = "ControlePerfilAtual",
                Descricao = "Verifica/Define o perfil atual, variando de 0 a 3. Envio (01 06 17 88 00 01 CD 94) definido perfil 2",
                Escala = 1,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 1,
                Registro = 6024
            },
            new ModbusParametrosModel
            {
                Chave = "RampaDescidaVelocidade",
                Descricao = "Verifica/Define a desaceleracao para modo velocidade. Envio (01 10 17 89 00 02 04 00 00 03 20 D1 7D) desaceleracao definida para 800 rpm/s2",
                Escala = VariaveisEquipamento.NumeroPolosMotor,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 2,
                Registro = 6025,
                EscritaMultipla = true
            },
            new ModbusParametrosModel
            {
                Chave = "ControleRetornarZero",
                Descricao = "Define modo de retorno a zero. Envio (01 06 17 8B 00 01 3D 94) definido modo 01",
                Escala = 1,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 1,
                Registro = 6027
            },
            new ModbusParametrosModel
            {
                Chave = "CorrenteTorqueMaximo",
                Descricao = "Verifica/Define a corrente maxima para gerenciar o torque atual em escala de 10 ma. Envio (01 06 17 8C 00 64 4C 7E) 100 = 1A",
                Escala = 100,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 1,
                Registro = 6028
            },
            new ModbusParametrosModel
            {
                Chave = "ControleCorrenteAceleracao",
                Descricao = "Verifica/Define a corrente de rampa de subida em ma/S. Escala em %, ou seja, valor definido / corrente maxima, entao se corrente maxima = 1000 (1A), 10% seria 100. Envio (01 06 17 8D 00 64 1D SER) 100 = 10%",
                Escala = 10,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 1,
                Registro = 6029
            },
            new ModbusParametrosModel
            {
                Chave = "ControleModoRampa",
                Descricao = "Verifica/Define o modo de rampa atual. Envio (01 06 17 8E 00 64 ED BE) 100 = 10%",
                Escala = 10,
                LeituraLoop = false,
                LeituraGeral = false,
                N_Registros = 1,
                Registro = 6030
            },
        };
        /// <summary>
        /// Maps error codes 0 to 19, with no gaps, to Portuguese texts. This is an instance field,
        /// so reading it needs an OIDRs485Service object, and indexing it with an unlisted code
        /// throws KeyNotFoundException.
        /// </summary>
        public Dictionary<int, string> CodigosErro = new Dictionary<int, string>
        {
            { 0, "Sem erro" },
            { 1, "Sobretensão" },
            { 2, "Subtensão" },
            { 3, "Corrente máxima excedida" },
            { 4, "Temperatura máxima no MOS excedida" },
            { 5, "Subtensão no MCU" },
            { 6, "Watchdog acionado" },
            { 7, "Erro de driver de interface SPI" },
            { 8, "FLASH danificado" },
            { 9, "O deslocamento do sensor de corrente da fase U é muito grande" },
            { 10, "O deslocamento do sensor de corrente da fase V é muito grande" },
            { 11, "O deslocamento do sensor de corrente da fase W é muito grande" },
            { 12, "Desiquilíbrio de corrente trifásico" },
            { 13, "A configuração do motor em FLASH está danificada" },
            { 14, "A configuração da aplicação em FLASH está danificada" },
            { 15, "Erro de pulsação CANOPEN" },
            { 16, "Parado" },
            { 17, "Parar" },
            { 18, "Fora da tolerância" },
            { 19, "Codificador não encontra sinal Z" }
        };

        /// <summary>
        /// InicializarEthernetService replaces this on every call and sets it to null when the
        /// connect fails. The command loop only tries ReconnectAsync on a non-null instance.
        /// </summary>
        public static EthernetService _ethernetService;
        /// <summary>
        /// True only when a service exists and reports IsConnected, a Mov device is mapped in
        /// SerialService, and at least one DadosLeitura entry is Iniciado. The probes return this
        /// value and check it before calling CheckConnectionAsync.
        /// </summary>
        public static bool Iniciado { get { if (_ethernetService != null && _ethernetService.IsConnected && SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Mov) && DadosLeitura.Any(x => x.Iniciado)) { return true; } return false; } }
        public static int TaxaAmostragem { get; set; } = 1000; //Taxa de amostragem (ms)
        /// <summary>
        /// Per-address cache keyed by EnderecoTx. DecifrarResposta adds an entry the first time it
        /// decodes any command to an address, even when no reply arrived, so an entry's presence
        /// does not show that the device answered.
        /// </summary>
        public static List<OID485Model> DadosLeitura = new List<OID485Model>();
        /// <summary>
        /// Pending commands. Every access goes through FilaLock because the timer callbacks and
        /// outside callers all reach the queue. A command stays here until it is marked Enviado;
        /// the command loop removes sent ones at the end of each tick.
        /// </summary>
        private static List<OIDComandoModel> FilaComandos = new List<OIDComandoModel>();
        private static readonly object FilaLock = new object();
        /// <summary>
        /// Busy flag for the connection. A probe or a command-loop tick clears it while talking to
        /// the driver and sets it back on each of its return paths.
        /// </summary>
        private static bool EnvioLiberado { get; set; } = true;

        /// <summary>
        /// Text logs filled by RegisrarComandosComunicacao and RegisrarErrosComunicacao. Each call
        /// passes the whole list on to VariaveisOperacao.RegistrarLogDispositivo.
        /// </summary>
        public static List<string> ComandosComunicacao = new List<string>();
        public static List<string> ErrosComunicacao = new List<string>();

        /// <summary>
        /// Counts write commands that expected a reply and got none. Answered commands do not lower
        /// it. When it passes ComandosNaoRespondidosMax, on the 25th such write, it is zeroed and
        /// the connection is rebuilt. Writes queued with AguardaResposta false are always treated
        /// as answered, so they never add to it.
        /// </summary>
        private static int ComandosNaoRespondidos = 0;
        private static int ComandosNaoRespondidosMax = 24;

        #endregion
        #region Timers

        /// <summary>
        /// Only IniciarRotinas creates these. tmrLoopComandos empties the queue and tmrHeartbeat
        /// adds heartbeat writes to it.
        /// </summary>
        private static AsyncTaskTimerModel tmrLoopComandos;
        private static AsyncTaskTimerModel tmrHeartbeat;

        /// <summary>
        /// Calls PararRotinas first, so a repeated call replaces both timers instead of adding a
        /// second pair. DefinirDispositivo calls this only while no Mov device is in
        /// DispositivosMapeados, which is before the first module is added there.
        /// </summary>
        public static void IniciarRotinas()
        {
            PararRotinas();
            tmrLoopComandos = new AsyncTaskTimerModel("tmrLoopComandos", tmrLoopComandos_Tick, 100, null, 60000);
            tmrLoopComandos.Start();
            tmrHeartbeat = new AsyncTaskTimerModel("tmrHeartbeat", tmrHeartbeat_Tick, 1000, null, 60000);
            tmrHeartbeat.Start();
        }
        /// <summary>
        /// The null-conditional calls let this run before IniciarRotinas ever has. The fields keep
        /// the disposed instances until the next IniciarRotinas.
        /// </summary>
        public static void PararRotinas()
        {
            tmrLoopComandos?.Dispose();
            tmrHeartbeat?.Dispose();
        }

        #endregion
        #region IniciarEMonitorar

        /// <summary>
        /// Reads the IP from the operation in progress and the port from VariaveisPortas,
        /// disconnects any previous service, waits one second, then creates a new EthernetService
        /// and returns ConnectAsync's result. It always builds a fresh instance, both for the
        /// probes and for the recovery after too many unanswered writes.
        /// </summary>
        public static async Task<bool> InicializarEthernetService()
        {
            string ipAddress = Variaveis.OperacaoEmAndamento.DispMvd.Dados.IP_Mov;
            int port = VariaveisPortas.Ethernet_TCP;

            _ethernetService?.Disconnect();
            await Task.Delay(1000);
            _ethernetService = new EthernetService(ipAddress, port);

            return await _ethernetService.ConnectAsync(1000);
        }
        /// <summary>
        /// Finds which modules' drivers respond. It waits for the connection to be free, reconnects
        /// from scratch, reads the CodErro register of each module not yet initialized, and passes
        /// the modules that end up started to DefinirDispositivo. If InicializarEthernetService
        /// throws, the exception leaves EnvioLiberado false.
        /// </summary>
        public static async Task<bool> VerificaPortaOID()
        {
            // Waits out a running command-loop tick. The loop in turn skips its ticks while this
            // method holds the flag.
            while (!EnvioLiberado)
            {
                await Task.Delay(100);
            }
            EnvioLiberado = false;

            // Inicializar o serviço Ethernet
            bool conectado = await InicializarEthernetService();
            if (!conectado)
            {
                Console.WriteLine("Falha ao inicializar o serviço Ethernet.");
                _ethernetService = null;
                EnvioLiberado = true;
                return false;
            }

            // Checked right after a fresh connect: if the service reports a reconnect in progress,
            // the probe returns false instead of waiting.
            if (_ethernetService._isReconnecting)
            {
                EnvioLiberado = true;
                return false;
            }

            // Garantir que está conectado ao dispositivo OID
            if (!Iniciado && !await _ethernetService.CheckConnectionAsync())
            {
                // Reached only when no device is started yet and CheckConnectionAsync fails. Once
                // Iniciado is true, the connection check is skipped.
                Console.WriteLine("Falha ao conectar ao dispositivo via Ethernet.");
                EnvioLiberado = true;
                return false;
            }

            // Enviar comando Get
            var Parametro = Parametros.First(x => x.Chave == "CodErro"); //Específico do OID para descobrir os módulos instalados
            // Collects the Modulo_ID of each module whose address is started after its probe, so
            // they can go to DefinirDispositivo in one call.
            List<string> Mod_IDs = new List<string>();
            // Only modules whose MovMotor is not Inicializado are probed, and addresses already
            // started in DadosLeitura are skipped below. Repeated calls therefore only reach new
            // or failed devices.
            foreach (ModuloMvdModel Modulo in Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.Where(x => !x.MovMotor.Inicializado))
            {
                // If reading the module's address throws, Addr stays 0. The error is logged under
                // address 0 and the probe goes on with that value.
                byte Addr = 0;
                try
                {
                    Addr = Modulo.MovMotor._EnderecoCAN_Tx;
                }
                catch
                {
                    RegisrarErrosComunicacao(Addr, "Erro ao definir endereço");
                }

                if (DadosLeitura.Any(x => x.EnderecoTx == Addr && x.Iniciado))
                {
                    continue;
                }
                // Builds a read of CodErro for this address. The code read back is not examined
                // here; only the address's Iniciado state afterwards counts.
                byte[] comando = ModbusService.ComandoGetParametro(Addr, Parametro);
                bool envioBemSucedido = await EnviarComando(_ethernetService, comando);
                if (!envioBemSucedido)
                {
                    Console.WriteLine($"Falha ao enviar dados para o dispositivo de endereço {Addr}.");
                    // A failed send skips the receive and the decode, so no DadosLeitura entry is
                    // created for this address in this pass.
                    continue;
                }

                // Receber a resposta
                byte[] resposta = await _ethernetService.ReceiveDataAsync(7, 200);

                // AguardaResposta has to be true: with false, DecifrarResposta would report
                // success without looking at the reply.
                OIDComandoModel Comando = new OIDComandoModel
                {
                    Endereco = Addr,
                    Parametro = Parametro,
                    Get = true,
                    AguardaResposta = true
                };

                // Processar a resposta
                DecifrarResposta(resposta, Comando);

                // Inclusion depends on the cache entry's Iniciado, which DecifrarResposta does not
                // set itself; its boolean result is ignored here.
                if (DadosLeitura.Any(x => x.EnderecoTx == Addr && x.Iniciado))
                {
                    Mod_IDs.Add(Modulo.Modulo_ID);
                }
            }
            // A pass that found no module does not call DefinirDispositivo, so it neither starts
            // the timers nor queues any setup.
            if (Mod_IDs.Any())
            {
                // Definir o dispositivo
                DefinirDispositivo(Mod_IDs);
            }
            EnvioLiberado = true;
            // Returns the overall Iniciado state rather than whether this pass found anything. A
            // pass that found nothing new still returns true if devices were started earlier and
            // the link is up.
            return Iniciado;
        }
        /// <summary>
        /// Single-device variant. It clears EnvioLiberado without waiting for it, probes only
        /// address 1, logs the exchange through SerialService.MostrarComandoResposta under
        /// T_Code.Oid, and registers module id "ET" whatever the reply. A failed send is only
        /// logged; the receive and the decode still run.
        /// </summary>
        public static async Task<bool> VerificaPortaOID2()
        {
            EnvioLiberado = false;

            // Inicializar o serviço Ethernet
            bool conectado = await InicializarEthernetService();
            if (!conectado)
            {
                Console.WriteLine("Falha ao inicializar o serviço Ethernet.");
                _ethernetService = null;
                EnvioLiberado = true;
                return false;
            }

            if (_ethernetService._isReconnecting)
            {
                EnvioLiberado = true;
                return false;
            }

            // Garantir que está conectado ao dispositivo OID
            if (!Iniciado && !await _ethernetService.CheckConnectionAsync())
            {
                Console.WriteLine("Falha ao conectar ao dispositivo via Ethernet.");
                EnvioLiberado = true;
                return false;
            }

            // Enviar comando Get
            var Parametro = Parametros.First(x => x.Chave == "CodErro"); //Específico do OID para descobrir os módulos instalados
            List<string> Mod_IDs = new List<string>();

            byte Addr = 1;
            byte[] comando = ModbusService.ComandoGetParametro(Addr, Parametro);
            bool envioBemSucedido = await EnviarComando(_ethernetService, comando);
            if (!envioBemSucedido)
            {
                Console.WriteLine($"Falha ao enviar dados para o dispositivo de endereço {Addr}.");
            }

            // Receber a resposta
            byte[] resposta = await _ethernetService.ReceiveDataAsync(7, 200);

            SerialService.MostrarComandoResposta(T_Code.Oid, comando, resposta);

            OIDComandoModel Comando = new OIDComandoModel
            {
                Endereco = Addr,
                Parametro = Parametro,
                Get = true,
                AguardaResposta = true
            };

            // Processar a resposta
            DecifrarResposta(resposta, Comando);

            // DefinirDispositivo looks up the "ET" module in the current operation and uses that
            // module's own address. Setup is queued only if that address has an unconfigured
            // DadosLeitura entry, such as the one DecifrarResposta just created for address 1.
            DefinirDispositivo(new List<string> { "ET" });
            EnvioLiberado = true;
            return Iniciado;
        }
        /// <summary>
        /// Returns SendDataAsync's result and logs the frame as spaced hex. The frame's first byte,
        /// the Modbus slave address, is used as the log address. Any exception, including indexing
        /// the first byte of an empty frame, becomes false instead of propagating.
        /// </summary>
        public static async Task<bool> EnviarComando(EthernetService ethernetService, byte[] comando)
        {
            try
            {
                var retorno = await ethernetService.SendDataAsync(comando);
                RegisrarComandosComunicacao(comando[0], $"TX: {retorno} - {BitConverter.ToString(comando).Replace("-", " ")}");
                return retorno;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao enviar comando: " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Sends one queued command and records the outcome on it. It builds a read or write frame
        /// through ModbusService, sends it, waits for TamanhoEsperado bytes within TimeoutResposta,
        /// and decodes the reply with DecifrarResposta. Comando, Resposta, ErroEnvio, Enviado and
        /// Respondido are all written onto the command object.
        /// </summary>
        public static async Task EnviarComandoControle(OIDComandoModel Comando)
        {
            try
            {
                byte[] comando = Comando.Get ? ModbusService.ComandoGetParametro(Comando.Endereco, Comando.Parametro) : ModbusService.ComandoSetParametro(Comando.Endereco, Comando.Parametro, Comando.Valor);
                Comando.Comando = comando;

                // A null or empty frame is neither sent nor marked Enviado, so it stays in the
                // queue.
                if (comando != null && comando.Length > 0)
                {
                    Comando.ErroEnvio = !await EnviarComando(_ethernetService, comando);
                    // Enviado is set even when the send failed (ErroEnvio true), so the loop
                    // removes the command at the end of the tick without retrying it. Only an
                    // exception, including one from the receive, leaves it unsent.
                    Comando.Enviado = true;
                    // Receber a resposta
                    byte[] resposta = await _ethernetService.ReceiveDataAsync(Comando.TamanhoEsperado, Comando.TimeoutResposta);
                    Comando.Resposta = resposta;

                    // Processar a resposta
                    var Respondido = DecifrarResposta(resposta, Comando);
                    Comando.Respondido = Respondido;
                    if (!Respondido)
                    {
                        RegisrarErrosComunicacao(Comando.Endereco, $"Timeout ou erro ao receber resposta. GET={Comando.Get}, Parametro={Comando.Parametro.Chave}, Valor={Comando.Valor}");
                        // Only writes count toward the reconnect threshold. Unanswered reads are
                        // logged and then dropped with the other sent commands.
                        if (!Comando.Get)
                        {
                            ComandosNaoRespondidos++;
                            if (ComandosNaoRespondidos > ComandosNaoRespondidosMax)
                            {
                                ComandosNaoRespondidos = 0;
                                // Rebuilds the connection in the middle of a command-loop tick
                                // that still holds EnvioLiberado. Later commands in the same tick
                                // read _ethernetService again and so use the new instance.
                                await InicializarEthernetService();
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                RegisrarErrosComunicacao(Comando.Endereco, $"Erro ao enviar comando: " + ex.Message);
                Comando.Enviado = false;
                // Marks the command for a retry 500 ms later. Later passes of
                // ProcessarFilaPrioridade skip a write until that time, and reads are only sorted
                // by it.
                Comando.Momento = DateTime.Now.AddMilliseconds(500);
            }
        }

        #endregion
        #region Metodos

        /// <summary>
        /// Takes the module ids found responsive and starts the timers if no Mov device is mapped
        /// yet. It then queues driver setup for each address not yet configured and adds each
        /// module to SerialService.DispositivosMapeados once.
        /// </summary>
        private static void DefinirDispositivo(List<string> Mod_IDs)
        {
            if (!SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Mov))
            {
                IniciarRotinas();
            }

            foreach (string Mod_ID in Mod_IDs)
            {
                ModuloMvdModel Modulo = Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.FirstOrDefault(x => x.Modulo_ID == Mod_ID);
                byte Addr = Modulo.MovMotor._EnderecoCAN_Tx;
                // Setup is queued only when this address already has a DadosLeitura entry that is
                // not Configurado. ConfigurarDriver sets that flag, so setup runs once per entry.
                if (DadosLeitura.Any(x => x.EnderecoTx == Addr && !x.Configurado))
                {
                    ConfigurarDriver(Addr);
                }

                // Each module is mapped once. Endereco records the Ethernet service's IP, or "N/A"
                // when there is none, and Versao is fixed text.
                if (!SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Mov && x.Mod_ID == Mod_ID))
                {
                    var Resultado = DadosLeitura.FirstOrDefault(x => x.EnderecoTx == Addr);
                    SerialService.DispositivosMapeados.Add(new DispositivoDetalhesModel
                    {
                        Dispositivo = T_Code.Mov,
                        Endereco = _ethernetService != null ? _ethernetService._ipAddress : "N/A",
                        Versao = "1.0",
                        Mod_ID = Mod_ID
                    });
                }
            }
        }
        /// <summary>
        /// Queues seven writes for one address, in this order: ModoControle 6,
        /// ControleCorrenteFreio 3, ModoControle 1, ControleVelocidade 0, then the module's
        /// CorrenteTorqueMaximo and its Rampa for both RampaSubidaVelocidade and
        /// RampaDescidaVelocidade. None expects a reply, so DecifrarResposta records each sent
        /// value as if it were answered. Enumerable.OrderBy is a stable sort, so writes with equal
        /// Momento go out in this order.
        /// </summary>
        private static void ConfigurarDriver(byte Addr)
        {
            // Found by address because only the address is passed in. Its CorrenteTorqueMaximo and
            // Rampa feed the last three writes.
            ModuloMvdModel Modulo = Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.FirstOrDefault(x => x.MovMotor._EnderecoCAN_Tx == Addr);

            //Setar em controle de velocidade
            AdicionarComandoNaFila(new OIDComandoModel
            {
                Endereco = Addr,
                AguardaResposta = false,
                TimeoutResposta = 50,
                Get = false,
                Parametro = Parametros.First(x => x.Chave == "ModoControle"),
                Valor = 6f
            });

            //Definir freio
            AdicionarComandoNaFila(new OIDComandoModel
            {
                Endereco = Addr,
                AguardaResposta = false,
                TimeoutResposta = 50,
                Get = false,
                Parametro = Parametros.First(x => x.Chave == "ControleCorrenteFreio"),
                Valor = 3f //3A
            });

            //Definir modo de controle
            AdicionarComandoNaFila(new OIDComandoModel
            {
                Endereco = Addr,
                AguardaResposta = false,
                TimeoutResposta = 50,
                Get = false,
                Parametro = Parametros.First(x => x.Chave == "ModoControle"),
                Valor = 1f
            });

            //Setar velocidade para 0 (segurança)
            AdicionarComandoNaFila(new OIDComandoModel
            {
                Endereco = Addr,
                AguardaResposta = false,
                TimeoutResposta = 50,
                Get = false,
                Parametro = Parametros.First(x => x.Chave == "ControleVelocidade"),
                Valor = 0
            });

            //Setar corrente de torque máximo
            AdicionarComandoNaFila(new OIDComandoModel
            {
                Endereco = Addr,
                AguardaResposta = false,
                TimeoutResposta = 50,
                Get = false,
                Parametro = Parametros.First(x => x.Chave == "CorrenteTorqueMaximo"),
                Valor = Modulo.MovMotor.CorrenteTorqueMaximo
            });

            //Setar rampa de subida de velocidade
            AdicionarComandoNaFila(new OIDComandoModel
            {
                Endereco = Addr,
                AguardaResposta = false,
                TimeoutResposta = 50,
                Get = false,
                Parametro = Parametros.First(x => x.Chave == "RampaSubidaVelocidade"),
                Valor = Modulo.MovMotor.Rampa
            });

            //Setar rampa de descida de velocidade
            AdicionarComandoNaFila(new OIDComandoModel
            {
                Endereco = Addr,
                AguardaResposta = false,
                TimeoutResposta = 50,
                Get = false,
                Parametro = Parametros.First(x => x.Chave == "RampaDescidaVelocidade"),
                Valor = Modulo.MovMotor.Rampa
            });

            // Configurado is set as soon as the writes are queued, before any is sent, so later
            // probes do not queue the setup again even if a write fails. First always finds an
            // entry because DefinirDispositivo calls this only when one exists for Addr.
            DadosLeitura.Where(x => x.EnderecoTx == Addr).First().Configurado = true;
        }
        /// <summary>
        /// Turns a reply into cached bytes for the command's register, updating both the shared
        /// Parametros entry and this address's DadosLeitura entry. It returns whether the command
        /// counts as answered. Values are kept as raw big-endian bytes; Escala is stored next to
        /// them but not applied here.
        /// </summary>
        public static bool DecifrarResposta(byte[] resposta, OIDComandoModel Comando)
        {
            var Addr = Comando.Endereco;
            try
            {
                var Parametro = Comando.Parametro;
                // A null reply is logged as an empty RX line, so logging does not throw before the
                // null check below.
                RegisrarComandosComunicacao(Addr, $"RX: - {BitConverter.ToString(resposta ?? new byte[] { }).Replace("-", " ")}");
                var OIDDados = DadosLeitura.FirstOrDefault(x => x.EnderecoTx == Addr);
                if (OIDDados == null)
                {
                    // The first decode for an address creates its entry already holding this
                    // register, so the register lookup that follows finds it.
                    OIDDados = new OID485Model
                    {
                        EnderecoTx = Addr,
                        UltimoComandoRecebido = DateTime.MinValue,
                        parametros = new List<OIDParametrosRequisitar> {
                            new OIDParametrosRequisitar
                            {
                                Registro = Parametro.Registro,
                                Escala = Parametro.Escala,
                                Valor = null
                            }
                        }
                    };
                    DadosLeitura.Add(OIDDados);
                }
                // A register seen for the first time on a known address is appended with the
                // catalogue's Escala and a null Valor until a value is decoded.
                var ParametroDados = OIDDados.parametros.FirstOrDefault(x => x.Registro == Parametro.Registro);
                if (ParametroDados == null)
                {
                    ParametroDados = new OIDParametrosRequisitar
                    {
                        Registro = Parametro.Registro,
                        Escala = Parametro.Escala,
                        Valor = null
                    };
                    OIDDados.parametros.Add(ParametroDados);
                }

                // Commands that expect no reply are treated as answered without reading resposta,
                // and UltimoComandoRecebido is not updated.
                if (!Comando.AguardaResposta)
                {
                    if (!Comando.Get) // Comando de setar
                    {
                        // Caches the value that was sent as a big-endian 16-bit value. For
                        // example, Valor 6 casts to 6, BitConverter gives 06 00 on a little-endian
                        // machine, and Reverse yields 00 06. The cast drops any fraction, and only
                        // two bytes are kept, even for two-register parameters.
                        byte[] ByteArrayFloat = BitConverter.GetBytes((UInt16)Comando.Valor).Reverse().ToArray();
                        Parametro.Valor = ByteArrayFloat;
                        ParametroDados.Valor = ByteArrayFloat;
                    }
                    return true;
                }
                // From here on the command expects a reply. A null or empty one counts as
                // unanswered, and the caller logs the timeout.
                if (resposta == null || resposta.Length == 0)
                {
                    return false;
                }
                // Frames of three bytes or fewer fall through to the invalid-reply log. So does
                // any function code other than 3, 4, 6 or 16, including Modbus exception replies,
                // which set the code's high bit.
                if (resposta.Length > 3)
                {
                    // Read replies: byte 2 is the data byte count and the data follow it. For 01
                    // 04 04 00 00 05 41 the count is 4 and the stored bytes are 00 00 05 41, which
                    // is 1345. Take stops at the end of the frame, so a count larger than the data
                    // yields fewer bytes.
                    if (resposta[1] == 3 || resposta[1] == 4) //obter dados
                    {
                        int dataLength = resposta[2];
                        byte[] ByteArrayFloat = resposta.Skip(3).Take(dataLength).ToArray();
                        Parametro.Valor = ByteArrayFloat;
                        ParametroDados.Valor = ByteArrayFloat;
                        OIDDados.UltimoComandoRecebido = DateTime.Now;
                        return true;
                    }
                    else if (resposta[1] == 6) //comando simples
                    {
                        // Write-single replies echo the register and then the value, so bytes 4
                        // and 5 are the written value: 01 06 17 70 00 01 stores 00 01.
                        byte[] ByteArrayFloat = resposta.Skip(4).Take(2).ToArray();
                        Parametro.Valor = ByteArrayFloat;
                        ParametroDados.Valor = ByteArrayFloat;
                        OIDDados.UltimoComandoRecebido = DateTime.Now;
                        return true;
                    }
                    else if (resposta[1] == 16) //comando simples
                    {
                        // Stores the four bytes after the function code. In a Modbus
                        // write-multiple reply these hold the start register and the register
                        // count, for ControleVelocidade 17 73 00 02.
                        byte[] ByteArrayFloat = resposta.Skip(2).Take(4).ToArray();
                        Parametro.Valor = ByteArrayFloat;
                        ParametroDados.Valor = ByteArrayFloat;
                        OIDDados.UltimoComandoRecebido = DateTime.Now;
                        return true;
                    }
                }
                RegisrarErrosComunicacao(Addr, $"Resposta inválida. {BitConverter.ToString(resposta)}");
                return false;
            }
            catch (Exception)
            {
                // Any exception while decoding is logged and reported as unanswered.
                RegisrarErrosComunicacao(Addr, $"Erro ao decifrar resposta. {BitConverter.ToString(resposta)}");
                return false;
            }
        }
        /// <summary>
        /// Prefixes each line with a millisecond timestamp, the address and the current service IP.
        /// The IP is empty when there is no service, because concatenating null gives empty text.
        /// The error log goes out with "_err.txt" and 50, and the command log below with "_log.txt"
        /// and 1000.
        /// </summary>
        public static void RegisrarErrosComunicacao(byte addr, string mensagem)
        {
            mensagem = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss:fff") + " - Endereço " + addr + " (" + _ethernetService?._ipAddress + "): " + mensagem + Environment.NewLine;
            ErrosComunicacao.Add(mensagem);
            VariaveisOperacao.RegistrarLogDispositivo(ErrosComunicacao, T_Code.Mov, "_err.txt", 50);
        }
        /// <summary>
        /// Uses the same line format for the TX frames logged by EnviarComando and the RX frames
        /// logged by DecifrarResposta.
        /// </summary>
        public static void RegisrarComandosComunicacao(byte addr, string mensagem)
        {
            mensagem = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss:fff") + " - Endereço " + addr + " (" + _ethernetService?._ipAddress + "): " + mensagem + Environment.NewLine;
            ComandosComunicacao.Add(mensagem);
            VariaveisOperacao.RegistrarLogDispositivo(ComandosComunicacao, T_Code.Mov, "_log.txt", 1000);
        }

        #endregion
        #region Filas

        /// <summary>
        /// Runs one pass over the queue unless a probe or an earlier tick still holds
        /// EnvioLiberado. Writes are sent first, then each pending read is followed by another
        /// round of writes. The finally block removes sent commands and releases the flag even when
        /// processing throws.
        /// </summary>
        private static async Task tmrLoopComandos_Tick()
        {
            if (!EnvioLiberado)
            {
                return;
            }
            EnvioLiberado = false;
            // Only an existing, disconnected service is reconnected here. A failed reconnect
            // releases the flag and leaves the work to the next tick.
            if (_ethernetService != null && !_ethernetService.IsConnected)
            {
                if (!await _ethernetService.ReconnectAsync())
                {
                    EnvioLiberado = true;
                    return;
                }
            }
            // Verificar e enviar comandos na fila de comando
            try
            {
                // Writes go out before any read and again after each read. A write queued while
                // reads are running is therefore sent once the current read finishes, not after
                // the whole read list.
                await ProcessarFilaPrioridade();
                List<OIDComandoModel> comandosParaEnviar;
                lock (FilaLock)
                {
                    // Reads come from a snapshot, so reads queued later wait for the next tick.
                    // Unlike writes, a read's Momento only sets its order, not when it becomes
                    // eligible.
                    comandosParaEnviar = FilaComandos
                        .Where(x => !x.Enviado)
                        .Where(x => x.Get)
                        .OrderBy(x => x.Momento).ToList();
                }

                foreach (var Comando in comandosParaEnviar)
                {
                    await EnviarComandoControle(Comando);
                    await ProcessarFilaPrioridade();
                }
            }
            catch (Exception ex)
            {
                RegisrarErrosComunicacao(0, $"Erro ao processar fila de comandos. Erro={ex.Message}");
            }
            finally
            {
                // Remove da fila os comandos já enviados
                lock (FilaLock)
                {
                    // Sent commands are removed whether or not they were answered; only commands
                    // still unsent stay for another tick.
                    FilaComandos.RemoveAll(x => x.Enviado);
                }
                EnvioLiberado = true;
            }
        }
        /// <summary>
        /// The duplicate check compares Valor for exact equality. For example, if the queue has not
        /// been emptied and the cached heartbeat has not changed, the next heartbeat tick computes
        /// the same value and is dropped. Commands already marked Enviado do not block a new one,
        /// even before the loop removes them.
        /// </summary>
        public static void AdicionarComandoNaFila(OIDComandoModel Comando)
        {
            lock (FilaLock)
            {
                // Only one unsent command may exist per address, register, direction and value. A
                // write of another value still goes out after the pending one, as ConfigurarDriver
                // needs for its two control-mode writes (brake, then speed).
                if (!FilaComandos.Any(x => x.Endereco == Comando.Endereco && x.Parametro.Registro == Comando.Parametro.Registro && x.Get == Comando.Get && x.Valor == Comando.Valor && !x.Enviado))
                {
                    FilaComandos.Add(Comando);
                }
            }
        }
        /// <summary>
        /// The command loop calls this while holding EnvioLiberado; it does not check the flag
        /// itself. The first pass takes every unsent write whatever its Momento; later passes apply
        /// the Momento filter.
        /// </summary>
        private static async Task ProcessarFilaPrioridade()
        {
            List<OIDComandoModel> FilaPrioridade = new List<OIDComandoModel>();
            lock (FilaLock)
            {
                FilaPrioridade = FilaComandos
                    .Where(x => !x.Enviado)
                    .Where(x => !x.Get)
                    .OrderBy(x => x.Momento).ToList();
            }
            // Writes are drained until none remain unsent. This includes writes queued while this
            // loop runs, because the list is rebuilt under the lock after each pass. A write that
            // throws is marked unsent again, so it is picked up once its Momento has passed.
            while (FilaPrioridade.Count > 0)
            {
                foreach (var Comando in FilaPrioridade)
                {
                    await EnviarComandoControle(Comando);
                }

                lock (FilaLock)
                {
                    FilaPrioridade = FilaComandos
                    .Where(x => !x.Enviado)
                    .Where(x => x.Momento <= DateTime.Now)
                    .Where(x => !x.Get)
                    .OrderBy(x => x.Momento).ToList();
                }
            }
        }

        #endregion
        #region Timers

        /// <summary>
        /// Queues one heartbeat write for each module whose MovMotor is Inicializado, and the
        /// command loop sends it. With AguardaResposta false, DecifrarResposta records the sent
        /// value under the heartbeat register in that address's parameter list. From then on the
        /// lookup below matches that address's entry.
        /// </summary>
        private static async Task tmrHeartbeat_Tick()
        {
            foreach (var Mod in Variaveis.OperacaoEmAndamento.DispMvd?.Dados?.Modulos)
            {
                if (Mod.MovMotor.Inicializado)
                {
                    var Parametro = Parametros.First(x => x.Chave == "Heartbeat");
                    // Matches only an entry that already holds the heartbeat register. Until the
                    // first heartbeat for an address has been decoded, the value falls back to 0.
                    var valor = DadosLeitura.FirstOrDefault(x => x.EnderecoTx == Mod.MovMotor._EnderecoCAN_Tx && x.parametros.Any(y => y.Registro == Parametro.Registro))?.Heartbeat ?? 0;
                    // Alternates per address: a cached 0, or no matching entry, sends 1, and any
                    // other value sends 0.
                    var novoValor = valor == 0 ? 1 : 0;
                    AdicionarComandoNaFila(new OIDComandoModel
                    {
                        Endereco = Mod.MovMotor._EnderecoCAN_Tx,
                        AguardaResposta = false,
                        TimeoutResposta = 10,
                        Get = false,
                        Parametro = Parametro,
                        Valor = novoValor
                    });
                }
            }
        }

        #endregion
    }
}
