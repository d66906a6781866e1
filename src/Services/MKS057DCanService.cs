/*
 * Drives CAN-connected motor controllers for the direction modules. Commands are built as byte
 * payloads and queued through CanManager.CanService. The nested MksHandler is registered per
 * receive address and decodes replies into MKS057DModel entries kept in the shared DadosLeitura
 * list. VerificaDispositivoConectado ties the two together: it sends a version request, waits for
 * a reply timestamp newer than the send, then records responding modules in
 * SerialService.DispositivosMapeados. Every access to DadosLeitura in this file locks the list
 * itself, because the handler writes it while other code reads it.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using LanveVio.Comum;
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using System.Threading.Tasks;

namespace LanveVio.Services
{
    public class MKS057DCanService
    {
        /// <summary>
        /// True only when all three hold: the CAN link is connected, a Dir device is mapped, and at
        /// least one reading has Iniciado set. It is evaluated under the DadosLeitura lock.
        /// </summary>
        public static bool Iniciado
        {
            get { lock (DadosLeitura) { return CanManager.CanService.IsConnected && SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Dir) && DadosLeitura.Any(x => x.Iniciado); } }
        }

        /// <summary>
        /// The null-conditional chain yields false when there is no operation, no data, no module
        /// list, or no module whose motor reports Referenciando.
        /// </summary>
        public static bool Referenciando =>
            Variaveis.OperacaoEmAndamento.DispMvd?.Dados?.Modulos?.Any(x => x?.DirMotor?.Referenciando ?? false) ?? false;

        /// <summary>
        /// Switches to the smaller value, 250 instead of 1000, while any module is referencing.
        /// </summary>
        public static int TaxaAmostragem => Referenciando ? 250 : 1000;

        /// <summary>
        /// Holds one entry per Tx/Rx address pair, created on demand by MksHandler.ObterOuCriar.
        /// Lock on the list object before reading or changing it.
        /// </summary>
        public static List<MKS057DModel> DadosLeitura = new List<MKS057DModel>();

        /// <summary>
        /// Microstep factor used by both pulse conversions. 16 * 200 gives 3200 pulses per 360
        /// degrees before the reduction is applied.
        /// </summary>
        private static int _MStep { get; set; } = 16;

        /// <summary>
        /// Device tag sent with every queued message; MksHandler copies it when constructed.
        /// </summary>
        private static T_Code Dispositivo { get; set; } = T_Code.Mks;

        /// <summary>
        /// A single handler instance is shared by every registered receive address.
        /// </summary>
        public static MksHandler _MksHandler { get; set; } = new MksHandler();

        public static DateTime UltimoReferenciamento = DateTime.MinValue;
        /// <summary>
        /// Returns false without sending anything if the CAN link is down or no operation device is
        /// set. Modules are probed one at a time, so the total wait grows with the number of
        /// uninitialized modules.
        /// </summary>
        public static async Task<bool> VerificaDispositivoConectado()
        {
            if (!CanManager.CanService.IsConnected)
                return false;

            if (Variaveis.OperacaoEmAndamento.DispMvd == null)
                return false;

            List<string> Mod_IDs = new List<string>();
            // Only modules whose motor is not yet Inicializado are probed.
            foreach (var Modulo in Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.Where(x => !x.DirMotor.Inicializado))
            {
                // The handler is registered before the request so the reply has somewhere to go.
                CanManager.CanService.RegistrarHandler(Modulo.DirMotor._EnderecoCAN_Rx, _MksHandler);

                //Enviar requisição de versão
                RequisitarDado(Modulo.DirMotor._EnderecoCAN_Tx, Modulo.DirMotor._EnderecoCAN_Rx, MksHandler.MksFuncCode.Versao);

                //Verificar se houve resposta
                var Inicio = DateTime.Now;
                // Inicio is taken after the request is queued; comparing UltimoComandoRecebido
                // against it keeps an older reply from counting as an answer.
                await FuncoesGlobais.AguardarCondicaoAsync(() => { lock (DadosLeitura) { return DadosLeitura.Any(x => x.EnderecoRx == Modulo.DirMotor._EnderecoCAN_Rx && x.UltimoComandoRecebido > Inicio); } }, 500, 50);
                bool respondeu;
                // The condition is checked again under the lock because the wait's own result is
                // not kept.
                lock (DadosLeitura) { respondeu = DadosLeitura.Any(x => x.EnderecoRx == Modulo.DirMotor._EnderecoCAN_Rx && x.UltimoComandoRecebido > Inicio); }
                if (respondeu)
                {
                    Mod_IDs.Add(Modulo.Modulo_ID);
                }
            }

            // Modules are mapped only when at least one responded; the method returns true in that
            // case.
            if (Mod_IDs.Any())
            {
                DefinirDispositivo(Mod_IDs);
            }

            return Mod_IDs.Any();
        }

        /// <summary>
        /// Adds a Dir entry for each responding module unless one with the same Mod_ID is already
        /// mapped. If no reading matches the module's Tx address, nothing is added for it.
        /// </summary>
        private static void DefinirDispositivo(List<string> Mod_IDs)
        {
            foreach (var Mod_ID in Mod_IDs)
            {
                var Modulo = Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.FirstOrDefault(x => x.Modulo_ID == Mod_ID);

                //Adicionar ao DispositivosMapeados
                if (!SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Dir && (x.Mod_ID == Mod_ID)))
                {
                    MKS057DModel _Mks;
                    // Matches on the Tx address only and takes the first hit, while ObterOuCriar
                    // keys entries by both Tx and Rx.
                    lock (DadosLeitura) { _Mks = DadosLeitura.FirstOrDefault(x => x.EnderecoTx == Modulo.DirMotor._EnderecoCAN_Tx); }

                    if (_Mks != null)
                    {
                        SerialService.DispositivosMapeados.Add(new DispositivoDetalhesModel()
                        {
                            Dispositivo = T_Code.Dir,
                            Endereco = CanManager.CanService._portName,
                            Versao = (_Mks.FV ?? "").ToString(),
                            Mod_ID = Mod_ID
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Example in pulse mode with ReducaoDirecional 10: 3200 * 10 / 360 ≈ 88.89 pulses per
        /// degree, so 90 degrees gives 8000. Other modes multiply by the reduction directly: 90 *
        /// 10 = 900. Convert.ToInt32 rounds to the nearest integer.
        /// </summary>
        private static int ConverterAnguloParaValor(double _angulo, ModosControle modo)
        {
            int _valor = 0;
            if (modo == ModosControle.Pulsos)
            {
                double _pulsoMm = (_MStep * 200);
                double _numeroPulsosMm = _pulsoMm * VariaveisEquipamento.ReducaoDirecional / 360;
                _valor = Convert.ToInt32(_angulo * _numeroPulsosMm);
            }
            else
            {
                _valor = Convert.ToInt32(_angulo * VariaveisEquipamento.ReducaoDirecional);
            }

            return _valor;
        }

        //Comandos de envio
        private static void EnviarComando(T_Code Dispositivo, byte idTx, byte idRx, byte funcCode, byte[] payload = null, bool get = true)
        {
            // Every public command below funnels through this queue call.
            CanManager.CanService.AdicionarMensagemNaFila(Dispositivo, idTx, idRx, funcCode, funcCode, payload, get);
        }

        public static void SetModoOperacao(byte idTx, byte idRx, byte modo)
        {
            // Sent with function code 0x82 and a one-byte mode, with get false, unlike
            // RequisitarDado.
            EnviarComando(Dispositivo, idTx, idRx, 0x82, new byte[] { modo }, false);
        }

        public static void RequisitarDado(byte idTx, byte idRx, MksHandler.MksFuncCode dado)
        {
            EnviarComando(Dispositivo, idTx, idRx, (byte)dado, null, true);
        }

        public static void SetZero(byte idTx, byte idRx)
        {
            EnviarComando(Dispositivo, idTx, idRx, (byte)MksHandler.MksFuncCode.SetZero, null, false);
        }

        public static void Parar(byte idTx, byte idRx, ModosControle modo = ModosControle.AnguloAbsoluto)
        {
            // Picks the move function code that matches the mode and sends it with a single zero
            // byte.
            byte selectedFunctionCode = modo == ModosControle.Pulsos ? (byte)MksHandler.MksFuncCode.ModoControlePulsos
                                : modo == ModosControle.AnguloRelativo ? (byte)MksHandler.MksFuncCode.ModoControleAnguloRelativo
                                : (byte)MksHandler.MksFuncCode.ModoControleAnguloAbsoluto;
            EnviarComando(Dispositivo, idTx, idRx, selectedFunctionCode, new byte[] { 0 }, false);
        }

        /// <summary>
        /// Builds a six-byte payload: speed high byte, speed low byte, a reserve byte, then a
        /// 24-bit position written high byte first.
        /// </summary>
        public static void Movimento(byte idTx, byte idRx, double angulo, int velocidade, Sentido sentido = Sentido.Horario, ModosControle modo = ModosControle.AnguloAbsoluto)
        {
            List<byte> _data = new List<byte>();
            // Casting to ushort keeps only the low 16 bits of velocidade.
            ushort velocidadeValue = (ushort)velocidade;
            // BitConverter follows host byte order; on little-endian hosts index 0 is the low
            // byte, so writing [1] then [0] sends the speed big-endian.
            byte[] velocidadeBytes = BitConverter.GetBytes(velocidadeValue);
            byte _controlOperationReserve = 0x00;

            if (modo == ModosControle.Pulsos)
            {
                // In pulse mode the direction travels as bit 0x80 of the speed high byte; Horario
                // sets it.
                byte _pulsesDirection = (sentido == Sentido.Horario) ? (byte)0x80 : (byte)0x00;

                int _angulo = ConverterAnguloParaValor(angulo, modo);

                // Only the low three bytes are sent. Example: 8000 = 0x001F40 goes out as 00 1F
                // 40.
                uint _pulses = (uint)_angulo;
                byte[] _puslesB = BitConverter.GetBytes(_pulses);

                velocidadeBytes[1] |= _pulsesDirection;

                _data.Add(velocidadeBytes[1]);
                _data.Add(velocidadeBytes[0]);
                _data.Add(_controlOperationReserve);
                _data.Add(_puslesB[2]);
                _data.Add(_puslesB[1]);
                _data.Add(_puslesB[0]);
                EnviarComando(Dispositivo, idTx, idRx, (byte)MksHandler.MksFuncCode.ModoControlePulsos, _data.ToArray(), false);
            }
            else
            {
                int _angulo = ConverterAnguloParaValor(angulo, modo);
                // Round-trips the int through a string, leaving the same value as a long.
                long _numeroAxis = Convert.ToInt32(_angulo.ToString(), 10);
                // Scales to 16384 counts per 360 degrees with integer division. Example: 900 *
                // 16384 / 360 = 40960 = 0x00A000, sent as 00 A0 00.
                byte[] _axis = BitConverter.GetBytes(_numeroAxis * 16384 / 360);
                byte[] _axisFinal = { _axis[2], _axis[1], _axis[0] };

                _data.AddRange(new byte[] { velocidadeBytes[1], velocidadeBytes[0] });
                _data.Add(_controlOperationReserve);
                _data.AddRange(_axisFinal);

                // AnguloRelativo selects 0xF4; every other mode reaching this branch uses 0xF5.
                byte _functionCode = (modo == ModosControle.AnguloRelativo) ? (byte)MksHandler.MksFuncCode.ModoControleAnguloRelativo : (byte)MksHandler.MksFuncCode.ModoControleAnguloAbsoluto;

                EnviarComando(Dispositivo, idTx, idRx, _functionCode, _data.ToArray(), false);
            }
        }

        public static void AlterarStatusMotor(byte idTx, byte idRx, bool Habilitado)
        {
            byte habilitarByte = Habilitado ? (byte)0x01 : (byte)0x00;
            // Payload is 0x01 to enable the motor and 0x00 to disable it.
            EnviarComando(Dispositivo, idTx, idRx, (byte)MksHandler.MksFuncCode.HabilitarMotor, new byte[] { habilitarByte }, false);
        }
        /// <summary>
        /// Reads the first data byte of each frame as the function code and stores the decoded
        /// fields on the entry for the frame's Tx/Rx pair.
        /// </summary>
        public class MksHandler : ICanMessageHandler
        {
            /// <summary>
            /// Copied from the outer static value when the handler is constructed.
            /// </summary>
            public T_Code Dispositivo { get; set; } = MKS057DCanService.Dispositivo;

            /// <summary>
            /// Each code is the first byte of both the request and its reply.
            /// </summary>
            public enum MksFuncCode : byte
            {
                // Leituras e status
                EncoderCarregado = 0x30,          // posição do encoder (16 bits)
                EncoderAcumulado = 0x31,           // posição acumulada (48 bits)
                RPM = 0x32,                   //Velocidade em RPM
                PulsosRecebidos = 0x33,          // pulsos já recebidos (48 bits)
                IO = 0x34,                 // entradas/saídas IN/OUT + hall
                Versao = 0x40,                   // firmware/versão (Code 64)
                ErroAcumulado = 0x36,        // erro acumulado em steps (código real 0x36 no datasheet)

                // Controle / comandos
                SetZero = 0x92,             // resetar encoder / definir posição inicial
                HabilitarMotor = 0xF3,             // enable/disable driver
                ModoControleAnguloRelativo = 0xF4,
                ModoControleAnguloAbsoluto = 0xF5,
                ModoControlePulsos = 0xFD
            }

            /// <summary>
            /// Reads six bytes big-endian from startIndex, reverses them into a little-endian
            /// buffer and sign-extends from bit 47. ToInt64 assumes a little-endian host. Example:
            /// FF FF FF FF FF FE decodes to -2.
            /// </summary>
            private long DecodeInt48(byte[] data, int startIndex)
            {
                byte[] temp = new byte[8];
                for (int i = 0; i < 6; i++)
                    temp[i] = data[startIndex + 5 - i];
                // sign extension
                temp[6] = (temp[5] & 0x80) != 0 ? (byte)0xFF : (byte)0x00;
                temp[7] = temp[6];
                return BitConverter.ToInt64(temp, 0);
            }

            private static ushort DecodeUInt16BE(byte[] data, int startIndex)
            {
                // Big-endian pair: 0x01, 0x2C gives 300.
                return (ushort)((data[startIndex] << 8) | data[startIndex + 1]);
            }

            /// <summary>
            /// Inverse of the pulse conversion. With reduction 10, 8000 pulses gives 8000 / 88.89 ≈
            /// 90 degrees.
            /// </summary>
            private double PulsosRecebidosParaAngulo(int valor)
            {
                double _reducao = VariaveisEquipamento.ReducaoDirecional;
                double _pulsoMm = (_MStep * 200);
                double _numeroPulsosMm = _pulsoMm * _reducao / 360.0;
                return valor / _numeroPulsosMm;
            }

            private double PulsosEncoderParaAngulo(int valor)
            {
                // 16384 counts per turn: 4096 gives 90 degrees.
                return valor * 360.0 / 16384.0;
            }

            private MKS057DModel ObterOuCriar(byte idTx, byte idRx)
            {
                // Lookup and insert happen under one lock, so two replies for the same pair cannot
                // create two entries. The returned entry is then modified outside the lock.
                lock (DadosLeitura)
                {
                    var _Dados = DadosLeitura.FirstOrDefault(x => x.EnderecoTx == idTx && x.EnderecoRx == idRx);
                    if (_Dados == null)
                    {
                        _Dados = new MKS057DModel { EnderecoTx = idTx, EnderecoRx = idRx };
                        DadosLeitura.Add(_Dados);
                    }
                    return _Dados;
                }
            }

            public void ProcessarMensagem(CanMessage mensagem)
            {
                // The payload still includes the function code at index 0, so the fields start at
                // index 1.
                var funcCode = (MksFuncCode)mensagem.DataRx[0];
                var payload = mensagem.DataRx;
                var _Dados = ObterOuCriar(mensagem.IdTx, mensagem.IdRx);

                switch (funcCode)
                {
                    case MksFuncCode.EncoderCarregado:
                        if (payload != null && payload.Length >= 7)
                        {
                            // Bytes 1–4 hold a big-endian carry count and bytes 5–6 the position
                            // within one turn; total = carry * 16384 + value. Example: carry 2 and
                            // value 4096 give 36864, which is 810 degrees.
                            int carryCount = (payload[1] << 24) | (payload[2] << 16) | (payload[3] << 8) | payload[4];
                            ushort encoderValRelative = (ushort)((payload[5] << 8) | payload[6]);
                            int encoderRelative = (int)(carryCount * (double)0x4000) + encoderValRelative;
                            _Dados.NumeroPulsosRelativo = encoderRelative;
                            _Dados.AnguloPulsosRelativo = PulsosEncoderParaAngulo(encoderRelative);
                        }
                        break;

                    case MksFuncCode.EncoderAcumulado:
                        if (payload != null && payload.Length >= 7)
                        {
                            long encoderAbs = DecodeInt48(payload, 1);
                            // The 48-bit value is narrowed to int, so only its low 32 bits are
                            // kept.
                            _Dados.NumeroPulsosAbsoluto = (int)encoderAbs;
                            _Dados.AnguloPulsosAbsoluto = PulsosEncoderParaAngulo((int)encoderAbs);
                        }
                        break;

                    case MksFuncCode.RPM:
                        if (payload != null && payload.Length >= 3)
                        {
                            _Dados.Velocidade = DecodeUInt16BE(payload, 1);
                        }
                        break;

                    case MksFuncCode.PulsosRecebidos:
                        if (payload != null && payload.Length >= 6)
                        {
                            // Bytes 1–4 are read as a big-endian signed 32-bit step count.
                            int _steps = (payload[1] << 24) | (payload[2] << 16) | (payload[3] << 8) | payload[4];
                            if ((payload[1] & 0x80) != 0)
                            {
                                _steps |= unchecked((int)0xFF000000);
                            }

                            _Dados.NumeroPulsos.valor = _steps;
                            _Dados.AnguloPulsos = PulsosRecebidosParaAngulo(_steps);
                        }
                        break;

                    case MksFuncCode.IO:
                        if (payload != null && payload.Length >= 3)
                        {
                            // Bits 0–1 are the inputs and bits 2–3 the outputs. Example: 0x05 sets
                            // IN_1 and OUT_1. Both lists are replaced on every frame.
                            byte bits = payload[1];
                            _Dados.Entradas = new List<bool> { false, false };
                            _Dados.Entradas[0] = (bits & 0x01) != 0; //IN_1
                            _Dados.Entradas[1] = (bits & 0x02) != 0; //IN_2

                            _Dados.Saidas = new List<bool> { false, false };
                            _Dados.Saidas[0] = (bits & 0x04) != 0;  // OUT_1
                            _Dados.Saidas[1] = (bits & 0x08) != 0; // OUT_2

                            // Mirrors IN_1 into its own field.
                            _Dados.EntradaIN1.valor = _Dados.Entradas[0];
                        }
                        break;

                    case MksFuncCode.ErroAcumulado:
                        if (payload != null && payload.Length >= 3)
                        {
                            // Read as unsigned 16-bit big-endian from bytes 1–2.
                            _Dados.ErroAcumulado = DecodeUInt16BE(payload, 1);
                        }
                        break;

                    case MksFuncCode.Versao:
                        if (payload != null && payload.Length >= 6)
                        {
                            var fw = $"{payload[1]}.{payload[2]}.{payload[3]}.{payload[4]}";
                            _Dados.FV = fw;
                        }
                        break;
                    case MksFuncCode.ModoControleAnguloRelativo:
                    case MksFuncCode.ModoControleAnguloAbsoluto:
                    case MksFuncCode.ModoControlePulsos:
                        // All three move replies carry their status in byte 1.
                        var status = (MksMovimentStatus)payload[1];
                        _Dados.StatusMovimento = status;
                        break;
                    default:
                        break;
                }

                // Stamped on every frame, including unknown codes and payloads too short to
                // decode. VerificaDispositivoConectado treats this timestamp as proof that a
                // module responded.
                _Dados.UltimoComandoRecebido = DateTime.Now;
            }
        }
    }
}
