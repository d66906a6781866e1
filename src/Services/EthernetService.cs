using LanveVio.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace LanveVio.Services
{
    /// <summary>
    /// Cliente TCP para os conversores RS485-Ethernet (modo transparente).
    /// </summary>
    public class EthernetService
    {
        public string _ipAddress { get; private set; }
        private int _port;
        private TcpClient _client;
        private NetworkStream _stream;
        public bool _isReconnecting { get; private set; } = false;

        public bool IsConnected => _client != null && _stream != null && _client.Connected;

        public EthernetService(string ipAddress, int port)
        {
            _ipAddress = ipAddress;
            _port = port;
        }

        /// <summary>
        /// Conecta ao conversor, aguardando no máximo timeoutMs.
        /// </summary>
        public async Task<bool> ConnectAsync(int timeoutMs)
        {
            try
            {
                Disconnect();
                _client = new TcpClient();
                Task conexao = _client.ConnectAsync(_ipAddress, _port);
                if (await Task.WhenAny(conexao, Task.Delay(timeoutMs)) != conexao)
                {
                    Console.WriteLine($"Tempo esgotado ao conectar em {_ipAddress}:{_port}.");
                    Disconnect();
                    return false;
                }
                await conexao;
                _stream = _client.GetStream();
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Erro ao conectar em {_ipAddress}:{_port}: " + ex.Message);
                Disconnect();
                return false;
            }
        }

        /// <summary>
        /// Refaz a conexão; enquanto reconecta, _isReconnecting fica verdadeiro.
        /// </summary>
        public async Task<bool> ReconnectAsync()
        {
            if (_isReconnecting)
                return false;

            _isReconnecting = true;
            try
            {
                Disconnect();
                await Task.Delay(1000);
                return await ConnectAsync(1000);
            }
            finally
            {
                _isReconnecting = false;
            }
        }

        /// <summary>
        /// Verifica se o socket continua aberto; se não estiver, tenta reconectar.
        /// </summary>
        public async Task<bool> CheckConnectionAsync()
        {
            try
            {
                // Socket legível sem bytes disponíveis indica que o conversor fechou a conexão.
                if (IsConnected && !(_client.Client.Poll(0, SelectMode.SelectRead) && _client.Available == 0))
                    return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao verificar conexão Ethernet: " + ex.Message);
            }

            return await ReconnectAsync();
        }

        public async Task<bool> SendDataAsync(byte[] data)
        {
            if (!IsConnected || data == null)
                return false;

            try
            {
                // Bytes still waiting are the reply to an earlier request that came after its
                // timeout: they are dropped, so the reply read next is this request's.
                while (_client.Available > 0)
                    await _stream.ReadAsync(new byte[_client.Available], 0, _client.Available);
                await _stream.WriteAsync(data, 0, data.Length);
                await _stream.FlushAsync();
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Erro ao enviar dados para {_ipAddress}: " + ex.Message);
                Disconnect();
                return false;
            }
        }

        /// <summary>
        /// Lê até tamanhoEsperado bytes dentro de timeoutMs. Retorna o que chegou, ou null se nada chegou.
        /// </summary>
        public async Task<byte[]> ReceiveDataAsync(int tamanhoEsperado, int timeoutMs)
        {
            if (!IsConnected)
                return null;

            List<byte> recebidos = new List<byte>();
            Stopwatch relogio = Stopwatch.StartNew();
            try
            {
                while (recebidos.Count < tamanhoEsperado && relogio.ElapsedMilliseconds < timeoutMs)
                {
                    int disponivel = _client.Available;
                    if (disponivel > 0)
                    {
                        byte[] buffer = new byte[Math.Min(disponivel, tamanhoEsperado - recebidos.Count)];
                        int lidos = await _stream.ReadAsync(buffer, 0, buffer.Length);
                        recebidos.AddRange(buffer.Take(lidos));
                    }
                    else
                    {
                        await Task.Delay(5);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Erro ao receber dados de {_ipAddress}: " + ex.Message);
                Disconnect();
            }

            return recebidos.Count > 0 ? recebidos.ToArray() : null;
        }

        public void Disconnect()
        {
            try
            {
                _stream?.Close();
                _client?.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao desconectar: " + ex.Message);
            }
            _stream = null;
            _client = null;
        }

        /// <summary>
        /// Retorna o IPv4 atual da interface de rede informada (pelo nome).
        /// </summary>
        public static string ObterIpAtual(string nomeInterface)
        {
            NetworkInterface rede = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(x => x.Name == nomeInterface);
            var endereco = rede?.GetIPProperties().UnicastAddresses.FirstOrDefault(x => x.Address.AddressFamily == AddressFamily.InterNetwork);
            return endereco?.Address.ToString();
        }

        /// <summary>
        /// Configura o IP do host na interface Wi-Fi. Com dhcp, o IP recebido passa a ser o IP_Host;
        /// sem dhcp, o IP_Host é fixado na interface. A interface só é alterada quando mudarWifi.
        /// </summary>
        public static async Task<bool> ConfigurarIP(bool dhcp, bool mudarWifi)
        {
            try
            {
                if (!WifiService.VerificaInterfaceConectada(out string wifi))
                    return false;

                if (mudarWifi)
                {
                    string origem = dhcp ? "source=dhcp" : $"source=static address={Variaveis.IP_Host} mask=255.255.255.0";
                    ProcessStartInfo psi = new ProcessStartInfo
                    {
                        FileName = "netsh",
                        Arguments = $"interface ipv4 set address name=\"{wifi}\" {origem}",
                        RedirectStandardOutput = true,
                        UseShellExecute = false,
                        CreateNoWindow = true
                    };
                    using (Process process = Process.Start(psi))
                    {
                        await process.StandardOutput.ReadToEndAsync();
                        await Task.Run(() => process.WaitForExit());
                        if (process.ExitCode != 0)
                            return false;
                    }

                    // Aguarda a interface assumir o novo endereço
                    await Task.Delay(3000);
                }

                if (dhcp)
                {
                    string ip = ObterIpAtual(wifi);
                    if (string.IsNullOrEmpty(ip))
                        return false;
                    Variaveis.IP_Host = ip;
                }

                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao configurar IP: " + ex.Message);
                return false;
            }
        }
    }
}
