/*
 * Keeps one MQTT client connected to a broker and hands incoming messages to registered topic
 * entries. The constructor starts ManterConexao in the background, and that loop reconnects and
 * resubscribes every entry whose Inscrever flag is set. AdicionarNovoTopico and UnsubscribeAsync
 * change that flag. MensagemRecebida appends each message to the Mensagens of every matching entry
 * and starts its callback, so Topicos is shared between callers and the client's receive handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using MqttClientStub;

namespace LanveVio.Services
{
    /// <summary>
    /// Cliente MQTT de um broker: mantém a conexão (reconectando quando cai), inscreve os tópicos
    /// marcados e guarda as mensagens recebidas na lista de cada tópico.
    /// </summary>
    public class MqttService
    {
        public class MqttTopicosModel
        {
            public string Topico { get; set; }
            public bool Inscrever { get; set; }
            public int QoS { get; set; }
            public Func<MqttTopicosMensagensModel, Task> Callback { get; set; }
            /// <summary>
            /// Every received message is appended, and nothing here removes them, so the list grows
            /// for as long as the entry exists.
            /// </summary>
            public List<MqttTopicosMensagensModel> Mensagens { get; set; } = new List<MqttTopicosMensagensModel>();
        }

        public class MqttTopicosMensagensModel
        {
            public string Mensagem { get; set; }
            public DateTime Momento { get; set; }
        }

        private readonly MqttClient cliente = new MqttClient();
        private readonly string Host;
        private readonly int Porta;

        public List<MqttTopicosModel> Topicos { get; set; } = new List<MqttTopicosModel>();

        public MqttService(string host, int port)
        {
            Host = host;
            Porta = port;
            cliente.MessageReceived += MensagemRecebida;
            // The loop is started without being awaited and never ends, so the constructor returns
            // before the first connection attempt.
            _ = Task.Run(() => ManterConexao());
        }

        /// <summary>
        /// Tenta conectar a cada 5 s enquanto desconectado e, ao conectar, inscreve de novo os
        /// tópicos marcados com Inscrever.
        /// </summary>
        private async Task ManterConexao()
        {
            while (true)
            {
                if (!cliente.IsConnected)
                {
                    try
                    {
                        // A random 12-character suffix gives each connection attempt its own
                        // client id.
                        await cliente.ConnectAsync(Host, Porta, "LanveVio-" + Guid.NewGuid().ToString("N").Substring(0, 12)).ConfigureAwait(false);
                        // A copy of the list is walked, so topics added during the awaits do not
                        // disturb the enumeration.
                        foreach (var topico in Topicos.Where(x => x.Inscrever).ToList())
                        {
                            await cliente.SubscribeAsync(topico.Topico, topico.QoS).ConfigureAwait(false);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"[MQTT {Host}:{Porta}] - {ex.Message}");
                    }
                }
                await Task.Delay(5000).ConfigureAwait(false);
            }
        }

        private void MensagemRecebida(string topico, byte[] conteudo)
        {
            // Matching uses the exact topic string, so every entry with that string, duplicates
            // included, gets its own message object, while an entry holding a wildcard filter
            // matches no concrete topic.
            foreach (var item in Topicos.Where(x => x.Topico == topico).ToList())
            {
                var mensagem = new MqttTopicosMensagensModel() { Mensagem = Encoding.UTF8.GetString(conteudo), Momento = DateTime.Now };
                item.Mensagens.Add(mensagem);
                // The callback's Task is discarded, so a failing callback never reaches this
                // handler.
                _ = item.Callback?.Invoke(mensagem);
            }
        }

        public async Task<MqttTopicosModel> AdicionarNovoTopico(string topico, bool inscrever, int qos, Func<MqttTopicosMensagensModel, Task> callback = null)
        {
            var novoTopico = new MqttTopicosModel() { Topico = topico, Inscrever = inscrever, QoS = qos, Callback = callback };
            // The entry is listed before subscribing, so a message that arrives right after the
            // subscribe already finds it.
            Topicos.Add(novoTopico);
            try
            {
                if (inscrever && cliente.IsConnected)
                {
                    await cliente.SubscribeAsync(topico, qos).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // Sem conexão, a inscrição é refeita por ManterConexao ao reconectar.
                Console.WriteLine($"[MQTT {Host}:{Porta}] - {ex.Message}");
            }
            return novoTopico;
        }

        public async Task PublishAsync(MqttTopicosModel topico, string mensagem, bool reter = false)
        {
            // There is no connection check here, so an error raised by the client while
            // disconnected reaches the caller.
            await cliente.PublishAsync(topico.Topico, Encoding.UTF8.GetBytes(mensagem), reter).ConfigureAwait(false);
        }

        public async Task UnsubscribeAsync(MqttTopicosModel topico)
        {
            // The flag is cleared first, so a later reconnect does not subscribe the entry again
            // even when the client is offline now; the entry itself stays in Topicos.
            topico.Inscrever = false;
            if (cliente.IsConnected)
            {
                await cliente.UnsubscribeAsync(topico.Topico).ConfigureAwait(false);
            }
        }
    }
}
