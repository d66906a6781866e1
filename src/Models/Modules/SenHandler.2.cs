/*
 * Decodes received CAN frames into shared operation state. ProcessarMensagem reads the position
 * byte and the component id from DataRx, resolves the id with DetectarComponenteDoID_Num, and
 * branches first on the component code and then on the position. Module, loop-timing and LoRa
 * frames write straight into DispSen data, the LoRa service or VariaveisOperacao.PosicaoBase.
 * Sensor frames are converted by the big-endian helpers and passed as an ordered list to
 * AtualizarDados, which matches entries by index to the component's reading slots. Both lookups
 * scan the same four component lists in the same order, and every frame that completes the switch
 * stamps the response time and notifies DispMvd.
 */
namespace LanveVio.Models.Modules
{
    using LanveVio.Services;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using static LanveVio.Models.Modules.Enums;

    /// <summary>
    /// Apart from Dispositivo, the handler keeps no state of its own. Every decode reads and writes
    /// objects reached through Variaveis and VariaveisOperacao, so the result depends on which
    /// operation is current when a frame arrives.
    /// </summary>
    public class SenHandler : ICanMessageHandler
    {
        public T_Code Dispositivo { get; set; }

        /// <summary>
        /// Reads two bytes as a big-endian signed 16-bit value and divides by 100. The cast to
        /// short is what turns the top bit into a sign. Bytes 0xFF,0x38 form 0xFF38 = 65336, which
        /// as a short is -200, so the method returns -2.0; without the cast it would return 653.36.
        /// The output range is -327.68 to 327.67.
        /// </summary>
        private double ConverterByteParaDouble(byte[] data, int idx)
        {
            int valorInt = (data[idx] << 8) | data[idx + 1];
            short valorShort = (short)valorInt;
            double valorDouble = valorShort / 100.0;
            return valorDouble;
        }

        /// <summary>
        /// Reads four bytes as a big-endian 32-bit value and divides by 100. A set top bit in
        /// data[idx] lands in the int sign bit, so the result is signed. Bytes 0x00,0x00,0x01,0x2C
        /// give 300, which returns 3.0.
        /// </summary>
        private double ConverterBytesParaDouble32(byte[] data, int idx)
        {
            int valorInt = ((int)data[idx] << 24) | ((int)data[idx + 1] << 16) | ((int)data[idx + 2] << 8) | data[idx + 3];
            return valorInt / 100.0;
        }

        private double ConverterValorEscala(byte[] data, int idx, double escala)
        {
            int valorInt = ((int)data[idx] << 8) | data[idx + 1];
            return valorInt * escala;
        }

        /// <summary>
        /// Reads a big-endian unsigned 16-bit value with no scaling; bytes 0x01,0x02 give 258.
        /// </summary>
        private ushort Converter2BytesU16(byte[] data, int idx)
        {
            return (ushort)(((uint)data[idx] << 8) | data[idx + 1]);
        }

        /// <summary>
        /// Reads an unsigned big-endian 16-bit value divided by 100, so unlike
        /// ConverterByteParaDouble it never goes negative. Bytes 0x8C,0xA0 give 36000, which
        /// returns 360.0; the range is 0 to 655.35.
        /// </summary>
        private double ConverterAngle100(byte[] data, int idx)
        {
            ushort valorU16 = (ushort)(((uint)data[idx] << 8) | data[idx + 1]);
            return valorU16 / 100.0;
        }

        /// <summary>
        /// Maps a CAN component id to its component code. The three fixed ids in Variaveis are
        /// checked first, so they win over any configured component with the same id. Otherwise
        /// Sensores, Reles, Sinaleiros and Servos are searched in that order, the first match's
        /// Componente is returned, and sVZO is the fallback. A sVZO result has no case in
        /// ProcessarMensagem, so such frames only reach its trailing updates.
        /// </summary>
        private S_Code DetectarComponenteDoID_Num(int ID_Num)
        {
            if (ID_Num == Variaveis.ID_Num_sMOD) return S_Code.sMOD;
            if (ID_Num == Variaveis.ID_Num_sTOD) return S_Code.sTOD;
            if (ID_Num == Variaveis.ID_Num_sLRA) return S_Code.sLRA;

            var d = Variaveis.OperacaoEmAndamento.DispSen.Dados;
            var s = d.Sensores.FirstOrDefault(x => x.ID_Num == ID_Num);
            var r = d.Reles.FirstOrDefault(x => x.ID_Num == ID_Num);
            var si = d.Sinaleiros.FirstOrDefault(x => x.ID_Num == ID_Num);
            var se = d.Servos.FirstOrDefault(x => x.ID_Num == ID_Num);

            return s?.Componente ?? r?.Componente ?? si?.Componente ?? se?.Componente ?? S_Code.sVZO;
        }

        /// <summary>
        /// Writes a decoded parameter list into the reading slots of the component with id
        /// CompID_Num. The slot list comes from the first of Sensores, Reles, Sinaleiros or Servos
        /// that holds the id. With no match, the list stays empty and nothing is written.
        /// Parametros order matters: entry i goes to the slot whose posicao equals Posicao and
        /// whose indice equals i.
        /// </summary>
        private void AtualizarDados(int CompID_Num, CanMessagePosicaoDados Posicao, S_Code componente, List<object> Parametros)
        {
            var d = Variaveis.OperacaoEmAndamento.DispSen.Dados;
            var s = d.Sensores.FirstOrDefault(x => x.ID_Num == CompID_Num);
            var r = d.Reles.FirstOrDefault(x => x.ID_Num == CompID_Num);
            var si = d.Sinaleiros.FirstOrDefault(x => x.ID_Num == CompID_Num);
            var se = d.Servos.FirstOrDefault(x => x.ID_Num == CompID_Num);

            List<SensorValoresLeituraModel> lista = new List<SensorValoresLeituraModel>();
            if (s != null) lista = s.ValoresLeituras;
            else if (r != null) lista = r.ValoresLeituras;
            else if (si != null) lista = si.ValoresLeituras;
            else if (se != null) lista = se.ValoresLeituras;

            // The bound is the number of slots for this position, so slot indices are expected to
            // run from 0 to n-1. A position with slots indexed 0 and 2 visits only 0 and 1, and
            // slot 2 is not written. The count is recomputed on each pass, but the list is not
            // changed inside the loop.
            for (int idx = 0; idx < lista.Where(x => x.posicao == Posicao).Count(); idx++)
            {
                // Any exception while updating one slot, such as a failed dynamic addition or
                // assignment, is caught and discarded, so the remaining slots are still processed.
                try
                {
                    var item = lista.FirstOrDefault(x => x.posicao == Posicao && x.indice == idx);

                    if (item != null)
                    {
                        // A missing parameter becomes the int -1, so a slot with no matching entry
                        // is set to -1 plus its offset rather than skipped. The dynamic type lets
                        // the addition below use the runtime type of the boxed value.
                        dynamic dParam = Parametros.Count > idx ? Parametros[idx] : -1;

                        // Only numeric values get the slot's offset added. Bool states and enum
                        // values such as StatusLED or Estado are not in this list and are stored
                        // unchanged. For example, a temperature of 23.5 with an offset of -0.5 is
                        // stored as 23.0.
                        if (dParam is sbyte || dParam is byte || dParam is short || dParam is ushort || dParam is int || dParam is uint || dParam is long || dParam is ulong || dParam is float || dParam is double || dParam is decimal)
                        {
                            dParam += item.offset;
                            item.atual.valor = dParam;
                        }
                        else
                        {
                            item.atual.valor = dParam;
                        }

                        // Status frames also copy the value into Inicializado on every component
                        // that matched the id, not only the one whose slot list was used. For
                        // status frames this value is the bool from data[2] == 1.
                        if (Posicao == CanMessagePosicaoDados.Status)
                        {
                            if (s != null) s.Inicializado = dParam;
                            if (r != null) r.Inicializado = dParam;
                            if (si != null) si.Inicializado = dParam;
                            if (se != null) se.Inicializado = dParam;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Handles one CAN frame. DataRx[0] selects the data position, DataRx[1] is the component
        /// id, and payload fields start at index 2. A component and position pair without a case
        /// does nothing inside the switch. DataRx length is not checked, so a frame shorter than
        /// the bytes a branch reads throws here, outside AtualizarDados's catch, and the trailing
        /// timestamp and DispMvd update are skipped.
        /// </summary>
        public void ProcessarMensagem(CanMessage mensagem)
        {
            var posMsg = (CanMessagePosicaoDados)mensagem.DataRx[0];
            // The id is a single byte, so only ids 0 to 255 can be addressed; it is widened to int
            // for the lookups.
            var idComp = mensagem.DataRx[1];
            var data = mensagem.DataRx;
            var comp = DetectarComponenteDoID_Num(idComp);
            // Here s is the shared DispSen data object, not a sensor; the sMOD, sTOD and final
            // timestamp writes all go through it.
            var s = Variaveis.OperacaoEmAndamento.DispSen.Dados;

            switch (comp)
            {
                // Module status frame: data[2] is the device code, data[3] equal to 1 means the
                // device was found, and data[4] is the version byte.
                case S_Code.sMOD:
                    {
                        switch (posMsg)
                        {
                            case CanMessagePosicaoDados.Status:
                                {
                                    var dispositivo = (T_Code)data[2];
                                    var encontrado = data[3] == 1;
                                    var versao = data[4];
                                    s.DadosLeitura.Conectado = encontrado;
                                    s.DadosLeitura.Dispositivo = dispositivo;
                                    s.DadosLeitura.Versao = versao;
                                }
                                break;
                        }
                    }
                    break;
                case S_Code.sLRA:
                    {
                        // The LoRa service and its parameter object are read from DispSen data
                        // once per frame and used by the branches below.
                        var lora = s.loRaService;
                        var loraParams = lora.ParametrosGet;
                        switch (posMsg)
                        {
                            case CanMessagePosicaoDados.Status:
                                {
                                    // Bytes 2 and 3 are flags; any value other than 1 counts as
                                    // false.
                                    var conectado = data[2] == 1;
                                    var configurado = data[3] == 1;
                                    lora.Conectado = conectado;
                                    lora.Configurado = configurado;
                                }
                                break;
                            case CanMessagePosicaoDados.Dados1:
                                {
                                    // Dados1 carries the radio configuration in bytes 2 to 6. In
                                    // order, these are the address, a register holding baud and
                                    // air rate, a register holding packet size and power, the
                                    // channel, and a register holding tranMode and worCycle.
                                    var address = data[2];
                                    var reg2 = data[3];
                                    // baudRate, packetSize and tranMode keep their bits at the
                                    // register positions, while airRate is shifted down. For
                                    // example, reg2 0xE4 gives baudRate 0xE0 and airRate 0x04 >> 2
                                    // = 1.
                                    var baudRate = (byte)(reg2 & 0b1110_0000);
                                    var airRate = (byte)((reg2 & 0b0001_1100) >> 2);
                                    var reg4 = data[4];
                                    var packetSize = (byte)(reg4 & 0b1100_0000);
                                    var power = (byte)(reg4 & 0b0000_0011);

                                    var channel = data[5];
                                    var reg7 = data[6];
                                    var tranMode = (byte)(reg7 & 0b0100_0000);
                                    // For example, reg7 0x47 gives tranMode 0x40 and worCycle 7.
                                    var worCycle = (byte)(reg7 & 0b0000_0111);

                                    loraParams.address = address;
                                    loraParams.baudRate = baudRate;
                                    loraParams.airRate = airRate;
                                    loraParams.packetSize = packetSize;
                                    loraParams.power = power;
                                    loraParams.channel = channel;
                                    loraParams.worCycle = worCycle;
                                    loraParams.tranMode = tranMode;
                                    // UltimaLeitura records the local time of this configuration
                                    // read.
                                    loraParams.UltimaLeitura = DateTime.Now;
                                }                                
                                break;
                            // Any other position byte is reinterpreted as a LoRa data kind, so
                            // these kinds share one byte value space with CanMessagePosicaoDados.
                            // A kind whose value equals Status or Dados1 is taken by the cases
                            // above and never reaches this switch.
                            default:
                                {
                                    var posDados = (LoRaEspService.DadosLoRaParse)posMsg;
                                    switch (posDados)
                                    {
                                        case LoRaEspService.DadosLoRaParse.ComandoControle:
                                            {
                                                // Joystick command layout: key in data[2], speed
                                                // percent in data[3], movement type in data[4],
                                                // angle in data[5] and device code in data[6];
                                                // data[7] equal to 1 sets Emergencia. The angle and
                                                // percent are single bytes, so each is limited to 0
                                                // to 255.
                                                var tecla = (BotoesJoystick)data[2];
                                                var pc = data[3];
                                                var tipo = (TipoMovimentoDirecional)data[4];
                                                var ang = data[5];
                                                var dpt = (T_Code)data[6];

                                                var ncmd = new OperacaoComandoBaseModel
                                                {
                                                    Momento = DateTime.Now,
                                                    Tecla = tecla,
                                                    Controle = new OperacaoComandoBaseControleModel
                                                    {
                                                        AnguloSP = ang,
                                                        PercentualVelocidadeSP = pc,
                                                        TipoMovimentoDirecional = tipo,
                                                    },
                                                    Emergencia = data[7] == 1,
                                                    Dispositivo = dpt,
                                                };

                                                // The built command is handed straight to the
                                                // running operation; the handler keeps no reference
                                                // to it.
                                                Variaveis.OperacaoEmAndamento.ExecutaComandoDaBase(ncmd);
                                            }
                                            break;
                                        case LoRaEspService.DadosLoRaParse.DadosLivre:
                                            {
                                                // The whole frame, including the two header bytes,
                                                // is logged, stored in Data and rendered into
                                                // Mensagem.
                                                Console.WriteLine("[LRA] Dados livres LORA recebidos da base: " + FuncoesGlobais.ConverterComandoBytesParaTexto(data));
                                                // The channel and sender come from the stored base
                                                // parameters, and the recipient from this radio's
                                                // own address, not from the frame. Mensagem uses "X"
                                                // without padding, so bytes 0x05,0x0A,0x10 become
                                                // "5A10". Byte boundaries therefore cannot be read
                                                // back from the text, only from Data.
                                                Variaveis.LoraService.MensagensRecebidasAvulsas.Add(new LoRaMensagemModel()
                                                {
                                                    Lido = false,
                                                    Momento = DateTime.Now,
                                                    channel = Variaveis.LoraBaseParametros.channel,
                                                    Remetente = Variaveis.LoraBaseParametros.address,
                                                    Destinatario = Variaveis.LoraService.ParametrosGet.address,
                                                    Data = data,
                                                    Mensagem = string.Join("", data.Select(x => x.ToString("X")))
                                                });
                                            }
                                            break;
                                        case LoRaEspService.DadosLoRaParse.GpsQualidade:
                                            {
                                                // Base GPS quality frame: an init flag, the
                                                // correction type and the satellite count, then the
                                                // horizontal precision, which LoRaSerializer decodes
                                                // from offset 5.
                                                var ini = data[2] == 1;
                                                var correcao = (TiposCorrecaoGPS)data[3];
                                                var satelites = data[4];
                                                var precisao = LoRaSerializer.DescompactarDecimal(data, 5);

                                                // Each GPS branch updates only its own fields of
                                                // PosicaoBase plus Momento. A full base position is
                                                // therefore built from several frames, and Momento
                                                // reflects the latest of them.
                                                VariaveisOperacao.PosicaoBase.Inicializado = ini;
                                                VariaveisOperacao.PosicaoBase.QualidadeFix = correcao;
                                                VariaveisOperacao.PosicaoBase.NumeroSatelites = satelites;
                                                VariaveisOperacao.PosicaoBase.PrecisaoHorizontal = precisao;
                                                VariaveisOperacao.PosicaoBase.Momento = DateTime.Now;
                                            }
                                            break;
                                        case LoRaEspService.DadosLoRaParse.GpsLatitude:
                                            {
                                                // The coordinate is decoded from a copy of the frame
                                                // starting at byte 2. Latitude and longitude use the
                                                // same decoder and differ only in the target field.
                                                var val = LoRaSerializer.DescompactarCoordenada(data.Skip(2).ToArray());
                                                VariaveisOperacao.PosicaoBase.Latitude = val;
                                                VariaveisOperacao.PosicaoBase.Momento = DateTime.Now;
                                            }
                                            break;
                                        case LoRaEspService.DadosLoRaParse.GpsLongitude:
                                            {
                                                var val = LoRaSerializer.DescompactarCoordenada(data.Skip(2).ToArray());
                                                VariaveisOperacao.PosicaoBase.Longitude = val;
                                                VariaveisOperacao.PosicaoBase.Momento = DateTime.Now;
                                            }
                                            break;
                                        case LoRaEspService.DadosLoRaParse.GpsGerais:
                                            {
                                                // Altitude, speed and heading are decoded from
                                                // offsets 2, 4 and 6 of the same frame.
                                                var alt = LoRaSerializer.DescompactarDecimal(data, 2);
                                                var vel = LoRaSerializer.DescompactarDecimal(data, 4);
                                                var ang = LoRaSerializer.DescompactarDecimal(data, 6);
                                                VariaveisOperacao.PosicaoBase.Altitude = alt;
                                                VariaveisOperacao.PosicaoBase.Velocidade = vel;
                                                VariaveisOperacao.PosicaoBase.OrientacaoReal = ang;
                                                VariaveisOperacao.PosicaoBase.Momento = DateTime.Now;
                                            }
                                            break;
                                    }

                                    // This runs after every LoRa data kind, including values no
                                    // case matches, so any such frame counts as received data.
                                    // UltimoRxDados is a monotonic time in seconds from Stopwatch
                                    // ticks; for example, 1,000,000,000 ticks at a 10 MHz
                                    // frequency give 100.0. _ultimoRxDados holds the UTC
                                    // wall-clock time of the same moment.
                                    Variaveis.LoraService.UltimoRxDados = (double)Stopwatch.GetTimestamp() / Stopwatch.Frequency;
                                    Variaveis.LoraService._ultimoRxDados = DateTime.UtcNow;
                                }
                                break;
                        }
                    }
                    break;
                case S_Code.sTOD:
                    {
                        switch (posMsg)
                        {
                            // ConverterByteParaDouble divides by 100 and this line multiplies
                            // back, so the result is the raw signed 16-bit value. Convert.ToInt32
                            // rounds to nearest, which removes floating error: raw 29 gives
                            // 28.999999999999996 before rounding and 29 after.
                            case CanMessagePosicaoDados.DadosAll:
                                {
                                    var latenciax = ConverterByteParaDouble(data, 2) * 100;
                                    var latencia = Convert.ToInt32(latenciax);
                                    s.DadosLeitura.LatenciaLoop = latencia;
                                }
                                break;
                        }
                    }
                    break;
                case S_Code.sNTC:
                    {
                        switch (posMsg)
                        {
                            // Status frames for every sensor type carry one flag in data[2].
                            // AtualizarDados stores it in status slot 0 and in Inicializado.
                            case CanMessagePosicaoDados.Status:
                                {
                                    var estado = data[2] == 1;
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { estado });
                                }
                                break;
                            case CanMessagePosicaoDados.Dados1:
                                {
                                    // Temperature is sent in hundredths, so raw 2350 gives 23.5.
                                    var temperatura = ConverterByteParaDouble(data, 2);
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { temperatura });
                                }
                                break;
                        }
                    }
                    break;
                case S_Code.sCOR:
                    {
                        switch (posMsg)
                        {
                            case CanMessagePosicaoDados.Status:
                                {
                                    var estado = data[2] == 1;
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { estado });
                                }
                                break;
                            case CanMessagePosicaoDados.Dados1:
                                {
                                    // Three signed 16-bit channels sit in bytes 2 to 7. CH1 and
                                    // CH2 are multiplied by 1000 after the division by 100, so raw
                                    // 125 becomes 1.25 and then 1250.0.
                                    var CH0_PERC = ConverterByteParaDouble(data, 2);
                                    var CH1_MAMPS = ConverterByteParaDouble(data, 4) * 1000.0;
                                    var CH2_MAMPS = ConverterByteParaDouble(data, 6) * 1000.0;
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { CH0_PERC, CH1_MAMPS, CH2_MAMPS });
                                }
                                break;
                            case CanMessagePosicaoDados.Dados2:
                                {
                                    var CH3_MAMPS = ConverterByteParaDouble(data, 2) * 1000.0;
                                    // CH4 keeps the value divided by 100, while CH5 is multiplied
                                    // by 100 again, which restores the raw count up to floating
                                    // rounding: raw 42 gives about 42.0.
                                    var CH4_HZ = ConverterByteParaDouble(data, 4) * 1.0;
                                    var CH5_PERC = ConverterByteParaDouble(data, 6) * 100.0;
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { CH3_MAMPS, CH4_HZ, CH5_PERC });
                                }
                                break;
                        }
                    }
                    break;
                case S_Code.sLED:
                    {
                        switch (posMsg)
                        {
                            case CanMessagePosicaoDados.Status:
                                {
                                    var estado = data[2] == 1;
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { estado });
                                }
                                break;
                            case CanMessagePosicaoDados.Dados1:
                                {
                                    // LED states are enum values, so AtualizarDados stores them
                                    // without adding an offset.
                                    var LED_RUN = (StatusLED)data[2];
                                    var LED_ERR = (StatusLED)data[3];
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { LED_RUN, LED_ERR });
                                }
                                break;
                        }
                    }
                    break;
                case S_Code.sRLE:
                    {
                        switch (posMsg)
                        {
                            case CanMessagePosicaoDados.Status:
                                {
                                    var estado = data[2] == 1;
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { estado });
                                }
                                break;
                            case CanMessagePosicaoDados.Dados1:
                                {
                                    // The relay state is an Estado enum value and is stored as is,
                                    // with no offset.
                                    var estadoRele = (Estado)data[2];
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { estadoRele });
                                }
                                break;
                        }
                    }
                    break;
                case S_Code.sFRO:
                    {
                        switch (posMsg)
                        {
                            case CanMessagePosicaoDados.Status:
                                {
                                    var estado = data[2] == 1;
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { estado });
                                }
                                break;
                            case CanMessagePosicaoDados.Dados1:
                                {
                                    // A count from 0 to 255; as an int it is numeric, so
                                    // AtualizarDados adds the slot offset to it.
                                    int qnt = data[2];
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { qnt });
                                }
                                break;
                        }
                    }
                    break;
                case S_Code.sIMU:
                    {
                        switch (posMsg)
                        {
                            case CanMessagePosicaoDados.Status:
                                {
                                    var estado = data[2] == 1;
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { estado });
                                }
                                break;
                            case CanMessagePosicaoDados.Dados1:
                                {
                                    // IMU frames Dados1 to Dados5 each carry three signed 16-bit
                                    // axes at bytes 2, 4 and 6, all in hundredths, so each axis
                                    // spans -327.68 to 327.67.
                                    var AccelX = ConverterByteParaDouble(data, 2);
                                    var AccelY = ConverterByteParaDouble(data, 4);
                                    var AccelZ = ConverterByteParaDouble(data, 6);
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { AccelX, AccelY, AccelZ });
                                }
                                break;
                            case CanMessagePosicaoDados.Dados2:
                                {
                                    var GyroX = ConverterByteParaDouble(data, 2);
                                    var GyroY = ConverterByteParaDouble(data, 4);
                                    var GyroZ = ConverterByteParaDouble(data, 6);
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { GyroX, GyroY, GyroZ });
                                }
                                break;
                            case CanMessagePosicaoDados.Dados3:
                                {
                                    var GyroMX = ConverterByteParaDouble(data, 2);
                                    var GyroMY = ConverterByteParaDouble(data, 4);
                                    var GyroMZ = ConverterByteParaDouble(data, 6);
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { GyroMX, GyroMY, GyroMZ });
                                }
                                break;
                            case CanMessagePosicaoDados.Dados4:
                                {
                                    var Angulo_X = ConverterByteParaDouble(data, 2);
                                    var Angulo_Y = ConverterByteParaDouble(data, 4);
                                    var Angulo_Z = ConverterByteParaDouble(data, 6);
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { Angulo_X, Angulo_Y, Angulo_Z });
                                }
                                break;
                            case CanMessagePosicaoDados.Dados5:
                                {
                                    var Euler_X = ConverterByteParaDouble(data, 2);
                                    var Euler_Y = ConverterByteParaDouble(data, 4);
                                    var Euler_Z = ConverterByteParaDouble(data, 6);
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { Euler_X, Euler_Y, Euler_Z });
                                }
                                break;
                        }
                    }
                    break;
                case S_Code.sGAS:
                    {
                        switch (posMsg)
                        {
                            case CanMessagePosicaoDados.Status:
                                {
                                    var estado = data[2] == 1;
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { estado });
                                }
                                break;
                            case CanMessagePosicaoDados.Dados1:
                                {
                                    // Concentration uses the four-byte converter over bytes 2 to
                                    // 5, which gives a signed range up to 21,474,836.47.
                                    var concentracao = ConverterBytesParaDouble32(data, 2);
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { concentracao });
                                }
                                break;
                        }
                    }
                    break;
                case S_Code.sSHT:
                    {
                        switch (posMsg)
                        {
                            case CanMessagePosicaoDados.Status:
                                {
                                    var estado = data[2] == 1;
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { estado });
                                }
                                break;
                            case CanMessagePosicaoDados.Dados1:
                                {
                                    var temperatura = ConverterByteParaDouble(data, 2);
                                    var humadade = ConverterByteParaDouble(data, 4);
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { temperatura, humadade });
                                }
                                break;
                        }
                    }
                    break;
                case S_Code.sLUZ:
                    {
                        switch (posMsg)
                        {
                            case CanMessagePosicaoDados.Status:
                                {
                                    var estado = data[2] == 1;
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { estado });
                                }
                                break;
                            case CanMessagePosicaoDados.Dados1:
                                {
                                    // Uses the same 32-bit layout in bytes 2 to 5 as the gas
                                    // reading.
                                    var concentracao = ConverterBytesParaDouble32(data, 2);
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { concentracao });
                                }
                                break;
                        }
                    }
                    break;
                case S_Code.sIUV:
                    {
                        switch (posMsg)
                        {
                            case CanMessagePosicaoDados.Status:
                                {
                                    var estado = data[2] == 1;
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { estado });
                                }
                                break;
                            case CanMessagePosicaoDados.Dados1:
                                {
                                    var uv = ConverterByteParaDouble(data, 2);
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { uv });
                                }
                                break;
                        }
                    }
                    break;
                case S_Code.sQAR:
                    {
                        switch (posMsg)
                        {
                            case CanMessagePosicaoDados.Status:
                                {
                                    var estado = data[2] == 1;
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { estado });
                                }
                                break;
                            case CanMessagePosicaoDados.Dados1:
                                {
                                    var temperatura = ConverterByteParaDouble(data, 2);
                                    var humadade = ConverterByteParaDouble(data, 4);
                                    // Air-quality frame Dados1 adds a raw status byte in data[6],
                                    // passed as an int with no scaling, so it still receives the
                                    // slot offset.
                                    int status = data[6];
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { temperatura, humadade, status });
                                }
                                break;
                            case CanMessagePosicaoDados.Dados2:
                                {
                                    // The second air-quality frame carries two signed values in
                                    // hundredths, in bytes 2 to 5.
                                    var co2e = ConverterByteParaDouble(data, 2);
                                    var tvoc = ConverterByteParaDouble(data, 4);
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { co2e, tvoc });
                                }
                                break;
                        }
                    }
                    break;
                case S_Code.sCHV:
                    {
                        switch (posMsg)
                        {
                            case CanMessagePosicaoDados.Status:
                                {
                                    var estado = data[2] == 1;
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { estado });
                                }
                                break;
                            case CanMessagePosicaoDados.Dados1:
                                {
                                    var concentracao = ConverterByteParaDouble(data, 2);
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { concentracao });
                                }
                                break;
                        }
                    }
                    break;
                case S_Code.sMAG:
                    {
                        switch (posMsg)
                        {
                            case CanMessagePosicaoDados.Status:
                                {
                                    var estado = data[2] == 1;
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { estado });
                                }
                                break;
                            case CanMessagePosicaoDados.Dados1:
                                {
                                    // mag_q is an unscaled unsigned 16-bit value, and mag_angle is
                                    // an unsigned angle in hundredths: bytes 0x46,0x50 at
                                    // positions 4 and 5 give 18000, which becomes 180.0.
                                    var mag_q = Converter2BytesU16(data, 2);
                                    var mag_angle = ConverterAngle100(data, 4);
                                    AtualizarDados(idComp, posMsg, comp, new List<object>() { mag_q, mag_angle });
                                }
                                break;
                        }
                    }
                    break;
            }

            // This runs for every frame that gets through the switch, including unknown components
            // and unhandled positions, so the response time advances even when nothing was
            // decoded. DispMvd then receives the resolved code and the raw id, with sVZO included.
            s.DadosLeitura.UltimoComandoRespondido = DateTime.Now;
            Variaveis.OperacaoEmAndamento.DispMvd.Dados.AtualizarDadosSensoresExternos(comp, idComp);
        }
    }
}
