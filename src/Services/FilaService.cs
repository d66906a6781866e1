/*
 * Queues text messages per connected device and hands them out one at a time per device.
 * AdicionarMensagemFila stores a message and tries to send it at once. A timer built in
 * IniciarRotinas calls tmrFila_Tick, which drops duplicates and finished messages, sends the next
 * message for each free device, and requeues sent messages still unanswered after 1500 ms. All
 * state is static, and every access to MensagensFila goes through _lock. IniciarRotinas must run
 * before any other member except Liberado, because the list stays null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LanveVio.Models;
using static LanveVio.Models.Enums;

namespace LanveVio.Services
{
    public class FilaService
    {
        /// <summary>
        /// Monitor locks are reentrant, so the nested locks and lock-taking calls inside
        /// ExecutarTickAsync run on the same thread without deadlocking.
        /// </summary>
        private static readonly object _lock = new object();
        private static List<MensagemFilaModel> MensagensFila;
        /// <summary>
        /// Starts at 1 so the first Id handed out is 1: Increment returns 2, minus 1.
        /// </summary>
        private static int _counter = 1;
        private static bool DebugMessages = false;
        private static AsyncTaskTimerModel tmrFila;
        /// <summary>
        /// True when no unsent message is younger than 10 seconds, so older stuck messages do not
        /// keep it false.
        /// </summary>
        public static bool Liberado
        {
            get
            {
                lock (_lock)
                {
                    return MensagensFila == null || !MensagensFila.Any(x => !x.Enviado && x.AdicionadoEm.AddSeconds(10) > DateTime.Now);
                }
            }
        }

        /// <summary>
        /// Replaces the list before stopping the old timer, so anything still queued is dropped.
        /// </summary>
        public static void IniciarRotinas()
        {
            lock (_lock)
            {
                MensagensFila = new List<MensagemFilaModel>();
            }
            PararRotinas();
            tmrFila = new AsyncTaskTimerModel("tmrFila", tmrFila_Tick, 100, null, 60000);
            tmrFila.Start();
        }

        public static void PararRotinas()
        {
            tmrFila?.Dispose();
        }
        public static void AdicionarMensagemFila(string Modulo_ID, T_Code Dispositivo, string Mensagem, bool _prioridade, bool _aguardaCallback)
        {
            // Id comes from Interlocked.Increment, which keeps Ids unique even when several
            // threads add messages at the same time.
            MensagemFilaModel msg = new MensagemFilaModel
            {
                Id = Interlocked.Increment(ref _counter) - 1,
                ID_Modulo = Modulo_ID,
                Dispositivo = Dispositivo,
                Mensagem = Mensagem,
                AdicionadoEm = DateTime.Now,
                Enviado = false,
                Recebido = false,
                Prioridade = _prioridade,
                AguardaCallback = _aguardaCallback,
                Reenvios = 0
            };

            lock (_lock)
            {
                MensagensFila.Add(msg);
            }

            // This send attempt happens outside the lock. If the device is not connected, the
            // message stays unsent and the timer retries it.
            if (RealizarEnvio(msg))
            {
                MarcarMensagemEnviada(msg.Id);
            }
        }

        /// <summary>
        /// Does nothing for unknown Ids or messages already marked sent. It also does nothing after
        /// RealizarEnvio succeeds, since that already set Enviado.
        /// </summary>
        public static void MarcarMensagemEnviada(int Id)
        {
            lock (_lock)
            {
                MensagemFilaModel msg = MensagensFila.FirstOrDefault(x => x.Id == Id);
                if (msg != null && !msg.Enviado)
                {
                    try
                    {
                        msg.Enviado = true;
                        msg.EnviadoEm = DateTime.Now;

                        if (DebugMessages)
                        {
                            Console.WriteLine($"Mensagem {Id} marcada como enviada: {msg.Mensagem}");
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"Erro ao marcar mensagem como enviada: {ex.Message}");
                    }
                }
            }
        }
        /// <summary>
        /// Sets Enviado as well, so a message received before being marked sent is never picked for
        /// sending again.
        /// </summary>
        public static void MarcarMensagemRecebida(int Id)
        {
            lock (_lock)
            {
                MensagemFilaModel msg = MensagensFila.FirstOrDefault(x => x.Id == Id);
                if (msg != null && !msg.Recebido)
                {
                    try
                    {
                        msg.Enviado = true;
                        msg.Recebido = true;
                        msg.RecebidoEm = DateTime.Now;

                        if (DebugMessages)
                        {
                            Console.WriteLine($"Mensagem {Id} marcada como recebida: {msg.Mensagem}");
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"Erro ao marcar mensagem como recebida: {ex.Message}");
                    }
                }
            }
        }

        /// <summary>
        /// Success here only means the device is in DispositivosConectados. In that case the
        /// message is marked received straight away.
        /// </summary>
        private static bool RealizarEnvio(MensagemFilaModel Mensagem)
        {
            try
            {
                var _disp = Variaveis.DispositivosConectados.FirstOrDefault(x => x.Dispositivo == Mensagem.Dispositivo);
                if (_disp == null)
                {
                    return false;
                }

                MarcarMensagemRecebida(Mensagem.Id);
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Erro ao enviar mensagem para o dispositivo {Mensagem.Dispositivo}: {ex.Message}");
                return false;
            }
        }

        public static bool ExistemMensagensPendentesEnvio(T_Code Dispositivo)
        {
            lock (_lock)
            {
                return MensagensFila.Any(x => x.Dispositivo == Dispositivo && !x.Enviado);
            }
        }
        public static bool ExistemMensagensPendentesResposta(T_Code Dispositivo)
        {
            lock (_lock)
            {
                return MensagensFila.Any(x => x.Dispositivo == Dispositivo && x.Enviado && !x.Recebido);
            }
        }
        /// <summary>
        /// A device is blocked only while its oldest sent-but-unanswered message waits for a
        /// callback and was sent less than 1500 ms ago. Example: a message sent at t=0 blocks the
        /// device until t=1.5 s.
        /// </summary>
        private static bool FilaLiberada(T_Code Dispositivo)
        {
            lock (_lock)
            {
                var Filas = MensagensFila.Where(x => x.Dispositivo == Dispositivo).OrderBy(x => x.AdicionadoEm);
                MensagemFilaModel Mensagem = Filas.FirstOrDefault(x => x.Enviado && !x.Recebido);
                return Mensagem == null || (Mensagem.AguardaCallback == false || Mensagem.EnviadoEm.Value.AddMilliseconds(1500) <= DateTime.Now);
            }

        }
        public static async Task tmrFila_Tick()
        {
            await ExecutarTickAsync();
        }

        /// <summary>
        /// Order matters: cleanup first, then one send per free device, then requeue timed-out
        /// messages so the next tick can resend them.
        /// </summary>
        private static async Task ExecutarTickAsync()
        {
            RemoverDuplicatas();

            lock (_lock)
            {
                var Filas = MensagensFila.Where(x => !x.Enviado).GroupBy(x => x.Dispositivo);
                foreach (var Fila in Filas)
                {
                    if (FilaLiberada(Fila.Key))
                    {
                        MensagemFilaModel Mensagem;
                        lock (_lock)
                        {
                            // Picks a priority message first; among equal priority, the oldest
                            // AdicionadoEm.
                            Mensagem = MensagensFila.Where(x => x.Dispositivo == Fila.Key).OrderByDescending(x => x.Prioridade).ThenBy(x => x.AdicionadoEm).FirstOrDefault(x => !x.Enviado);
                        }
                        if (Mensagem != null)
                        {
                            if (RealizarEnvio(Mensagem))
                            {
                                MarcarMensagemEnviada(Mensagem.Id);
                            }
                        }
                    }
                }
            }

            VerificarMensagensSemResposta();
        }

        private static void RemoverDuplicatas()
        {
            lock (_lock)
            {
                // Keeps only the earliest unsent copy for each device, module and text
                // combination. Sent messages are untouched.
                var mensagensUnicas = MensagensFila.Where(x => !x.Enviado).GroupBy(x => new { x.Dispositivo, x.ID_Modulo, x.Mensagem }).Select(g => g.OrderBy(x => x.AdicionadoEm).First()).ToList();

                MensagensFila.RemoveAll(x => !x.Enviado);
                MensagensFila.AddRange(mensagensUnicas);

                // Messages both sent and received are finished and leave the list here.
                MensagensFila.RemoveAll(x => x.Enviado && x.Recebido);
            }
        }

        private static void VerificarMensagensSemResposta()
        {
            lock (_lock)
            {
                // After five resends a message is no longer requeued and remains sent but
                // unreceived.
                var mensagensSemResposta = MensagensFila.Where(x => x.Enviado && !x.Recebido && x.EnviadoEm.Value.AddMilliseconds(1500) <= DateTime.Now && x.Reenvios < 5).ToList();

                foreach (var item in mensagensSemResposta)
                {
                    item.Enviado = false;
                    // Resetting AdicionadoEm puts the resent message behind others of the same
                    // priority and restarts its 10-second window for Liberado.
                    item.AdicionadoEm = DateTime.Now;
                    item.Reenvios++;
                }
            }
        }
    }
}
