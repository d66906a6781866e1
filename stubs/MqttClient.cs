// Stands in for the MQTT client library (MQTTnet 5 does not load on net48): a small MQTT 3.1.1
// client over TcpClient with only what LanveVio.Services.MqttService calls.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace MqttClientStub
{
    public class MqttClient
    {
        private TcpClient tcp;
        private NetworkStream stream;
        private readonly object escrita = new object();
        private readonly ConcurrentDictionary<ushort, TaskCompletionSource<byte[]>> pendentes = new ConcurrentDictionary<ushort, TaskCompletionSource<byte[]>>();
        private int ultimoId;
        private DateTime ultimoRecebido;

        public bool IsConnected { get; private set; }

        /// <summary>Topic and payload of each PUBLISH received; raised on the reading thread.</summary>
        public event Action<string, byte[]> MessageReceived;

        /// <summary>
        /// The CONNECT packet carries only the client id, clean session and keep-alive. It has no
        /// user name, password, will or TLS, all of which MQTTnet's client options provide.
        /// </summary>
        public async Task ConnectAsync(string host, int port, string clientId, int keepAliveSeconds = 30)
        {
            Fechar();
            var novo = new TcpClient();
            try
            {
                await novo.ConnectAsync(host, port).ConfigureAwait(false);
                var s = novo.GetStream();
                var corpo = new MemoryStream();
                EscreverTexto(corpo, "MQTT");
                corpo.WriteByte(4);    // protocol level 3.1.1
                corpo.WriteByte(0x02); // clean session
                corpo.WriteByte((byte)(keepAliveSeconds >> 8));
                corpo.WriteByte((byte)keepAliveSeconds);
                EscreverTexto(corpo, clientId);
                byte[] connect = Pacote(0x10, corpo.ToArray());
                await s.WriteAsync(connect, 0, connect.Length).ConfigureAwait(false);

                var connack = LerPacote(s);
                if (await Task.WhenAny(connack, Task.Delay(10000)).ConfigureAwait(false) != connack) throw new IOException("MQTT: CONNACK não recebido");
                var (tipo, dados) = await connack.ConfigureAwait(false);
                if (tipo >> 4 != 2 || dados.Length < 2) throw new IOException("MQTT: CONNACK esperado");
                if (dados[1] != 0) throw new IOException($"MQTT: conexão recusada (código {dados[1]})");

                tcp = novo;
                stream = s;
                ultimoRecebido = DateTime.Now;
                IsConnected = true;
            }
            catch
            {
                novo.Close();
                throw;
            }
            var atual = tcp;
            _ = Task.Run(() => Ler(atual));
            _ = Task.Run(() => ManterVivo(atual, keepAliveSeconds));
        }

        public async Task SubscribeAsync(string topic, int qos)
        {
            ushort id = NovoId();
            var corpo = new MemoryStream();
            corpo.WriteByte((byte)(id >> 8));
            corpo.WriteByte((byte)id);
            EscreverTexto(corpo, topic);
            corpo.WriteByte((byte)qos);
            byte[] resposta = await EnviarEsperar(id, Pacote(0x82, corpo.ToArray())).ConfigureAwait(false);
            if (resposta.Length < 3 || resposta[2] == 0x80) throw new IOException($"MQTT: inscrição recusada em '{topic}'");
        }

        public async Task UnsubscribeAsync(string topic)
        {
            ushort id = NovoId();
            var corpo = new MemoryStream();
            corpo.WriteByte((byte)(id >> 8));
            corpo.WriteByte((byte)id);
            EscreverTexto(corpo, topic);
            await EnviarEsperar(id, Pacote(0xA2, corpo.ToArray())).ConfigureAwait(false);
        }

        /// <summary>Publishes at QoS 0.</summary>
        public Task PublishAsync(string topic, byte[] payload, bool retain)
        {
            // Enviar runs on the calling thread, so a send failure throws from this call itself
            // instead of faulting the returned task as an async MQTTnet publish would.
            var corpo = new MemoryStream();
            EscreverTexto(corpo, topic);
            corpo.Write(payload, 0, payload.Length);
            Enviar(Pacote((byte)(0x30 | (retain ? 1 : 0)), corpo.ToArray()));
            return Task.CompletedTask;
        }

        private async Task<byte[]> EnviarEsperar(ushort id, byte[] pacote)
        {
            var tcs = new TaskCompletionSource<byte[]>(TaskCreationOptions.RunContinuationsAsynchronously);
            pendentes[id] = tcs;
            try
            {
                Enviar(pacote);
                return await tcs.Task.ConfigureAwait(false);
            }
            finally
            {
                pendentes.TryRemove(id, out _);
            }
        }

        private void Enviar(byte[] pacote)
        {
            var s = stream;
            if (!IsConnected || s == null) throw new IOException("MQTT: não conectado");
            try
            {
                lock (escrita) s.Write(pacote, 0, pacote.Length);
            }
            catch
            {
                Fechar();
                throw;
            }
        }

        private async Task Ler(TcpClient origem)
        {
            try
            {
                var s = origem.GetStream();
                while (true)
                {
                    var (tipo, dados) = await LerPacote(s).ConfigureAwait(false);
                    ultimoRecebido = DateTime.Now;
                    switch (tipo >> 4)
                    {
                        case 3: // PUBLISH
                            int qos = (tipo >> 1) & 3;
                            int tam = (dados[0] << 8) | dados[1];
                            string topico = Encoding.UTF8.GetString(dados, 2, tam);
                            int inicio = 2 + tam + (qos > 0 ? 2 : 0);
                            byte[] conteudo = new byte[dados.Length - inicio];
                            Buffer.BlockCopy(dados, inicio, conteudo, 0, conteudo.Length);
                            if (qos == 1) Enviar(new byte[] { 0x40, 2, dados[2 + tam], dados[3 + tam] });
                            if (qos == 2) Enviar(new byte[] { 0x50, 2, dados[2 + tam], dados[3 + tam] });
                            try { MessageReceived?.Invoke(topico, conteudo); } catch { }
                            break;
                        case 6: // PUBREL
                            Enviar(new byte[] { 0x70, 2, dados[0], dados[1] });
                            break;
                        case 9:  // SUBACK
                        case 11: // UNSUBACK
                            if (pendentes.TryGetValue((ushort)((dados[0] << 8) | dados[1]), out var tcs)) tcs.TrySetResult(dados);
                            break;
                    }
                }
            }
            catch
            {
                if (origem == tcp) Fechar();
            }
        }

        private async Task ManterVivo(TcpClient origem, int keepAliveSeconds)
        {
            while (origem == tcp && IsConnected)
            {
                await Task.Delay(keepAliveSeconds * 1000).ConfigureAwait(false);
                if (origem != tcp || !IsConnected) return;
                if ((DateTime.Now - ultimoRecebido).TotalSeconds > keepAliveSeconds * 1.5)
                {
                    Fechar();
                    return;
                }
                try { Enviar(new byte[] { 0xC0, 0 }); } catch { return; }
            }
        }

        private void Fechar()
        {
            IsConnected = false;
            tcp?.Close();
            tcp = null;
            stream = null;
            foreach (var p in pendentes.Values) p.TrySetException(new IOException("MQTT: conexão perdida"));
        }

        private ushort NovoId()
        {
            return (ushort)(Interlocked.Increment(ref ultimoId) % 65535 + 1);
        }

        private static async Task<(byte, byte[])> LerPacote(Stream s)
        {
            byte[] tipo = await LerExato(s, 1).ConfigureAwait(false);
            int tamanho = 0, multiplicador = 1;
            byte b;
            do
            {
                b = (await LerExato(s, 1).ConfigureAwait(false))[0];
                tamanho += (b & 0x7F) * multiplicador;
                multiplicador *= 128;
            } while ((b & 0x80) != 0);
            return (tipo[0], await LerExato(s, tamanho).ConfigureAwait(false));
        }

        private static async Task<byte[]> LerExato(Stream s, int n)
        {
            byte[] buffer = new byte[n];
            int lidos = 0;
            while (lidos < n)
            {
                int r = await s.ReadAsync(buffer, lidos, n - lidos).ConfigureAwait(false);
                if (r == 0) throw new IOException("MQTT: conexão encerrada pelo broker");
                lidos += r;
            }
            return buffer;
        }

        private static byte[] Pacote(byte cabecalho, byte[] corpo)
        {
            var m = new MemoryStream();
            m.WriteByte(cabecalho);
            int tamanho = corpo.Length;
            do
            {
                byte b = (byte)(tamanho % 128);
                tamanho /= 128;
                if (tamanho > 0) b |= 0x80;
                m.WriteByte(b);
            } while (tamanho > 0);
            m.Write(corpo, 0, corpo.Length);
            return m.ToArray();
        }

        private static void EscreverTexto(Stream m, string texto)
        {
            byte[] b = Encoding.UTF8.GetBytes(texto);
            m.WriteByte((byte)(b.Length >> 8));
            m.WriteByte((byte)b.Length);
            m.Write(b, 0, b.Length);
        }
    }
}
