using LanveVio.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanveVio.Models.Modules
{
    /// <summary>
    /// Handles controller-network messages from the spraying module. It routes each message by the
    /// component found for its ID byte and by the data position in its first byte.
    /// </summary>
    public class AtuHandler : ICanMessageHandler
    {
        public Enums.T_Code Dispositivo { get; set; } = Enums.T_Code.Atu;

        /// <summary>
        /// Reads two bytes with the high byte first, so idx + 1 must still lie inside data. For
        /// example, 0x04,0xD2 gives 1234, which becomes 12.34.
        /// </summary>
        private double ConverterByteParaDouble(byte[] data, int idx)
        {
            // Converter byte para double dps divide por 100, esse dado é armazenado como int no controlador, e passado como segundo byte pro AGB (evitando usar float)
            int bruto = (data[idx] << 8) | data[idx + 1];
            // The cast to short reads the 16 bits as two's complement, so 0xFF,0x38 gives -200 and
            // then -2.00. Without it, anything above 32767 would come out as a large positive
            // value.
            short signed = (short)bruto;
            // Dividing by 100.0 rather than 100 keeps the fraction. The result always lies between
            // -327.68 and 327.67.
            return signed / 100.0;
        }

        /// <summary>
        /// An ID found nowhere gives sVZO. ProcessarMensagem has no case for sVZO, so such a
        /// message only refreshes the last-response time.
        /// </summary>
        private Enums.S_Code DetectarComponenteDoID_Num(int ID_Num)
        {
            // Detecta se é um sensor, atuador ou bico, pelo ID_Num
            // percorre a lista de todos os sensores, atuadores e bicos, caso encontre um com o ID_Num desejado, retorna captando do elemento

            // Validação especial para Status de Modulo (sMOD) e Telemetria (sTOD)
            if (ID_Num == Variaveis.ID_Num_sMOD) return Enums.S_Code.sMOD;
            // These two IDs are checked before any lookup, so they never resolve to a sensor, pump
            // or nozzle that happens to share the same number.
            if (ID_Num == Variaveis.ID_Num_sTOD) return Enums.S_Code.sTOD;

            // Pega a lista de todos os sensores, atuadores e bicos, dos dispositivos em operação
            var opEmAndamento = Variaveis.OperacaoEmAndamento.DispAtu.Dados;

            // The returned precedence is sensor, then nozzle, then pump. AtualizarDados picks
            // sensor, then pump, then nozzle, so an ID shared by a pump and a nozzle resolves
            // differently in the two places.
            var sensor = (opEmAndamento.Sensores.FirstOrDefault(x => x.ID_Num == ID_Num));
            var bomba = opEmAndamento.BombasPressurizadoras.FirstOrDefault(x => x.ID_Num == ID_Num);
            var bico = opEmAndamento.BicosPulverizadores.FirstOrDefault(x => x.ID_Num == ID_Num);

            // Devolve o componente que foi encontrado, na ordem de sensor, bico, bomba
            return sensor?.Componente ?? bico?.Componente ?? bomba?.Componente ?? Enums.S_Code.sVZO;
        }

        /// <summary>
        /// Writes Parametros[i] into the reading at the given position whose indice is i. Parameter
        /// order must therefore match the indices configured for that position.
        /// </summary>
        private void AtualizarDados(int CompID_Num, CanMessagePosicaoDados Posicao, Enums.S_Code componente, List<object> Parametros)
        {
            // Passa a localizar qual a posição na lista de Valores Leitura atualizar

            // Pega a lista de todos os sensores, atuadores e bicos, dos dispositivos em operação
            var opEmAndamento = Variaveis.OperacaoEmAndamento.DispAtu.Dados;

            // Pega o sensor por ID_Num, caso exista
            var sensor = opEmAndamento.Sensores.FirstOrDefault(x => x.ID_Num == CompID_Num);

            // Pega a bomba pressurizadora por ID_Num, caso exista
            var bomba = opEmAndamento.BombasPressurizadoras.FirstOrDefault(x => x.ID_Num == CompID_Num);

            // Pega o bico pulverizador por ID_Num, caso exista
            var bico = opEmAndamento.BicosPulverizadores.FirstOrDefault(x => x.ID_Num == CompID_Num);


            // Verifica a lista de valores de leitura do componente
            List<SensorValoresLeituraModel> vlLista = new List<SensorValoresLeituraModel>();
            // If no component has this ID, the list stays empty and nothing is updated.
            if (sensor != null) vlLista = sensor.ValoresLeituras;
            else if (bomba != null) vlLista = bomba.ValoresLeituras;
            else if (bico != null) vlLista = bico.ValoresLeituras;

            // The bound is the count of readings at this position, and readings are matched by
            // their indice value. Every reading is updated only when the indices run from 0 to
            // count - 1 with no gaps.
            for (int i = 0; i < vlLista.Where(x => x.posicao == Posicao).Count(); i++)
            {
                // Loop para atualizar os dados de cada indice de parâmetro
                try
                {
                    var registro = vlLista.FirstOrDefault(x => x.posicao == Posicao && x.indice == i);
                    if (registro != null)
                    {

                        // A missing parameter becomes -1. That value is an int, so it also has the
                        // offset added below.
                        dynamic valor = Parametros.Count > i ? Parametros[i] : -1;

                        // Se for tipo numerico, faz o ajuste do offset e atualiza o valor atual
                        if (valor is sbyte || valor is byte || valor is short || valor is ushort || valor is int || valor is uint || valor is long || valor is ulong || valor is float || valor is double || valor is decimal)
                        {
                            // The dynamic addition picks the numeric type at run time. Enum values
                            // such as Estado are not in the list above, so they are stored without
                            // any offset.
                            valor = valor + (dynamic)registro.offset;
                            registro.atual.valor = valor;
                        }
                        else
                        {
                            // Valor não é numerico, atualiza direto
                            registro.atual.valor = valor;
                        }

                        // For a Status message, valor is the bool taken from byte 2. It sets
                        // Inicializado on whichever of the sensor, pump or nozzle matched.
                        if (Posicao == CanMessagePosicaoDados.Status)
                        {
                            // Se for a posição status, apenas simplesmente atualiza o valor de inicializado baseado no bool do valor de leitura de status
                            if (sensor != null)
                                sensor.Inicializado = valor;

                            if (bomba != null)
                                bomba.Inicializado = valor;

                            if (bico != null)
                                bico.Inicializado = valor;
                        }
                    }
                }
                catch (Exception e)
                {

                }
            }
        }

        public void ProcessarMensagem(CanMessage mensagem)
        {
            // Dados de entrada são posição na primeira posição, Componente na segunda
            var posicaoRx = (CanMessagePosicaoDados)mensagem.DataRx[0];
            // The component ID is a single byte, so only IDs from 0 to 255 can be addressed.
            var componenteID_Num = mensagem.DataRx[1];
            var dataRx = mensagem.DataRx;

            // The lookup goes through the current operation's component lists, so an ID outside
            // that operation is ignored.
            var componente = DetectarComponenteDoID_Num(componenteID_Num);

            var opEmAndamento = Variaveis.OperacaoEmAndamento.DispAtu.Dados;

            // Trata os dados com base no componente
            switch (componente)
            {
                case Enums.S_Code.sMOD:
                    // Leitura do status do Auxiliar
                    switch (posicaoRx)
                    {
                        case CanMessagePosicaoDados.Status:
                            // Dados de entrada
                            Enums.T_Code Tipo = (Enums.T_Code)dataRx[2];
                            bool Conectado = dataRx[3] == 1;
                            int Versao = dataRx[4];

                            Console.WriteLine($"[ATU] Resposta {componenteID_Num} recebida. Tipo={Tipo}, Conectado={Conectado}, Versão={Versao}");

                            // Atualiza os dados de leitura do módulo
                            opEmAndamento.DadosLeitura.Conectado = Conectado;
                            opEmAndamento.DadosLeitura.Dispositivo = Tipo;
                            opEmAndamento.DadosLeitura.Versao = Versao;

                            break;
                    }
                    break;

                case Enums.S_Code.sTOD:
                    // Leitura de dados de loop do auxiliar
                    switch (posicaoRx)
                    {
                        case CanMessagePosicaoDados.DadosAll:
                            // Dados de entrada
                            var loopLatency = ConverterByteParaDouble(dataRx, 2)*100;
                            opEmAndamento.DadosLeitura.LatenciaLoop = Convert.ToInt32(loopLatency);

                            Console.WriteLine($"[ATU] Ciclo concluido. Latencia de loop: {loopLatency} ms");
                            break;
                    }
                    break;

                case Enums.S_Code.sBIC:
                    // Leitura de dados do Bico
                    switch (posicaoRx)
                    {
                        case CanMessagePosicaoDados.Status:
                            // Dados de entrada
                            bool InicializadoBom = dataRx[2] == 1;

                            // Status messages carry one value, which lands in the reading with
                            // indice 0.
                            AtualizarDados(componenteID_Num, posicaoRx, componente, [InicializadoBom]);

                            break;

                        case CanMessagePosicaoDados.Dados1:
                            // Dados de entrada
                            Enums.Estado Estado = (Enums.Estado)dataRx[2];

                            AtualizarDados(componenteID_Num, posicaoRx, componente, [Estado]);

                            break;
                    }
                    break;

                case Enums.S_Code.sFLX:
                    // Leitura de dados do Fluxomtero
                    switch (posicaoRx)
                    {
                        case CanMessagePosicaoDados.Status:
                            // Dados de entrada
                            bool InicializadoFlx = dataRx[2] == 1;

                            AtualizarDados(componenteID_Num, posicaoRx, componente, [InicializadoFlx]);

                            break;
                        case CanMessagePosicaoDados.Dados1:
                            // Dados de entrada
                            double Fluxo = ConverterByteParaDouble(dataRx, 2);
                            AtualizarDados(componenteID_Num, posicaoRx, componente, [Fluxo]);

                            break;
                    }
                    break;

                case Enums.S_Code.sMAS:
                    // Leitura de dados do Massa
                    switch (posicaoRx)
                    {
                        case CanMessagePosicaoDados.Status:
                            // Dados de entrada
                            bool InicializadoMas = dataRx[2] == 1;

                            AtualizarDados(componenteID_Num, posicaoRx, componente, [InicializadoMas]);

                            break;
                        case CanMessagePosicaoDados.Dados1:
                            // Dados de entrada
                            double Massa = ConverterByteParaDouble(dataRx, 2);

                            AtualizarDados(componenteID_Num, posicaoRx, componente, [Massa]);
                            break;
                    }
                    break;

                case Enums.S_Code.sPRS:
                    // Leitura de dados do Pressão
                    switch (posicaoRx)
                    {
                        case CanMessagePosicaoDados.Status:
                            // Dados de entrada
                            bool InicializadoPrs = dataRx[2] == 1;

                            AtualizarDados(componenteID_Num, posicaoRx, componente, [InicializadoPrs]);

                            break;

                        case CanMessagePosicaoDados.Dados1:
                            // Dados de entrada
                            // Como o valor está multiplicado por 100 na transferencia de tipo pra tipo, na mensagem CAN, converte de volta pra double e divide por 100
                            double Pressao = ConverterByteParaDouble(dataRx, 2);

                            AtualizarDados(componenteID_Num, posicaoRx, componente, [Pressao]);
                            break;
                    }
                    break;

                case Enums.S_Code.sBMB:
                    // Leitura de dados da bomba
                    switch (posicaoRx)
                    {
                        case CanMessagePosicaoDados.Status:
                            // Dados de entrada
                            bool InicializadoBmb = dataRx[2] == 1;

                            AtualizarDados(componenteID_Num, posicaoRx, componente, [InicializadoBmb]);

                            break;

                        case CanMessagePosicaoDados.Dados1:
                            // Dados de entrada
                            Enums.Estado EstadoBmb = (Enums.Estado)dataRx[2];
                            // Each of these fields is one unsigned byte, from 0 to 255, with no
                            // scaling.
                            int TensaoRevBmb = dataRx[3];
                            int CorrenteBmb = dataRx[4];
                            int FrequenciaBmb = dataRx[5];

                            // The order must match indices 0 to 3 of the pump's Dados1 readings:
                            // state, voltage, current and frequency.
                            AtualizarDados(componenteID_Num, posicaoRx, componente, [EstadoBmb, TensaoRevBmb, CorrenteBmb, FrequenciaBmb]);
                            break;
                    }
                    break;

                case Enums.S_Code.sULT:
                    // Ultrassom
                    break;

                case Enums.S_Code.sMAG:
                    // Hall
                    break;
            }

            // Atualiza tempo ultima resposta recebida
            opEmAndamento.DadosLeitura.UltimoComandoRespondido = DateTime.Now;
        }
    }
}
