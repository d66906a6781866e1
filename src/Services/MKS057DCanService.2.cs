/*
 * Drives stepper drive modules over CAN. The static methods build command frames (mode, zero,
 * stop, motion, enable, data request) and queue them through CanManager.CanService. MksHandler
 * decodes the replies into one MKS057DModel per Tx/Rx address pair, held in the shared static
 * DadosLeitura list, and every access to that list locks it. VerificaDispositivoConectado
 * registers the handler for each module not yet initialized, asks it for its version, and polls
 * DadosLeitura for a fresh reply; the modules that answer are then mapped as Dir devices. An IO
 * reply can start an asynchronous zeroing of the module's driver when input IN1 changes.
 */
using LanveVio.Models;
using LanveVio.Models.Modules;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using static LanveVio.Models.Enums;

namespace LanveVio.Services
{
    public class MKS057DCanService
    {
        /// <summary>
        /// One entry per Tx/Rx address pair. ObterOuCriar creates an entry on the first reply from
        /// that pair, and later replies update it in place.
        /// </summary>
        public static List<MKS057DModel> DadosLeitura = new List<MKS057DModel>();
        /// <summary>
        /// Microstep multiplier. With 200 full steps per revolution it gives 16 * 200 = 3200 pulses
        /// per motor revolution, both when converting an angle to pulses and when converting pulses
        /// back to an angle.
        /// </summary>
        private static int _MStep { get; set; } = 16;
        /// <summary>
        /// Device code sent with every queued command; it is also the default for
        /// MksHandler.Dispositivo.
        /// </summary>
        private static T_Code Dispositivo { get; set; } = T_Code.Mks;

        public static MksHandler _MksHandler { get; set; } = new MksHandler();

        public static DateTime UltimoReferenciamento = DateTime.MinValue;

        // ==========================
        // Inicialização
        // ==========================
        public static bool Iniciado
        {
            get
            {
                // True only when CAN is connected, a Dir device is mapped and at least one read
                // entry reports Iniciado.
                if (CanManager.CanService.IsConnected && SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Dir))
                    lock (DadosLeitura)
                        return DadosLeitura.Any(x => x.Iniciado);

                return false;
            }
        }

        public static bool Referenciando
        {
            get
            {
                // Any null link in the chain makes the comparison with true fail, so a missing
                // operation or module list reads as not referencing.
                return Variaveis.OperacaoEmAndamento.DispMvd?.Dados?.Modulos?.Any(x => x?.DirMotor?.Referenciando == true) == true;
            }
        }

        /// <summary>Retorna a Taxa de amostragem em Hz</summary>
        public static int TaxaAmostragem
        {
            // Rate drops from 500 Hz to 250 Hz while any module is referencing.
            get { return Referenciando ? 250 : 500; }
        }

        // ==========================
        // Métodos auxiliares
        // ==========================


        public static async Task<bool> VerificaDispositivoConectado()
        {
            if (!CanManager.CanService.IsConnected)
                return false;

            if (Variaveis.OperacaoEmAndamento.DispMvd == null)
                return false;

            var Mod_IDs = new List<string>();

            // Modules are probed one after another, so each silent module adds up to 500 ms before
            // the next is tried.
            foreach (var Modulo in Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.Where(x => !x.DirMotor.Inicializado))
            {
                CanManager.CanService.RegistrarHandler(Modulo.DirMotor._EnderecoCAN_Rx, _MksHandler);
                RequisitarDado(Modulo.DirMotor._EnderecoCAN_Tx, Modulo.DirMotor._EnderecoCAN_Rx, MksHandler.MksFuncCode.Versao);

                // Only replies stamped after this moment count, so an entry left over from an
                // earlier reply does not pass as an answer.
                var Inicio = DateTime.Now;
                // Polls every 50 ms for at most 500 ms. The result is not used; the same condition
                // is evaluated again under the lock right below.
                await FuncoesGlobais.AguardarCondicaoAsync(() =>
                    { lock (DadosLeitura) return DadosLeitura.Any(x => x.EnderecoRx == Modulo.DirMotor._EnderecoCAN_Rx && x.UltimoComandoRecebido > Inicio); }, tempoMaximoMs: 500, intervaloMs: 50
                );

                bool respondeu;
                lock (DadosLeitura)
                    respondeu = DadosLeitura.Any(x => x.EnderecoRx == Modulo.DirMotor._EnderecoCAN_Rx && x.UltimoComandoRecebido > Inicio);
                if (respondeu)
                {
                    Mod_IDs.Add(Modulo.Modulo_ID);
                }
            }

            if (Mod_IDs.Any())
            {
                DefinirDispositivo(Mod_IDs);
            }

            // True when at least one module answered; the mapping above runs only in that case.
            return Mod_IDs.Any();
        }

        /// <summary>
        /// Called only with modules that answered. Each module is matched to its read entry by Tx
        /// address, which supplies the firmware version (empty when FV is null). A module that
        /// already has a Dir mapping is skipped, so repeated probes add no duplicates.
        /// </summary>
        private static void DefinirDispositivo(List<string> Mod_IDs)
        {
            foreach (var Mod_ID in Mod_IDs)
            {
                var Modulo = Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.FirstOrDefault(x => x.Modulo_ID == Mod_ID);
                if (!SerialService.DispositivosMapeados.Any(x => x.Dispositivo == T_Code.Dir && x.Mod_ID == Mod_ID))
                {
                    MKS057DModel dados;
                    lock (DadosLeitura)
                        dados = DadosLeitura.FirstOrDefault(x => x.EnderecoTx == Modulo.DirMotor._EnderecoCAN_Tx);
                    if (dados != null)
                    {
                        SerialService.DispositivosMapeados.Add(new DispositivoDetalhesModel
                        {
                            Dispositivo = T_Code.Dir,
                            Endereco = CanManager.CanService._portName,
                            Versao = (dados.FV ?? "").ToString(),
                            Mod_ID = Mod_ID,
                        });

                        // TryGetValue leaves dic null when the key is missing, so the inner
                        // dictionary is created before the indexer below uses it.
                        Variaveis.OperacaoEmAndamento.ModsCalibragem.TryGetValue(T_Code.Dir, out var dic);
                        if (dic == null)
                            Variaveis.OperacaoEmAndamento.ModsCalibragem.Add(T_Code.Dir, new Dictionary<string, bool>());

                        // Marks the module as not yet calibrated, overwriting any earlier value.
                        Variaveis.OperacaoEmAndamento.ModsCalibragem[T_Code.Dir][Mod_ID] = false;

                    }
                }
            }
        }

        /// <summary>
        /// Pulse mode: with reduction 10, pulses per degree are 3200 * 10 / 360 ≈ 88.89, so 90°
        /// gives 8000. Other modes return the angle times the reduction, so 90° gives 900.
        /// Convert.ToInt32 rounds to the nearest integer and throws OverflowException outside the
        /// int range.
        /// </summary>
        private static int ConverterAnguloParaValor(double _angulo, ModosControle modo)
        {
            int valor = 0;
            if (modo == ModosControle.Pulsos)
            {
                double pulsosPorRotacao = _MStep * 200.0;
                double pulsosPorGrau = pulsosPorRotacao * VariaveisEquipamento.ReducaoDirecional / 360.0;
                valor = Convert.ToInt32(_angulo * pulsosPorGrau);
            }
            else
            {
                valor = Convert.ToInt32(_angulo * VariaveisEquipamento.ReducaoDirecional);
            }


            return valor;
        }

        private static void EnviarComando(T_Code Dispositivo, byte idTx, byte idRx, byte funcCode, byte[] payload = null, bool get = true)
        {
            // The function code is passed twice. The get flag is true only for data requests and
            // false for every setter and motion command.
            CanManager.CanService.AdicionarMensagemNaFila(Dispositivo, idTx, idRx, funcCode, funcCode, payload, get);
        }

        // ==========================
        // Configuração
        // ==========================
        public static void SetModoOperacao(byte idTx, byte idRx, byte modo)
        {
            // Code 0x82 with the mode in a single payload byte.
            EnviarComando(Dispositivo, idTx, idRx, 0x82, new byte[] { modo }, false);
        }

        public static void RequisitarDado(byte idTx, byte idRx, MksHandler.MksFuncCode dado)
        {
            EnviarComando(Dispositivo, idTx, idRx, (byte)dado, null, true);
        }

        public static void SetZero(byte idTx, byte idRx)
        {
            // Code 0x92 with no payload, the same value as MksFuncCode.SetZero.
            EnviarComando(Dispositivo, idTx, idRx, 0x92, get: false);
        }


        // ==========================
        // Controle do Motor
        // ==========================
        public static void Parar(byte idTx, byte idRx, ModosControle modo = ModosControle.AnguloAbsoluto)
        {
            // The stop code matches the motion mode: 0xFD for pulses, 0xF4 for relative angle,
            // 0xF5 otherwise. The payload is a single zero byte.
            byte funcCode = modo == ModosControle.Pulsos ? (byte)0xFD : modo == ModosControle.AnguloRelativo ? (byte)0xF4 : (byte)0xF5;
            EnviarComando(Dispositivo, idTx, idRx, funcCode, new byte[1], false);
        }

        /// <summary>
        /// Builds a six-byte payload: speed high byte, speed low byte, acceleration 0, then a
        /// 24-bit position most significant byte first. The cast to ushort keeps only the low 16
        /// bits of velocidade. On little-endian hosts BitConverter puts the low byte at index 0,
        /// which is why index 1 is sent first.
        /// </summary>
        public static void Movimento(byte idTx, byte idRx, double angulo, int velocidade, Sentido sentido = Sentido.Horario, ModosControle modo = ModosControle.AnguloAbsoluto)
        {
            var payload = new List<byte>();
            ushort vel = (ushort)velocidade;
            byte[] velBytes = BitConverter.GetBytes(vel);

            byte acc = 0x00;

            if (modo == ModosControle.Pulsos)
            {
                byte dirBit = sentido == Sentido.Horario ? (byte)0x80 : (byte)0x00;
                uint pulsos = (uint)ConverterAnguloParaValor(angulo, modo);
                byte[] pulsosBytes = BitConverter.GetBytes(pulsos);

                // Direction is carried in the top bit of the speed high byte, so only speeds up to
                // 0x7FFF keep their own value there.
                velBytes[1] |= dirBit;

                payload.Add(velBytes[1]); // Byte 1st
                payload.Add(velBytes[0]); // Byte 2nd
                payload.Add(acc);         // Acceleration
                // Only the low three bytes of the pulse count are sent. For example 8000 =
                // 0x001F40 goes out as 00 1F 40.
                payload.Add(pulsosBytes[2]); // Pulse MSB
                payload.Add(pulsosBytes[1]);
                payload.Add(pulsosBytes[0]); // Pulse LSB

                EnviarComando(Dispositivo, idTx, idRx, 0xFD, payload.ToArray(), false);
            }
            else
            {
                int angulo_converte = ConverterAnguloParaValor(angulo, modo);
                // Going through the decimal string returns the same number, now held as a long.
                long axisAngle = Convert.ToInt32(angulo_converte.ToString(), 10);

                // Scales the reduced angle to encoder counts at 16384 per 360°, with integer
                // division. For example 900 * 16384 / 360 = 40960 = 0x00A000, sent as 00 A0 00.
                byte[] axisBytes = BitConverter.GetBytes(axisAngle * 16384L / 360L);
                byte[] axis48 = new byte[] { axisBytes[2], axisBytes[1], axisBytes[0] };

                payload.AddRange(new byte[] { velBytes[1], velBytes[0] });
                payload.Add(acc);
                payload.AddRange(axis48);

                byte funcCode = modo == ModosControle.AnguloRelativo ? (byte)0xF4 : (byte)0xF5;
                EnviarComando(Dispositivo, idTx, idRx, funcCode, payload.ToArray(), false);
            }
        }

        public static void AlterarStatusMotor(byte idTx, byte idRx, bool Habilitado)
        {
            byte estado = Habilitado ? (byte)0x01 : (byte)0x00;
            // Code 0xF3 with 1 to enable the motor and 0 to disable it.
            EnviarComando(Dispositivo, idTx, idRx, 0xF3, new byte[] { estado }, false);
        }



        /// <summary>
        /// Registered for each module's Rx address. Each message is decoded by its first data byte
        /// into the entry for its address pair, and the entry is then stamped with the time of
        /// receipt.
        /// </summary>
        public class MksHandler : ICanMessageHandler
        {
            public enum MksFuncCode : byte
            {
                EncoderCarregado = 0x30,
                EncoderAcumulado = 0x31,
                RPM = 0x32,
                PulsosRecebidos = 0x33,
                IO = 0x34,
                Versao = 0x40,
                ErroAcumulado = 0x36,
                SetZero = 0x92,
                HabilitarMotor = 0xF3,
                ModoControleAnguloRelativo = 0xF4,
                ModoControleAnguloAbsoluto = 0xF5,
                ModoControlePulsos = 0xFD,
            };

            public T_Code Dispositivo { get; set; } = MKS057DCanService.Dispositivo;

            /// <summary>
            /// Reads six big-endian bytes into the low six bytes of a little-endian buffer and
            /// fills the top two bytes from bit 47 to sign-extend. For example FF FF FF FF FF FE
            /// gives -2. BitConverter.ToInt64 reads the buffer in host order.
            /// </summary>
            private long DecodeInt48(byte[] data, int startIndex)
            {
                byte[] buffer = new byte[8];
                for (int i = 0; i < 6; i++)
                    buffer[i] = data[startIndex + 5 - i]; // carrega em little-endian
                buffer[6] = ((buffer[5] & 0x80) != 0) ? (byte)0xFF : (byte)0x00;
                buffer[7] = buffer[6];
                return BitConverter.ToInt64(buffer, 0);
            }

            /// <summary>
            /// For example 0x01 0xF4 gives 500.
            /// </summary>
            static ushort DecodeUInt16BE(byte[] data, int startIndex)
            {
                return (ushort)((data[startIndex] << 8) | (data[startIndex + 1]));
            }
            /// <summary>
            /// Inverse of the pulse branch of ConverterAnguloParaValor: with reduction 10, 8000 /
            /// (3200 * 10 / 360) = 90°.
            /// </summary>
            private double PulsosRecebidosParaAngulo(int valor)
            {
                var d = VariaveisEquipamento.ReducaoDirecional;
                var pulso = MKS057DCanService._MStep * 200.0;
                var pulsos_reducao = (pulso * d) / 360.0;

                double saida = valor / pulsos_reducao;

                return saida;
            }

            /// <summary>
            /// 16384 counts per revolution, so 4096 counts give 90°.
            /// </summary>
            private double PulsosEncoderParaAngulo(int valor)
            {
                var saida = (valor * 360.0) / 16384.0;

                return saida;
            }

            /// <summary>
            /// Acts on a change of IN1 whose dt is at most 0.5. Zeroing is requested only if the
            /// module's driver is found, the pulse angle is at least its FolgaMecanica, and the
            /// pulse count was read within the last second. The zeroing runs on a task that is not
            /// awaited, so message handling returns without waiting for it.
            /// </summary>
            private void VerificarAnguloZero(MKS057DModel item, bool estadoAnterior)
            {
                if (item.EntradaIN1.valor != estadoAnterior && item.EntradaIN1.dt <= 0.5)
                {
                    // The driver is found by Tx address; with no match it is null and nothing is
                    // zeroed.
                    var driver = Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.FirstOrDefault(x => x.DirMotor._EnderecoCAN_Tx == item.EnderecoTx)?.DirMotor;
                    var tempo_mudanca = (DateTime.Now - item.NumeroPulsos.lidoEm).TotalSeconds;

                    if (driver != null && Math.Abs(item.AnguloPulsos) >= driver.FolgaMecanica && tempo_mudanca <= 1)
                    {
                        _ = Task.Run(async () =>
                        {
                            //  Final de curso reconhecido, reiniciar ângulo de saída como sendo 0
                            await driver.SetZero();
                        });
                    }
                }
            }

            /// <summary>
            /// Lookup and insert happen under one lock, so two first messages from the same pair
            /// cannot add two entries.
            /// </summary>
            private MKS057DModel ObterOuCriar(byte idTx, byte idRx)
            {
                // Proteção de acesso concorrente
                lock (DadosLeitura)
                {
                    var item = DadosLeitura.FirstOrDefault(x => x.EnderecoTx == idTx && x.EnderecoRx == idRx);
                    if (item == null)
                    {
                        item = new MKS057DModel { EnderecoTx = idTx, EnderecoRx = idRx };
                        DadosLeitura.Add(item);
                    }
                    return item;
                }
            }

            public void ProcessarMensagem(CanMessage mensagem)
            {
                // Codes missing from the enum still cast and match no case, so only the timestamp
                // at the end changes.
                MksFuncCode FuncCode = (MksFuncCode)mensagem.DataRx[0];
                byte[] Dados = (byte[])mensagem.DataRx;

                MKS057DModel item = ObterOuCriar(mensagem.IdTx, mensagem.IdRx);

                switch (FuncCode)
                {
                    case MksFuncCode.EncoderCarregado:
                        if (Dados != null && Dados.Length >= 7)
                        {
                            // A signed 32-bit turn count (bytes 1-4) plus a 16-bit in-turn value
                            // (bytes 5-6). For example turns 2 and value 4096 give 2 * 16384 +
                            // 4096 = 36864 counts, which is 810°.
                            int carregado = (Dados[1] << 24) | (Dados[2] << 16) | (Dados[3] << 8) | Dados[4];
                            ushort inc = (ushort)((Dados[5] << 8) | Dados[6]);
                            int total = (int)(carregado * 16384.0) + inc;

                            item.NumeroPulsosRelativo = total;
                            item.AnguloPulsosRelativo = PulsosEncoderParaAngulo(total);
                        }
                        break;
                    case MksFuncCode.EncoderAcumulado:
                        if (Dados != null && Dados.Length >= 7)
                        {
                            // The 48-bit count is cut down to int when it is stored.
                            long valor = DecodeInt48(Dados, 1);

                            item.NumeroPulsosAbsoluto = (int)valor;
                            item.AnguloPulsosAbsoluto = PulsosEncoderParaAngulo((int)valor);
                        }
                        break;

                    case MksFuncCode.RPM:
                        if (Dados != null && Dados.Length >= 3)
                        {
                            item.Velocidade = DecodeUInt16BE(Dados, 1);
                        }
                        break;

                    case MksFuncCode.PulsosRecebidos:
                        if (Dados != null && Dados.Length >= 6)
                        {
                            // Bytes 1-4 are read big-endian, although the frame must be at least
                            // six bytes long.
                            int valorNovo = (Dados[1] << 24) | (Dados[2] << 16) | (Dados[3] << 8) | Dados[4];
                            if ((Dados[1] & 0x80) != 0)
                            {
                                valorNovo |= unchecked((int)0xFF000000);
                            }

                            item.NumeroPulsos.valor = valorNovo;
                            item.AnguloPulsos = PulsosRecebidosParaAngulo(valorNovo);
                        }
                        break;

                    case MksFuncCode.IO:
                        if (Dados != null && Dados.Length >= 3)
                        {
                            // Bits 0-1 are inputs IN1 and IN2, and bits 2-3 are outputs. For
                            // example 0x05 gives IN1 on, IN2 off, OUT1 on and OUT2 off.
                            byte ioStatus = Dados[1];

                            item.Entradas = new List<bool> { false, false };
                            item.Entradas[0] = (ioStatus & 0x01) != 0;
                            item.Entradas[1] = (ioStatus & 0x02) != 0;

                            item.Saidas = new List<bool> { false, false };
                            item.Saidas[0] = (ioStatus & 0x04) != 0;
                            item.Saidas[1] = (ioStatus & 0x08) != 0;

                            // Atualiza estado da entrada
                            bool estadoAnterior = item.EntradaIN1.valor;
                            // The previous state is captured before this overwrite so
                            // VerificarAnguloZero can detect a change.
                            item.EntradaIN1.valor = item.Entradas[0];
                            VerificarAnguloZero(item, estadoAnterior);
                        }
                        break;

                    case MksFuncCode.ErroAcumulado:
                        if (Dados != null && Dados.Length >= 3)
                        {
                            item.ErroAcumulado = DecodeUInt16BE(Dados, 1);
                        }
                        break;
                    case MksFuncCode.Versao:
                        if (Dados != null && Dados.Length >= 6)
                        {
                            string versaoFirmware = $"{Dados[1]}.{Dados[2]}.{Dados[3]}.{Dados[4]}";
                            item.FV = versaoFirmware;
                        }
                        break;
                    case MksFuncCode.ModoControleAnguloRelativo:
                    case MksFuncCode.ModoControleAnguloAbsoluto:
                    case MksFuncCode.ModoControlePulsos:
                        if (Dados != null && Dados.Length >= 2)
                        {
                            // Replies to the three motion codes carry their status in byte 1.
                            MksMovimentStatus status = (MksMovimentStatus)Dados[1];

                            item.StatusMovimento = status;
                        }
                        break;
                }

                // Set after every message, including unknown codes and frames too short to decode.
                // VerificaDispositivoConectado uses this timestamp to detect a reply.
                item.UltimoComandoRecebido = DateTime.Now;
            }
        }
    }
}
