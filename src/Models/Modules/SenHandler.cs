/*
 * Decodes CAN frames from the sensing module and writes the results into the shared state of the
 * running operation. ProcessarMensagem reads byte 0 as the data position and byte 1 as a component
 * ID, and resolves the ID to a component kind with DetectarComponenteDoID_Num. It then decodes the
 * payload from byte 2 onward according to kind and position. Readings for sensors, relays, signal
 * lights and servos go through AtualizarDados, which matches parameters to reading slots by
 * position and index. Module status, loop latency, LoRa radio state, base GPS position and remote
 * control commands are written directly, and each frame that decodes without throwing ends by
 * stamping the time of the last answered command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LanveVio.Services;

namespace LanveVio.Models.Modules
{
    /// <summary>
    /// Holds no state of its own apart from Dispositivo. Every read and write goes through
    /// Variaveis.OperacaoEmAndamento.DispSen.Dados or VariaveisOperacao.PosicaoBase, so those must
    /// exist before the first frame arrives, or the member accesses throw.
    /// </summary>
    public class SenHandler : ICanMessageHandler
    {
        /// <summary>
        /// Device code this handler reports, preset to Sen and writable by callers.
        /// </summary>
        public Enums.T_Code Dispositivo { get; set; } = Enums.T_Code.Sen;

        // ============ CONVERSÕES DE BYTES ============
        private double ConverterByteParaDouble(byte[] data, int idx)
        {
            // Reads two bytes big-endian and reinterprets them as a signed 16-bit value before
            // dividing by 100, so results range from -327.68 to 327.67. Example: 0x09,0xC4 is
            // 2500, giving 25.00; 0xFF,0x38 is 65336, which the short cast turns into -200, giving
            // -2.00. The method needs idx+1 to lie inside the array.
            int intValue = (data[idx] << 8 | data[idx + 1]);
            short shortValue = (short)intValue;
            return shortValue / 100d;
        }

        /// <summary>
        /// Big-endian 32-bit read divided by 100. A first byte of 0x80 or more lands in the int
        /// sign bit, so the result is negative. Example: 0x00,0x01,0x86,0xA0 is 100000, giving
        /// 1000.00. Four bytes from idx must exist.
        /// </summary>
        private double ConverterBytesParaDouble32(byte[] data, int idx)
        {
            int intValue = (data[idx] << 24 | data[idx + 1] << 16 | data[idx + 2] << 8 | data[idx + 3]);
            return (intValue / 100d);
        }

        /// <summary>
        /// Big-endian 16-bit read with no sign cast, so the raw value stays between 0 and 65535
        /// before scaling. Example: 0x01,0xF4 is 500, and with escala 0.1 the result is 50.0.
        /// </summary>
        private double ConverterValorEscala(byte[] data, int idx, double escala)
        {
            int intValue = (data[idx] << 8 | data[idx + 1]);
            return intValue * escala;
        }

        // ============ DETECÇÃO DE COMPONENTE POR ID_NUM ============
        private Enums.S_Code DetectarComponenteDoID_Num(int ID_Num)
        {
            // Comandos globais
            if (ID_Num == Variaveis.ID_Num_sMOD)
                return Enums.S_Code.sMOD;
            if (ID_Num == Variaveis.ID_Num_sTOD)
                return Enums.S_Code.sTOD;
            if (ID_Num == Variaveis.ID_Num_sLRA)
                return Enums.S_Code.sLRA;

            // The lists below are reached only when none of the three module-wide IDs matched, so
            // those IDs take precedence over any component that shares them. The lists are then
            // searched in the order sensors, relays, signal lights, servos, and the Componente of
            // the first match is returned.
            SensoriamentoModel m_Dados = Variaveis.OperacaoEmAndamento.DispSen.Dados;

            // Procura em todas as listas de sensores
            var sensor = m_Dados.Sensores.FirstOrDefault(x => x.ID_Num == ID_Num);
            if (sensor != null)
                return sensor.Componente;

            var rele = m_Dados.Reles.FirstOrDefault(x => x.ID_Num == ID_Num);
            if (rele != null)
                return rele.Componente;

            var sinaleiro = m_Dados.Sinaleiros.FirstOrDefault(x => x.ID_Num == ID_Num);
            if (sinaleiro != null)
                return sinaleiro.Componente;

            var servo = m_Dados.Servos.FirstOrDefault(x => x.ID_Num == ID_Num);
            // An ID found in no list yields sVZO. ProcessarMensagem has no case for sVZO, so such
            // a frame only refreshes the last-answered timestamp.
            if (servo != null)
                return servo.Componente;

            // ID_Num não encontrado
            return Enums.S_Code.sVZO; // Retorna "vazio"
        }

        /// <summary>
        /// Copies a decoded parameter list into the reading slots of the component whose ID_Num
        /// matches. Parameters[i] goes to the slot whose posicao equals Posicao and whose indice
        /// equals i. Numeric values get that slot's offset added before being stored in
        /// atual.valor.
        /// </summary>
        private void AtualizarDados(int CompID_Num, CanMessagePosicaoDados Posicao, Enums.S_Code componente, List<object> Parametros)
        {
            SensoriamentoModel m_Dados = Variaveis.OperacaoEmAndamento.DispSen.Dados;

            // Busca o dispositivo específico
            var sensor = m_Dados.Sensores.FirstOrDefault(x => x.ID_Num == CompID_Num);
            var rele = m_Dados.Reles.FirstOrDefault(x => x.ID_Num == CompID_Num);
            var sinaleiro = m_Dados.Sinaleiros.FirstOrDefault(x => x.ID_Num == CompID_Num);
            var servo = m_Dados.Servos.FirstOrDefault(x => x.ID_Num == CompID_Num);

            // Starts empty, so an ID that matches no component gives the loop zero iterations and
            // changes nothing.
            List<SensorValoresLeituraModel> m_ValoresLeituras = new List<SensorValoresLeituraModel>();

            if (sensor != null)
                m_ValoresLeituras = sensor.ValoresLeituras;
            else if (rele != null)
                m_ValoresLeituras = rele.ValoresLeituras;
            else if (sinaleiro != null)
                m_ValoresLeituras = sinaleiro.ValoresLeituras;
            else if (servo != null)
                m_ValoresLeituras = servo.ValoresLeituras;

            // The bound is the number of slots at this position, recounted on every pass, and each
            // pass looks up the slot whose indice equals the counter. A slot is therefore reached
            // only when the indices at a position run 0, 1, 2 in sequence. Example: two Dados1
            // slots with indice 0 and 1 receive Parametros[0] and Parametros[1].
            for (int idxval = 0; idxval < m_ValoresLeituras.Where(x => x.posicao == Posicao).Count(); idxval++)
            {
                // Each slot is handled inside its own try. An exception in one slot, such as a
                // failed cast below, is swallowed and the loop moves on to the next index.
                try
                {
                    SensorValoresLeituraModel m_ValorLeitura = m_ValoresLeituras.FirstOrDefault(x => x.posicao == Posicao && x.indice == idxval);
                    if (m_ValorLeitura != null)
                    {
                        // Pegar valor do parametro
                        dynamic m_Val = Parametros.Count > idxval ? Parametros[idxval] : -1;

                        // Tratar se for valor numérico e soma Offset
                        if ((m_Val is sbyte) ||
                            (m_Val is byte) ||
                            (m_Val is short) ||
                            (m_Val is ushort) ||
                            (m_Val is int) ||
                            (m_Val is uint) ||
                            (m_Val is long) ||
                            (m_Val is ulong) ||
                            (m_Val is float) ||
                            (m_Val is double) ||
                            (m_Val is decimal))
                        {
                            // m_Val is dynamic, so the addition is bound at run time and the
                            // stored type follows the C# rules for the runtime types of the value
                            // and the offset. Example: a temperature of 25.0 with offset -0.5
                            // stores 24.5. Bools and enums, such as status flags, LED states or
                            // relay states, skip this branch and are stored unchanged.
                            m_Val += m_ValorLeitura.offset;
                            m_ValorLeitura.atual.valor = m_Val;
                        }
                        else
                        {
                            m_ValorLeitura.atual.valor = m_Val;
                        }

                        // Marca como inicializado na resposta de status
                        if (Posicao == CanMessagePosicaoDados.Status)
                        {
                            // Status frames carry the initialised flag as a bool, which was stored
                            // as the reading just above and is copied here into Inicializado of
                            // every matching component. If the value is not a bool, the cast
                            // throws after the reading is already stored, and the catch moves on.
                            if (sensor != null)
                                sensor.Inicializado = (bool)m_Val;
                            if (rele != null)
                                rele.Inicializado = (bool)m_Val;
                            if (sinaleiro != null)
                                sinaleiro.Inicializado = (bool)m_Val;
                            if (servo != null)
                                servo.Inicializado = (bool)m_Val;
                        }
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Runs once per received frame. DataRx[0] is the data position, DataRx[1] is the component
        /// ID, and payload bytes start at index 2. The frame must be long enough for the bytes each
        /// branch reads; the longest branches read up to index 7.
        /// </summary>
        public void ProcessarMensagem(CanMessage mensagem)
        {
            // The first byte is cast straight to CanMessagePosicaoDados. In the LoRa branch,
            // values other than Status and Dados1 are later read again as a different enum.
            CanMessagePosicaoDados m_Posicao = (CanMessagePosicaoDados)mensagem.DataRx[0];
            byte m_CompIdNum = mensagem.DataRx[1];
            byte[] m_DataRx = mensagem.DataRx;

            // m_CompIdNum is a byte, so only IDs from 0 to 255 can be resolved.
            Enums.S_Code compAtual = DetectarComponenteDoID_Num(m_CompIdNum);

            SensoriamentoModel m_Dados = Variaveis.OperacaoEmAndamento.DispSen.Dados;

            // Component kinds with no case here, sVZO among them, leave the switch untouched. The
            // same holds for positions with no case under a kind. Such frames only refresh the
            // timestamp at the end.
            switch (compAtual)
            {
                case Enums.S_Code.sMOD:
                    switch (m_Posicao)
                    {
                        case CanMessagePosicaoDados.Status:
                            Enums.T_Code m_Dispositivo = (Enums.T_Code)m_DataRx[2];
                            // Any byte other than exactly 1 reads as false. Every boolean flag in
                            // this method is decoded with the same == 1 test.
                            bool m_Conectado = m_DataRx[3] == 1;
                            int m_VersaoFirmware = m_DataRx[4];

                            m_Dados.DadosLeitura.Conectado = m_Conectado;
                            m_Dados.DadosLeitura.Dispositivo = m_Dispositivo;
                            m_Dados.DadosLeitura.Versao = m_VersaoFirmware;
                            break;
                    }
                    break;

                case Enums.S_Code.sLRA:
                    // Every frame for this ID ends by setting ParametrosGet.UltimaLeitura after
                    // the inner switch, whatever its position, including positions no inner case
                    // handles.
                    LoRaEspService m_loRaServ = m_Dados.loRaService;
                    switch (m_Posicao)
                    {
                        case CanMessagePosicaoDados.Status:

                            bool m_Conn = m_DataRx[2] == 1;
                            bool m_Cnfg = m_DataRx[3] == 1;
                            Console.WriteLine($"[LRA] Resposta {m_CompIdNum} recebida. Conectado={m_Conn}, Configurado={m_Cnfg}");

                            m_loRaServ.Conectado = m_Conn;
                            m_loRaServ.Configurado = m_Cnfg;
                            break;

                        case CanMessagePosicaoDados.Dados1:

                            byte m_Address = m_DataRx[2];
                            byte m_DataBit = m_DataRx[3];

                            // Baud rate keeps bits 7 to 5 in place without shifting, while air
                            // rate is shifted down by two. Example: 0b01100100 gives BaudRate 0x60
                            // and AirRate 1. The stored values therefore keep their bit positions
                            // rather than being normalised to small numbers.
                            byte m_BaudRate = (byte)(m_DataBit & 0b11100000);
                            byte m_AirRate = (byte)((m_DataBit & 0b00011100) >> 2);

                            byte m_S1 = m_DataRx[4];

                            // Packet size keeps bits 7 and 6 unshifted, and power takes bits 1 and
                            // 0. Example: 0b01000011 gives PacketSize 0x40 and Power 3.
                            byte m_PacketSize = (byte)(m_S1 & 0b11000000);
                            byte m_Power = (byte)(m_S1 & 0b00000011);

                            byte m_Channel = m_DataRx[5];

                            byte m_S3 = m_DataRx[6];

                            // Transmission mode is bit 6 left in place, so it reads as 0 or 0x40;
                            // WOR cycle is the low three bits, 0 to 7. Example: 0b01000101 gives
                            // transMode 0x40 and WorCycle 5.
                            byte m_transMode = (byte)(m_S3 & 0b01000000);
                            byte m_WorCycle = (byte)(m_S3 & 0b00000111);
                            Console.WriteLine($"[LRA] Resposta {m_CompIdNum} recebida. Address={m_Address.ToString("X")}, BaudRate={m_BaudRate.ToString("X")}, AirRate={m_AirRate.ToString("X")},"
                                + $" PacketSize={m_PacketSize.ToString("X")}, Power={m_Power.ToString("X")}, Channel={m_Channel.ToString("X")}, transMode={m_transMode.ToString("X")}, WorCycle={m_WorCycle.ToString("X")}");
                            // The fields are stored exactly as logged above, in their masked but
                            // unshifted form, for readers of ParametrosGet.
                            m_loRaServ.ParametrosGet.address = m_Address;
                            m_loRaServ.ParametrosGet.baudRate = m_BaudRate;
                            m_loRaServ.ParametrosGet.airRate = m_AirRate;
                            m_loRaServ.ParametrosGet.packetSize = m_PacketSize;
                            m_loRaServ.ParametrosGet.power = m_Power;
                            m_loRaServ.ParametrosGet.channel = m_Channel;
                            m_loRaServ.ParametrosGet.worCycle = m_WorCycle;
                            m_loRaServ.ParametrosGet.tranMode = m_transMode;

                            break;

                        default:
                            // A position value that matches none of the cases below is ignored
                            // apart from the UltimaLeitura update.
                            LoRaEspService.DadosLoRaParse m_DadosTipo = (LoRaEspService.DadosLoRaParse)m_Posicao;

                            switch (m_DadosTipo)
                            {
                                case LoRaEspService.DadosLoRaParse.ComandoControle:

                                    // In a remote control frame, byte 2 is a key code, byte 3 the
                                    // speed percent, byte 4 the movement type, byte 5 the angle
                                    // (one byte, so 0 to 255), byte 6 a device code, and byte 7
                                    // the emergency flag, set only when it equals 1.
                                    Keys m_Tecla = (Keys)m_DataRx[2];
                                    int m_VelPerc = m_DataRx[3];
                                    Enums.TipoMovimentoDirecional m_TpmovDir = (Enums.TipoMovimentoDirecional)m_DataRx[4];
                                    int m_AnguloMp = (m_DataRx[5]);
                                    Enums.T_Code m_T_Code = (Enums.T_Code)m_DataRx[6];
                                    bool m_Emergencia = m_DataRx[7] == 1;

                                    OperacaoControleBaseModel m_Comando = new OperacaoControleBaseModel()
                                    {
                                        Momento = DateTime.Now,
                                        Tecla = m_Tecla,
                                        AnguloMP = m_AnguloMp,
                                        Emergencia = m_Emergencia,
                                        PercentualVelocidadeSP = m_VelPerc,
                                        TipoMovimento = m_TpmovDir,
                                        Dispositivo = m_T_Code,
                                    };
                                    // The command is timestamped on arrival and handed straight to
                                    // the running operation. No field of the sensing data is
                                    // updated for it.
                                    Variaveis.OperacaoEmAndamento.ExecutaComandoDaBase(m_Comando);
                                    break;

                                case LoRaEspService.DadosLoRaParse.DadosLivre:
                                    // The whole frame goes to the text converter, including the
                                    // position and ID bytes at indices 0 and 1. The only output is
                                    // a console line.
                                    byte[] m_TextoBytes = m_DataRx;
                                    Console.WriteLine($"[LRA] Dados livres LORA recebidos da base: {FuncoesGlobais.ConverterComandoBytesParaTexto(m_TextoBytes)}");
                                    break;

                                case LoRaEspService.DadosLoRaParse.GpsQualidade:
                                    // Quality frame: the valid flag is at byte 2, the fix type at
                                    // byte 3, the satellite count at byte 4 (0 to 255), and HDOP
                                    // is unpacked from offset 5.
                                    bool m_Valido = m_DataRx[2] == 1;
                                    Enums.TiposCorrecaoGPS m_Fix = (Enums.TiposCorrecaoGPS)m_DataRx[3];
                                    int m_Sat = m_DataRx[4];
                                    double m_HDOP = LoRaSerializer.DescompactarDecimal(m_DataRx, 5);

                                    // Atualiza posição base
                                    VariaveisOperacao.PosicaoBase.Inicializado = m_Valido;
                                    // Each GPS frame updates only its own fields of PosicaoBase
                                    // plus Momento. Quality, latitude, longitude and general data
                                    // can therefore arrive in any order, and Momento reflects
                                    // whichever arrived last.
                                    VariaveisOperacao.PosicaoBase.QualidadeFix = m_Fix;
                                    VariaveisOperacao.PosicaoBase.NumeroSatelites.valor = m_Sat;
                                    VariaveisOperacao.PosicaoBase.PrecisaoHorizontal = m_HDOP;
                                    VariaveisOperacao.PosicaoBase.Momento = DateTime.Now;
                                    break;

                                case LoRaEspService.DadosLoRaParse.GpsLatitude:
                                    // The coordinate decoder receives a copy of the bytes from
                                    // index 2 onward rather than the frame and an offset.
                                    double m_Lat = LoRaSerializer.DescompactarCoordenada(m_DataRx.Skip(2).ToArray());

                                    // Atualiza posição base
                                    VariaveisOperacao.PosicaoBase.Latitude = m_Lat;
                                    VariaveisOperacao.PosicaoBase.Momento = DateTime.Now;
                                    break;

                                case LoRaEspService.DadosLoRaParse.GpsLongitude:
                                    double m_Lon = LoRaSerializer.DescompactarCoordenada(m_DataRx.Skip(2).ToArray());

                                    // Atualiza posição base
                                    VariaveisOperacao.PosicaoBase.Longitude = m_Lon;
                                    VariaveisOperacao.PosicaoBase.Momento = DateTime.Now;
                                    break;

                                case LoRaEspService.DadosLoRaParse.GpsGerais:
                                    // Altitude, speed and heading come from one frame, unpacked at
                                    // offsets 2, 4 and 6.
                                    double m_Altit = LoRaSerializer.DescompactarDecimal(m_DataRx, 2);
                                    double m_Vel = LoRaSerializer.DescompactarDecimal(m_DataRx, 4);
                                    double m_Chead = LoRaSerializer.DescompactarDecimal(m_DataRx, 6);

                                    // Atualiza posição base
                                    VariaveisOperacao.PosicaoBase.Altitude = m_Altit;
                                    VariaveisOperacao.PosicaoBase.Velocidade = m_Vel;
                                    VariaveisOperacao.PosicaoBase.OrientacaoReal = m_Chead;
                                    VariaveisOperacao.PosicaoBase.Momento = DateTime.Now;
                                    break;
                            }
                            break;
                    }
                    // Runs after every LoRa frame, whether or not an inner case handled its
                    // position.
                    m_loRaServ.ParametrosGet.UltimaLeitura = DateTime.Now;
                    break;

                case Enums.S_Code.sTOD:
                    switch (m_Posicao)
                    {
                        case CanMessagePosicaoDados.DadosAll:
                            // Latência
                            double latencia = (ConverterByteParaDouble(m_DataRx, 2) * 100d);
                            m_Dados.DadosLeitura.LatenciaLoop = Convert.ToInt32(latencia);
                            break;
                    }
                    break;

                // sNTC - 2 params: bool + temperatura
                case Enums.S_Code.sNTC:
                    switch (m_Posicao)
                    {
                        case CanMessagePosicaoDados.Status:
                            // Every component kind below decodes its Status frame the same way:
                            // byte 2 == 1, passed to AtualizarDados as one bool parameter for the
                            // slot at index 0.
                            bool m_ntc_inicializado = m_DataRx[2] == 1;
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_ntc_inicializado });
                            break;

                        case CanMessagePosicaoDados.Dados1:
                            // A single signed two-byte temperature divided by 100, for example
                            // 0x09,0xC4 giving 25.00.
                            double m_ntc_temperatura = ConverterByteParaDouble(m_DataRx, 2);
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_ntc_temperatura });
                            break;
                    }
                    break;

                // sCOR - bool + componentes de cor
                case Enums.S_Code.sCOR:
                    switch (m_Posicao)
                    {
                        case CanMessagePosicaoDados.Status:
                            bool m_cor_inicializado = m_DataRx[2] == 1;
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_cor_inicializado });
                            break;

                        case CanMessagePosicaoDados.Dados1:
                            // Scaling differs per channel. Red is raw/100, while green and blue
                            // are raw/100×1000, that is raw×10. Example: a raw 250 gives red 2.5
                            // and green 2500.
                            double m_r = ConverterByteParaDouble(m_DataRx, 2);
                            double m_g = ConverterByteParaDouble(m_DataRx, 4) * 1000d;
                            double m_b = ConverterByteParaDouble(m_DataRx, 6) * 1000d;
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_r, m_g, m_b });
                            break;

                        case CanMessagePosicaoDados.Dados2:
                            // Here the first value is raw×10, the second raw/100, and the third
                            // raw×1, since its /100 is multiplied back by 100. Example: a raw 250
                            // gives 2500, 2.5 and 250.
                            double m_c = ConverterByteParaDouble(m_DataRx, 2) * 1000d;
                            double m_m = ConverterByteParaDouble(m_DataRx, 4);
                            double m_y = ConverterByteParaDouble(m_DataRx, 6) * 100d;
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_c, m_m, m_y });
                            break;
                    }
                    break;

                // sLED - 2 params: bool + enum StatusLED
                case Enums.S_Code.sLED:
                    switch (m_Posicao)
                    {
                        case CanMessagePosicaoDados.Status:
                            bool m_led_inicializado = m_DataRx[2] == 1;
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_led_inicializado });
                            break;

                        case CanMessagePosicaoDados.Dados1:
                            // Two bytes are cast to StatusLED and fill the slots at indices 0 and
                            // 1. Being enums, they are stored without an offset.
                            Enums.StatusLED m_StatusLed01 = (Enums.StatusLED)m_DataRx[2];
                            Enums.StatusLED m_StatusLed02 = (Enums.StatusLED)m_DataRx[3];
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_StatusLed01, m_StatusLed02 });
                            break;
                    }
                    break;

                // sRLE - 2 params: bool + enum Estado
                case Enums.S_Code.sRLE:
                    switch (m_Posicao)
                    {
                        case CanMessagePosicaoDados.Status:
                            bool m_rle_inicializado = m_DataRx[2] == 1;
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_rle_inicializado });
                            break;

                        case CanMessagePosicaoDados.Dados1:
                            // The relay state is cast from one byte to Enums.Estado and stored
                            // without an offset.
                            Enums.Estado m_iEstado = (Enums.Estado)m_DataRx[2];
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_iEstado });
                            break;
                    }
                    break;

                // sFRO - 2 params: bool + int pulsos
                case Enums.S_Code.sFRO:
                    switch (m_Posicao)
                    {
                        case CanMessagePosicaoDados.Status:
                            bool m_fro_inicializado = m_DataRx[2] == 1;
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_fro_inicializado });
                            break;

                        case CanMessagePosicaoDados.Dados1:
                            // The pulse count is a single byte, so it ranges from 0 to 255 before
                            // the slot's offset is added.
                            int m_pulsos = m_DataRx[2];
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_pulsos });
                            break;
                    }
                    break;

                // sIMU - 4-5 params: bool + acelerações + aceleração resultante + status + direção
                case Enums.S_Code.sIMU:
                    switch (m_Posicao)
                    {
                        case CanMessagePosicaoDados.Status:
                            bool m_imu_inicializado = m_DataRx[2] == 1;
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_imu_inicializado });
                            break;

                        // IMU data spans five positions, each carrying three signed values divided
                        // by 100 at offsets 2, 4 and 6. Each position needs slots with indices 0
                        // to 2 for all three values to be stored.
                        case CanMessagePosicaoDados.Dados1:
                            double m_imu_Ax = ConverterByteParaDouble(m_DataRx, 2);
                            double m_imu_Ay = ConverterByteParaDouble(m_DataRx, 4);
                            double m_imu_Az = ConverterByteParaDouble(m_DataRx, 6);
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_imu_Ax, m_imu_Ay, m_imu_Az });
                            break;

                        case CanMessagePosicaoDados.Dados2:
                            double m_imu_Gx = ConverterByteParaDouble(m_DataRx, 2);
                            double m_imu_Gy = ConverterByteParaDouble(m_DataRx, 4);
                            double m_imu_Gz = ConverterByteParaDouble(m_DataRx, 6);
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_imu_Gx, m_imu_Gy, m_imu_Gz });
                            break;

                        case CanMessagePosicaoDados.Dados3:
                            double m_imu_Ar = ConverterByteParaDouble(m_DataRx, 2);
                            double m_imu_Ear = ConverterByteParaDouble(m_DataRx, 4);
                            double m_imu_Dr = ConverterByteParaDouble(m_DataRx, 6);
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_imu_Ar, m_imu_Ear, m_imu_Dr });
                            break;

                        case CanMessagePosicaoDados.Dados4:
                            double m_imu_Dtx = ConverterByteParaDouble(m_DataRx, 2);
                            double m_imu_Dty = ConverterByteParaDouble(m_DataRx, 4);
                            double m_imu_Dtz = ConverterByteParaDouble(m_DataRx, 6);
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_imu_Dtx, m_imu_Dty, m_imu_Dtz });
                            break;

                        case CanMessagePosicaoDados.Dados5:
                            double m_imu_VaAx = ConverterByteParaDouble(m_DataRx, 2);
                            double m_imu_VaAy = ConverterByteParaDouble(m_DataRx, 4);
                            double m_imu_VaAz = ConverterByteParaDouble(m_DataRx, 6);
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_imu_VaAx, m_imu_VaAy, m_imu_VaAz });
                            break;
                    }
                    break;

                // sGAS - 2 params: bool + resistência/concentração
                case Enums.S_Code.sGAS:
                    switch (m_Posicao)
                    {
                        case CanMessagePosicaoDados.Status:
                            bool m_gas_inicializado = m_DataRx[2] == 1;
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_gas_inicializado });
                            break;

                        case CanMessagePosicaoDados.Dados1:
                            // Uses the 32-bit reader on bytes 2 to 5, so concentrations can exceed
                            // the ±327.67 limit of the 16-bit reader.
                            double m_gas_concentracao = ConverterBytesParaDouble32(m_DataRx, 2);
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_gas_concentracao });
                            break;
                    }
                    break;

                // sSHT - 3 params: bool + temperatura + umidade
                case Enums.S_Code.sSHT:
                    switch (m_Posicao)
                    {
                        case CanMessagePosicaoDados.Status:
                            bool m_sht_inicializado = m_DataRx[2] == 1;
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_sht_inicializado });
                            break;

                        case CanMessagePosicaoDados.Dados1:
                            // Temperature and humidity are each two signed bytes divided by 100,
                            // at offsets 2 and 4.
                            double m_sht_Temp = ConverterByteParaDouble(m_DataRx, 2);
                            double m_sht_Umidade = ConverterByteParaDouble(m_DataRx, 4);
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_sht_Temp, m_sht_Umidade });
                            break;
                    }
                    break;

                // sLUZ - 2 params: bool + valor de 32 bits
                case Enums.S_Code.sLUZ:
                    switch (m_Posicao)
                    {
                        case CanMessagePosicaoDados.Status:
                            bool m_luz_inicializado = m_DataRx[2] == 1;
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_luz_inicializado });
                            break;

                        case CanMessagePosicaoDados.Dados1:
                            // Luminosity is read as four bytes from offset 2 and divided by 100.
                            // Example: 0x00,0x01,0x86,0xA0 gives 1000.00.
                            double m_luz_luminosidade = ConverterBytesParaDouble32(m_DataRx, 2);
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_luz_luminosidade });
                            break;
                    }
                    break;

                // sIUV - 2 params: bool + índice UV
                case Enums.S_Code.sIUV:
                    switch (m_Posicao)
                    {
                        case CanMessagePosicaoDados.Status:
                            bool m_iuv_inicializado = m_DataRx[2] == 1;
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_iuv_inicializado });
                            break;

                        case CanMessagePosicaoDados.Dados1:
                            // The UV index is two signed bytes divided by 100, so 0x00,0x96 gives
                            // 1.50.
                            double m_iuv = ConverterByteParaDouble(m_DataRx, 2);
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_iuv });
                            break;
                    }
                    break;

                // sQAR - 2-4 params: bool + PM2.5 + PM10 + Qualidade
                case Enums.S_Code.sQAR:
                    switch (m_Posicao)
                    {
                        case CanMessagePosicaoDados.Status:
                            bool m_qar_inicializado = m_DataRx[2] == 1;
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_qar_inicializado });
                            break;

                        case CanMessagePosicaoDados.Dados1:
                            double m_pm25 = ConverterByteParaDouble(m_DataRx, 2);
                            double m_pm10 = ConverterByteParaDouble(m_DataRx, 4);
                            // The quality byte is passed as an int, so its slot's offset is added
                            // just as for the two particle values.
                            int m_qualidade = m_DataRx[6];
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_pm25, m_pm10, m_qualidade });
                            break;

                        case CanMessagePosicaoDados.Dados2:
                            // Pressure and humidity both go through the 16-bit reader, so each is
                            // limited to ±327.67 before its offset is added.
                            double m_pressao = ConverterByteParaDouble(m_DataRx, 2);
                            double m_umid = ConverterByteParaDouble(m_DataRx, 4);
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_pressao, m_umid });
                            break;
                    }
                    break;

                // sCHV - 2 params: bool + concentração
                case Enums.S_Code.sCHV:
                    switch (m_Posicao)
                    {
                        case CanMessagePosicaoDados.Status:
                            bool m_chv_inicializado = m_DataRx[2] == 1;
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_chv_inicializado });
                            break;

                        case CanMessagePosicaoDados.Dados1:
                            // A single two-byte concentration divided by 100, for the slot at
                            // index 0.
                            double m_chv_concentracao = ConverterByteParaDouble(m_DataRx, 2);
                            AtualizarDados(m_CompIdNum, m_Posicao, compAtual, new List<object> { m_chv_concentracao });
                            break;
                    }
                    break;

                // Comandos sem resposta de valores
                case Enums.S_Code.sSNR:
                // These kinds are resolved but carry no decoded values; their frames only update
                // the timestamp below.
                case Enums.S_Code.sBLD:
                case Enums.S_Code.sCMD:
                case Enums.S_Code.sMVD:
                case Enums.S_Code.sATU:
                case Enums.S_Code.sPOT:
                    break;
            }
            // Set for every frame that reaches this point, including unknown IDs and unhandled
            // positions, so it tracks traffic rather than successful decoding.
            m_Dados.DadosLeitura.UltimoComandoRespondido = DateTime.Now;
        }
    }
}
