/*
 * Talks to a serial-to-Ethernet converter over TCP, on the port taken from
 * VariaveisPortas.Ethernet_AT, using its AT command mode. Calls must follow a fixed order:
 * ConnectAsync opens the client and stream, EnterATModeAsync runs the "+++" / "a" handshake, AT
 * commands go through SendATCommandAsync, ExitATModeAsync sends AT+ENTM, and Close releases the
 * connection. CheckDeviceAsync runs that whole sequence to recognise the device. Failures come
 * back as false or an empty string rather than as exceptions.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using LanveVio.Models;

namespace LanveVio.Services
{
    public class UsrDR302Service
    {
        private string _ip;
        private TcpClient _client;
        private NetworkStream _stream;
        private int _port = VariaveisPortas.Ethernet_AT;

        public UsrDR302Service(string ip)
        {
            _ip = ip;
        }

        public async Task<bool> ConnectAsync()
        {
            try
            {
                _client = new TcpClient();
                await _client.ConnectAsync(_ip, _port);
                // _stream is set only after a successful connect. The send and receive helpers
                // depend on it, so EnterATModeAsync fails through its catch if no connection was
                // made.
                _stream = _client.GetStream();
                return true;
            }
            catch
            {
                Console.WriteLine("Erro ao conectar ao dispositivo.");
                return false;
            }
        }

        public async Task<bool> EnterATModeAsync()
        {
            try
            {
                // Etapa 1: Enviar "+++"
                await SendCommandAsync("+++");
                string response = await ReceiveResponseAsync(10000); // Espera "a"

                // The reply is trimmed before it is compared, so it must be exactly "a". Anything
                // else, including an empty string after the 10 s timeout, ends the handshake.
                if (response != "a")
                    return false;

                // Etapa 2: Aguardar 0.3s e enviar "a"
                await Task.Delay(300);
                await SendCommandAsync("a");
                response = await ReceiveResponseAsync(10000); // Espera "+ok"
                // Contains lets extra text around "+ok" still count as success.
                return response.Contains("+ok");
            }
            catch
            {
                Console.WriteLine("Erro ao entrar no modo AT.");
                return false;
            }
        }



        public async Task<string> SendATCommandAsync(string command)
        {
            try
            {
                await SendCommandAsync(command + "\r\n");
                // The command is sent with CRLF appended. The reply is a single read of at most
                // 256 bytes, so only what arrives first within 2 s is returned.
                return await ReceiveResponseAsync(2000); // Aguarda até 2 segundos por resposta
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao enviar comando AT: " + ex.Message);
                // An empty string here makes the Contains calls in CheckDeviceAsync, SetNetworkConfigAsync
                // and ExitATModeAsync return false.
                return string.Empty;
            }
        }

        public async Task<bool> CheckDeviceAsync()
        {
            // Etapa 1: Conectar ao dispositivo
            if (!await ConnectAsync())
            {
                Console.WriteLine("Não foi possível conectar ao dispositivo.");
                return false;
            }

            // Etapa 2: Entrar no modo AT
            if (!await EnterATModeAsync())
            {
                Console.WriteLine("Falha ao entrar no modo AT.");
                Close();
                return false;
            }

            // Etapa 3: Verificar a versão do dispositivo
            string response = await SendATCommandAsync("AT+VER");
            // Only a reply containing "+VER" identifies the converter. An empty reply from a
            // timeout or error counts as not found.
            bool isConversor = response.Contains("+VER");

            // Etapa 4: Sair do modo AT
            await ExitATModeAsync();
            // The result of ExitATModeAsync is ignored, and the connection is closed either way.
            Close();

            if (isConversor)
            {
                Console.WriteLine("Dispositivo identificado como conversor RS485-Ethernet.");
            }
            else
            {
                Console.WriteLine("Dispositivo não é um conversor RS485-Ethernet.");
            }
            return isConversor;
        }


        public async Task<bool> SetNetworkConfigAsync(string ipAddress, string subnetMask, string gateway)
        {
            string command = $"AT+WANN=STATIC,{ipAddress},{subnetMask},{gateway}";
            string response = await SendATCommandAsync(command);
            return response.Contains("+ok");
        }

        public async Task<bool> ExitATModeAsync()
        {
            string response = await SendATCommandAsync("AT+ENTM");
            return response.Contains("+ok");
        }

        private async Task SendCommandAsync(string command)
        {
            byte[] buffer = Encoding.ASCII.GetBytes(command);
            await _stream.WriteAsync(buffer, 0, buffer.Length);
        }

        private async Task<string> ReceiveResponseAsync(int timeout)
        {
            byte[] buffer = new byte[256];
            try
            {
                var readTask = _stream.ReadAsync(buffer, 0, buffer.Length);
                // Whichever finishes first decides the result: the read, or the timeout delay.
                var completedTask = await Task.WhenAny(readTask, Task.Delay(timeout));

                if (completedTask == readTask)
                {
                    int bytesRead = await readTask;
                    // If the remote side closed, bytesRead is 0 and the result is an empty string.
                    // Trim removes the CR/LF so that replies compare exactly.
                    return Encoding.ASCII.GetString(buffer, 0, bytesRead).Trim();
                }
                else
                {
                    Console.WriteLine("Timeout ao receber resposta.");
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao receber dados: " + ex.Message);
                return string.Empty;
            }
        }

        public void Close()
        {
            // The null-conditional calls make Close do nothing for a field that was never set,
            // such as when ConnectAsync failed before creating the stream.
            _stream?.Close();
            _client?.Close();
        }
    }
}
