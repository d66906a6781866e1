/*
 * Keeps one static, process-wide outgoing message queue shared by all devices and guarded by a
 * single lock. Callers enqueue with AdicionarMensagemFila after IniciarRotinas has created the
 * list and started the timer. Each timer tick removes duplicate pending messages and acknowledged
 * ones, sends the highest-priority oldest unsent message for each device whose queue is free, and
 * finally puts unanswered messages back in the queue. A device is held while its oldest sent,
 * unanswered message awaits a callback, for up to 1500 ms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LanveVio.Models;
using LanveVio.Models.Enums;

namespace LanveVio.Services
{
    public class FilaService
    {
        private static readonly object _lock = new();
        private static List<MensagemFilaModel> MensagensFila;

        /// <summary>
        /// Ids come from Interlocked.Increment minus one, so the first message gets Id 1 and no
        /// lock is needed.
        /// </summary>
        private static int _counter = 1;
        private static bool DebugMessages = false;

        /// <summary>
        /// Replaced on every IniciarRotinas call.
        /// </summary>
        private static AsyncTaskTimerModel tmrFila;

        public static bool Liberado
        {
            get
            {
                lock (_lock)
                {
                    // True when no unsent message was added in the last 10 seconds: an unsent
                    // message added 3 s ago makes it false, while one added 12 s ago is ignored.
                    // It is also true before the list exists.
                    return MensagensFila == null || !MensagensFila.Any(x => !x.Enviado && x.AdicionadoEm.AddSeconds(10) > DateTime.Now);
                }
            }
        }

        #region "Rotinas de inicialização"
        public static void IniciarRotinas()
        {
            lock (_lock)
            {
                // The list is replaced, dropping any pending messages from an earlier start; the
                // old timer is disposed only after this.
                MensagensFila = new List<MensagemFilaModel>();
            }
            PararRotinas();

            tmrFila = new AsyncTaskTimerModel("tmrFila", tmrFila_Tick, 100, null, 60000);
            tmrFila.Start();
        }

        public static void PararRotinas()
        {
            // Only the timer is disposed; the message list is kept.
            tmrFila?.Dispose();
        }
        #endregion

        /// <summary>
        /// The list is null until IniciarRotinas creates it, so calling this earlier throws on Add.
        /// </summary>
        public static void AdicionarMensagemFila(string Modulo_ID, T_Code Dispositivo, string Mensagem, bool _prioridade, bool _aguardaCallback)
        {
            string XModulo_ID = Modulo_ID;
            T_Code XDispositivo = Dispositivo;
            string XMensagem = Mensagem;

            MensagemFilaModel msg = new MensagemFilaModel
            {
                Id = Interlocked.Increment(ref _counter) - 1,
                ID_Modulo = XModulo_ID,
                Dispositivo = XDispositivo,
                Mensagem = XMensagem,
                AdicionadoEm = DateTime.Now,
                Enviado = false,
                Recebido = false,
                Prioridade = _prioridade,
                AguardaCallback = _aguardaCallback,
                Reenvios = 0
            };
            // The message is added to MensagensFila and dispatched by the queue timer.
            // The queue rules below apply only to entries already in the list.
            lock (_lock)
            {
                MensagensFila.Add(msg);
            }
        }
        #region "Marcação de itens que foram enviados e recebidos"
        public static void MarcarMensagemEnviada(int Id)
        {
            lock (_lock)
            {
                var Mensagem = MensagensFila.FirstOrDefault(x => x.Id == Id);
                // Only a message still marked unsent is changed, so a repeated call keeps the
                // first EnviadoEm.
                if (Mensagem != null && !Mensagem.Enviado)
                {
                    try
                    {
                        Mensagem.Enviado = true;
                        Mensagem.EnviadoEm = DateTime.Now;

                        if (DebugMessages)
                        {
                            Console.WriteLine($"Mensagem {Id} marcada como enviada: {Mensagem.Mensagem}");
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"Erro ao marcar mensagem como enviada: {ex.Message}");
                    }
                }
            }
        }

        public static void MarcarMensagemRecebida(int Id)
        {
            lock (_lock)
            {
                var Mensagem = MensagensFila.FirstOrDefault(x => x.Id == Id);
                if (Mensagem != null && !Mensagem.Recebido)
                {
                    try
                    {
                        // Receiving also sets Enviado, so a received message is never picked for
                        // sending again and is removed by the next RemoverDuplicatas.
                        Mensagem.Enviado = true;
                        Mensagem.Recebido = true;
                        Mensagem.RecebidoEm = DateTime.Now;

                        if (DebugMessages)
                        {
                            Console.WriteLine($"Mensagem {Id} marcada como recebida: {Mensagem.Mensagem}");
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"Erro ao marcar mensagem como recebida: {ex.Message}");
                    }
                }
            }
        }
        #endregion

        #region "Rotinas para gerencimento das filas"
        private static bool RealizarEnvio(MensagemFilaModel Mensagem)
        {
            try
            {
                // Sending succeeds only if a connected service exists for the message's device
                // type; otherwise false is returned and the message stays unsent for the next
                // tick.
                var serviceEncontrado = Variaveis.DispositivosConectados
                    .FirstOrDefault(x => x.Dispositivo == Mensagem.Dispositivo);

                if (serviceEncontrado == null)
                    return false;

                // The message is marked received, and therefore sent, at once without waiting for
                // a reply.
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
                // Covers unsent messages for the device, whether still waiting their turn or put
                // back by a retry.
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
        private static bool FilaLiberada(T_Code Dispositivo)
        {
            lock (_lock)
            {
                var mensagens = MensagensFila
                    .Where(x => x.Dispositivo == Dispositivo)
                    .OrderBy(x => x.AdicionadoEm);

                // Only the oldest sent-but-unanswered message for the device decides whether the
                // device is free.
                var pendente = mensagens.FirstOrDefault(x => x.Enviado && !x.Recebido);

                // Se não há mensagem pendente (já foi respondida ou nunca enviada) → liberar fila
                // Senão, verifica se a mensagem exige callback e se o tempo de espera passou
                bool Response = pendente == null || !pendente.AguardaCallback || pendente.EnviadoEm.Value.AddMilliseconds(1500) <= DateTime.Now;

                // E.g. a message sent at t = 0 that awaits a callback blocks its device until t =
                // 1.5 s; one that does not await a callback never blocks.
                return Response;
            }
        }
        #endregion

        #region "Rotinas de Controle de Fila"
        /// <summary>
        /// ExecutarTickAsync contains no await, so the whole tick runs synchronously before the
        /// returned task completes.
        /// </summary>
        public static async Task tmrFila_Tick()
        {
            await ExecutarTickAsync();
        }

        private static async Task ExecutarTickAsync() // Rotina que gerencia as filas para envio 
        {
            #region "Rotinas de gerenciamento de mensagens para os módulos"
            // Limpar histórico de envios (por conta da sobrecarga das filas separadas por dispositivo)
            RemoverDuplicatas();

            // Rotina de controle da fila
            lock (_lock)
            {
                // Grouping is lazy and runs inside the lock; the nested locks below and in
                // FilaLiberada re-enter the same monitor on this thread, so they do not block.
                var Filas = MensagensFila
                    .Where(x => !x.Enviado)
                    .GroupBy(x => x.Dispositivo);

                foreach (var Fila in Filas)
                {
                    if (FilaLiberada(Fila.Key))
                    {
                        MensagemFilaModel Mensagem;
                        lock (_lock)
                        {
                            // Priority messages come first because true sorts before false in
                            // descending order, then the oldest; at most one message per device is
                            // sent each tick.
                            Mensagem = MensagensFila
                                .Where(x => x.Dispositivo == Fila.Key)
                                .OrderByDescending(x => x.Prioridade)
                                .ThenBy(x => x.AdicionadoEm)
                                .FirstOrDefault(x => !x.Enviado);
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

            // Runs after sending, so a message put back here becomes eligible only on the next
            // tick.
            VerificarMensagensSemResposta();
            #endregion
        }
        private static void RemoverDuplicatas() // Rotina que remove comandos duplcados (em andamento)
        {
            lock (_lock)
            {
                // Pending messages with the same device, module and text collapse to the oldest
                // one, so three identical pending commands leave one; sent messages are untouched.
                var novasMensagens = MensagensFila
                    .Where(x => !x.Enviado) // só duplicados pendentes
                    .GroupBy(x => new { x.Dispositivo, x.ID_Modulo, x.Mensagem })
                    .Select(g => g.OrderBy(x => x.AdicionadoEm).First()) // mantém a mais antiga
                    .ToList();

                // Unsent entries are removed and re-added, moving them to the end of the list;
                // sending order is unaffected because selection sorts explicitly. Messages both
                // sent and received are then deleted.
                MensagensFila.RemoveAll(x => !x.Enviado);
                MensagensFila.AddRange(novasMensagens);

                // Remove mensagens antigas que já foram recebidas
                MensagensFila.RemoveAll(x => x.Enviado && x.Recebido);
            }
        }

        private static void VerificarMensagensSemResposta()
        {
            lock (_lock)
            {
                // Sent messages with no reply after 1500 ms are requeued while they have fewer
                // than 5 resends. After the fifth, they stay sent and unanswered, are not retried,
                // and are not removed by RemoverDuplicatas.
                var pendentes = MensagensFila
                    .Where(x => x.Enviado &&                                                    // se já foi enviado
                                !x.Recebido &&                                                  // mas ainda não recebeu estado
                                x.EnviadoEm.Value.AddMilliseconds(1500) <= DateTime.Now &&      // mas já passou o tempo permitido
                                x.Reenvios < 5                                                  // mas não ultrapassou o limite de reenvios
                    ).ToList();

                foreach (var p in pendentes)
                {
                    p.Enviado = false; // volta pra fila
                    // The fresh timestamp places the retried message behind older ones of the same
                    // priority and makes it count toward Liberado's 10-second window again.
                    p.AdicionadoEm = DateTime.Now; // atualiza o horário original do envio (para dar prioridade na fila pela nova data de envio)
                    p.Reenvios++; // Apenas para guardar as estátisticas de reenvios
                }
            }
        }
        #endregion
    }
}
