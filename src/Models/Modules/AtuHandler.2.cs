/*
 * Decodes incoming CAN frames from an actuator device and writes the results into the shared model
 * at Variaveis.OperacaoEmAndamento.DispAtu.Dados. ProcessarMensagem reads byte 0 as the data
 * position and byte 1 as a component ID, resolves the component type with
 * DetectarComponenteDoID_Num, then decodes the payload from byte 2 onward by type and position.
 * Module and loop-time frames write straight into DadosLeitura, while component frames go through
 * AtualizarDados, which matches readings by position and index and applies each reading's offset.
 * Every frame, decoded or not, then stamps the response time and triggers the external-sensor
 * refresh.
 */
using LanveVio.Models.Api;
using LanveVio.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using static LanveVio.Models.Enums;

namespace LanveVio.Models.Modules
{
    public class AtuHandler : ICanMessageHandler
    {
        public T_Code Dispositivo { get; set; }


        /// <summary>
        /// Reads two bytes big-endian, reinterprets them as a signed 16-bit value and divides by
        /// 100. For example, 0x01,0x2C gives 300, which becomes 3.0, and 0xFF,0x38 gives 65336,
        /// which becomes short -200 and then -2.0.
        /// </summary>
        private double ConverterByteParaDouble(byte[] data, int idx)
        {

            int valor = (data[idx] << 8) | data[idx + 1];
            short valorComSinal = (short)valor;
            double resultado = valorComSinal / 100.0;
            return resultado;

        }
        /// <summary>
        /// No sign and no scaling, so the result spans 0 to 65535. For example, 0x01,0x00 gives
        /// 256.
        /// </summary>
        private ushort Converter2BytesU16(byte[] data, int idx)
        {
            // Combina MSB + LSB e retorna como inteiro simples (sem unidade)
            return (ushort)((data[idx] << 8) | data[idx + 1]);
        }

        /// <summary>
        /// Unsigned, so the result never goes negative and tops out at 655.35. For example,
        /// 0x8C,0xA0 gives 36000, which becomes 360.0.
        /// </summary>
        private double ConverterAngle100(byte[] data, int idx)
        {
            // Combina MSB + LSB e divide por 100 → retorna ângulo em graus
            ushort angle100 = (ushort)((data[idx] << 8) | data[idx + 1]);
            return angle100 / 100.0;
        }

        /// <summary>
        /// The module and loop-time IDs are checked first, so they take precedence over any
        /// component sharing the same number. Otherwise the first match is taken in the order
        /// sensors, nozzles, pumps, and sVZO is returned when nothing matches.
        /// </summary>
        private S_Code DetectarComponenteDoID_Num(int ID_Num)
        {
            if (ID_Num == Variaveis.ID_Num_sMOD)
                return S_Code.sMOD;
            else if (ID_Num == Variaveis.ID_Num_sTOD)
                return S_Code.sTOD;
            else
            {
                AtuadorModel Atu = Variaveis.OperacaoEmAndamento.DispAtu.Dados;
                SensorModel sen = Atu.Sensores.FirstOrDefault(x => x.ID_Num == ID_Num);
                AtuadorBicoModel bico = Atu.BicosPulverizadores.FirstOrDefault(x => x.ID_Num == ID_Num);
                AtuadorBombaModel bomba = Atu.BombasPressurizadoras.FirstOrDefault(x => x.ID_Num == ID_Num);
                return sen?.Componente
                    ?? bico?.Componente
                    ?? bomba?.Componente
                    ?? S_Code.sVZO;
            }
        }

        /// <summary>
        /// Fills readings for the component with this ID. The list used comes from the first match
        /// in the order sensor, pump, nozzle, and each reading at the given position takes the
        /// parameter whose index equals its own index.
        /// </summary>
        private void AtualizarDados(int CompID_Num,
            CanMessagePosicaoDados Posicao,
            S_Code componente,
            List<object> Parametros)
        {
            AtuadorModel Atu        = Variaveis.OperacaoEmAndamento.DispAtu.Dados;
            SensorModel sen         = Atu.Sensores.FirstOrDefault(x => x.ID_Num == CompID_Num);
            AtuadorBombaModel bomba = Atu.BombasPressurizadoras.FirstOrDefault(x => x.ID_Num == CompID_Num);
            AtuadorBicoModel bico   = Atu.BicosPulverizadores.FirstOrDefault(x => x.ID_Num == CompID_Num);

            // Usa a lista de leituras do primeiro componente encontrado
            List<SensorValoresLeituraModel> valoresLista = new List<SensorValoresLeituraModel>();
            if (sen != null)
                valoresLista = sen.ValoresLeituras;
            else if (bomba != null)
                valoresLista = bomba.ValoresLeituras;
            else if (bico != null)
                valoresLista = bico.ValoresLeituras;

            // Only indices 0 through count-1 are visited, where count is the number of readings at
            // this position. A reading whose index is at or above that count is not updated.
            for (int i = 0; i < valoresLista.Where(x => x.posicao == Posicao).Count(); i++)
            {
                // Each index is handled in isolation, so a failure here, such as a dynamic binding
                // error, only skips that index.
                try
                {
                    // Uma única leitura; se não encontrar, ignora o índice
                    SensorValoresLeituraModel item2 = valoresLista.FirstOrDefault(x => x.posicao == Posicao && x.indice == i);
                    if (item2 != null)
                    {
                        // Missing parameters become -1. For example, with two readings at a
                        // position and one parameter, index 1 receives -1 plus its offset.
                        dynamic valorAoSetar = Parametros.Count > i ? Parametros[i] : (object)(-1);

                        // Boxed enums such as Estado and bools fail these type tests, so they are
                        // stored without an offset.
                        if (valorAoSetar is sbyte || valorAoSetar is byte || valorAoSetar is short ||
                            valorAoSetar is ushort || valorAoSetar is int || valorAoSetar is uint ||
                            valorAoSetar is long || valorAoSetar is ulong || valorAoSetar is float ||
                            valorAoSetar is double || valorAoSetar is decimal)
                        {
                            // The addition is resolved at runtime on the dynamic value. For
                            // example, a reading of 3.0 with an offset of 0.5 stores 3.5.
                            valorAoSetar = valorAoSetar + item2.offset;
                            item2.atual.valor = valorAoSetar;
                        }
                        else
                        {
                            item2.atual.valor = valorAoSetar;
                        }

                        // On Status frames the value, a bool from ProcessarMensagem, is written to
                        // Inicializado of every component matched by this ID, not just the one
                        // whose list was used.
                        if (Posicao == CanMessagePosicaoDados.Status)
                        {
                            if (sen != null) sen.Inicializado = valorAoSetar;
                            if (bomba != null) bomba.Inicializado = valorAoSetar;
                            if (bico != null) bico.Inicializado = valorAoSetar;
                        }
                    }
                }
                catch (Exception)
                {
                    // silencioso — falha em qualquer posição não aborta as demais posições
                }
            }
        }

        /// <summary>
        /// Expects DataRx to hold at least 3 bytes, 5 for module frames and 6 for pump and magnetic
        /// frames. The ID comes from a single byte, so it ranges from 0 to 255.
        /// </summary>
        public void ProcessarMensagem(CanMessage mensagem)
        {
            CanMessagePosicaoDados POS = (CanMessagePosicaoDados)mensagem.DataRx[0];
            byte ID_Num = mensagem.DataRx[1];
            byte[] data = mensagem.DataRx;

            S_Code componenteMensagem = DetectarComponenteDoID_Num(ID_Num);

            //Preencher dados do atu
            AtuadorModel Atu = Variaveis.OperacaoEmAndamento.DispAtu.Dados;

            // ── Identificador e latência ──────────────────────────────────────────
            switch (componenteMensagem)
            {
                case S_Code.sMOD:
                    switch (POS)
                    {
                        // Byte 2 is the device code, byte 3 equal to 1 means connected, and byte 4
                        // is the version.
                        case CanMessagePosicaoDados.DadosAll:
                            {
                                T_Code disp = (T_Code)data[2];
                                bool conectado = data[3] == 1;
                                int versao = data[4];

                                Atu.DadosLeitura.Conectado = conectado;
                                Atu.DadosLeitura.Dispositivo = disp;
                                Atu.DadosLeitura.Versao = versao;
                            }
                            break;
                    }
                    break;

                case S_Code.sTOD:
                    switch (POS)
                    {
                        case CanMessagePosicaoDados.DadosAll:
                            {
                                // Dividing by 100 and multiplying back by 100 recovers the raw
                                // signed count. For example, 0x00,0x7B gives 1.23 and then 123,
                                // and Convert.ToInt32 rounds away the floating error.
                                double valorTOD = ConverterByteParaDouble(data, 2);
                                double latenciaMs = valorTOD * 100.0; // fator 100x

                                Atu.DadosLeitura.LatenciaLoop = Convert.ToInt32(latenciaMs);
                            }
                            break;
                    }
                    break;

                // ── Bico pulverizador ──────────────────────────────────────────────────
                case S_Code.sBIC:
                    switch (POS)
                    {
                        case CanMessagePosicaoDados.Status:
                            {
                                // Only a byte value of exactly 1 means initialized; any other
                                // value reads as false.
                                bool inicializado =  data[2] == 1;
                                AtualizarDados(ID_Num, POS, S_Code.sBIC, new List<object> { inicializado });
                            }
                            break;

                        case CanMessagePosicaoDados.Dados1:
                            {
                                // The cast is unchecked, so byte values that Estado does not
                                // define are still passed through.
                                Estado estado = (Estado)data[2];

                                AtualizarDados(ID_Num, POS, S_Code.sBIC, new List<object> { estado });
                            }
                            break;
                    }
                    break;

                // ── Sensores de fluxo ──────────────────────────────────────────────────
                case S_Code.sFLX:
                    switch (POS)
                    {
                        case CanMessagePosicaoDados.Status:
                            {
                                bool inicializado = data[2] == 1;

                                AtualizarDados(ID_Num, POS, S_Code.sFLX, new List<object> { inicializado });
                            }
                            break;

                        case CanMessagePosicaoDados.Dados1:
                            {
                                // A signed value scaled by 1/100, so it can be negative.
                                double valorFLX = ConverterByteParaDouble(data, 2);

                                AtualizarDados(ID_Num, POS, S_Code.sFLX, new List<object> { valorFLX });
                            }
                            break;
                    }
                    break;

                case S_Code.sMAS:
                    switch (POS)
                    {
                        case CanMessagePosicaoDados.Status:
                            {
                                bool inicializado = data[2] == 1;
                                AtualizarDados(ID_Num, POS, S_Code.sMAS, new List<object> { inicializado });
                            }
                            break;

                        case CanMessagePosicaoDados.Dados1:
                            {
                                // Same signed decoding by 1/100 as the flow value.
                                double valorMAS = ConverterByteParaDouble(data, 2);

                                AtualizarDados(ID_Num, POS, S_Code.sMAS, new List<object> { valorMAS });
                            }
                            break;
                    }
                    break;

                // ── Sensores de pressão ────────────────────────────────────────────────
                case S_Code.sPRS:
                    switch (POS)
                    {
                        case CanMessagePosicaoDados.Status:
                            {
                                bool inicializado = data[2] == 1;
                                AtualizarDados(ID_Num, POS, S_Code.sPRS, new List<object> { inicializado });
                            }
                            break;
                        case CanMessagePosicaoDados.Dados1:
                            {
                                // Same signed decoding by 1/100 as the flow value.
                                double valorPRS = ConverterByteParaDouble(data, 2);

                                AtualizarDados(ID_Num, POS, S_Code.sPRS, new List<object> { valorPRS });
                            }
                            break;
                    }
                    break;

                // ── Pressurizador ──────────────────────────────────────────────────────
                case S_Code.sBMB:
                    switch (POS)
                    {
                        case CanMessagePosicaoDados.Status:
                            {
                                bool inicializado = data[2] == 1;
                                AtualizarDados(ID_Num, POS, S_Code.sBMB, new List<object> { inicializado });
                            }
                            break;

                        case CanMessagePosicaoDados.Dados1:
                            {
                                // The four values map in order to reading indices 0 to 3 at this
                                // position.
                                Estado estadoAtuador = (Estado)data[2];
                                int EntradaDig = data[3];
                                int SaidaDig = data[4];
                                int SaidaPwm = data[5];

                                AtualizarDados(ID_Num,
                                    POS,
                                    S_Code.sBMB,
                                    new List<object> { estadoAtuador, EntradaDig, SaidaDig, SaidaPwm });
                            }
                            break;
                    }
                    break;

                // ── magnetico  ──────────────────────────────────────────────────────
                case S_Code.sMAG:
                    switch (POS)
                    {
                        case CanMessagePosicaoDados.Status:
                            {
                                bool inicializado = data[2] == 1;
                                AtualizarDados(ID_Num, POS, S_Code.sMAG, new List<object> { inicializado });
                            }
                            break;

                        case CanMessagePosicaoDados.Dados1:
                            {
                                // The first angle is kept as the raw 16-bit count, while the
                                // second, at bytes 4 and 5, is divided by 100 into degrees.
                                ushort angulo1 = Converter2BytesU16(data, 2);
                                double angulo2 = ConverterAngle100(data, 4);

                                AtualizarDados(ID_Num, POS, S_Code.sMAG, new List<object> { angulo1, angulo2 });
                            }
                            break;
                    }
                    break;

                // sULT frames, unmatched IDs (sVZO) and unlisted positions decode nothing but
                // still reach the timestamp and refresh below.
                case S_Code.sULT:
                    break;
            }

            // Set for every frame, including frames that decoded nothing.
            Atu.DadosLeitura.UltimoComandoRespondido = DateTime.Now;

            // Receives the resolved type and the raw ID, so the refresh also runs for sVZO and for
            // IDs that matched no component.
            Variaveis.OperacaoEmAndamento.DispAtu.Dados.AtualizarDadosSensoresExternos(componenteMensagem, ID_Num);
        }
    }
}
