/*
 * Keeps the machine joined to the equipment's Wi-Fi network by running Windows netsh wlan commands
 * from a static timer. IniciarRotinas starts the timer. Each tick makes sure a profile for the
 * network exists, creating one if needed, scans for the network, and connects when the current
 * SSID differs. It then finds the connected Wi-Fi adapter and, if its IP differs from
 * Variaveis.IP_Host, switches to DHCP and replaces the MQTT client with one on localhost. Static
 * flags carry state between ticks and are public for other code to read. ConectarRedeWifiAsync and
 * VerificarRedeDisponivelAsync write these flags as well as returning values.
 */
using LanveVio.Models;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using static LanveVio.Services.MqttService;
namespace LanveVio.Services
{
    public class WifiService
    {
        /// <summary>
        /// Stays true once set, so the profile lookup repeats only until it succeeds.
        /// </summary>
        private static bool PerfilExiste { get; set; } = false;
        public static bool WifiDisponivel { get; set; } = false;
        public static bool WifiConectado { get; set; } = false;
        /// <summary>
        /// True only while a connection attempt inside a tick is running.
        /// </summary>
        public static bool Conectando { get; set; } = false;
        /// <summary>
        /// Name of the connected Wi-Fi adapter. It is looked up once per connection and cleared
        /// whenever a tick ends disconnected.
        /// </summary>
        private static string InterfaceAtual { get; set; } = "";

        private static AsyncTaskTimerModel tmrMonitoramento;

        public static void IniciarRotinas()
        {
            // Disposes a timer left by an earlier call before replacing it. On the first call the
            // field is null and nothing is disposed.
            tmrMonitoramento?.Dispose(); // Opcional: se ainda existir uma instância, libere os recursos
            tmrMonitoramento = new AsyncTaskTimerModel(
                id: "tmrMonitoramento",
                taskToExecute: tmrMonitoramento_Tick,
                interval: 10000                     // Delay inicial de 10 segundos antes da primeira execução
            );
            tmrMonitoramento.Start();
        }

        // Método que executa a rotina de monitoramento de forma assíncrona
        private static async Task tmrMonitoramento_Tick()
        {
            // Sets the interval for the following runs; per the constructor comment, the 10-second
            // value only delays the first run.
            tmrMonitoramento.SetInterval(60000); // Após a execução de cada tarefa, espera 60 segundos antes de executar novamente
            string nomeRede = Variaveis.NomeRedeWifiEquipamento;

            // Verifica se o perfil Wi-Fi não existe e tenta adicionar
            if (!PerfilExiste)
            {
                // PerfilWiFiExisteAsync also tries to create the profile, so true means it existed
                // or was just added. False is retried on the next tick.
                PerfilExiste = await PerfilWiFiExisteAsync(nomeRede);


            }

            if (PerfilExiste)
            {


                // The scan disconnects the current network, so it runs only when not connected or
                // when the network was not seen. Once connected and available, later ticks skip it
                // and keep the link.
                if (!WifiConectado || !WifiDisponivel)
                {
                    WifiDisponivel = await VerificarRedeDisponivelAsync(nomeRede);
                }

                if (WifiDisponivel)
                {
                    string _ssid = await ObterNomeRedeWifiAtual();
                    // A null SSID from a failed query never equals the network name, so it counts
                    // as not connected.
                    WifiConectado = _ssid == nomeRede;

                    if (!WifiConectado)
                    {
                        // ConectarRedeWifiAsync sets WifiConectado itself, so the check below sees
                        // the result of this attempt within the same tick.
                        Conectando = true;
                        await ConectarRedeWifiAsync(nomeRede);
                        Conectando = false;
                    }

                    if (WifiConectado)
                    {
                        // The adapter name is looked up only when none is cached. If no Wi-Fi
                        // adapter is up, the out value is null and the lookup repeats next tick.
                        if (string.IsNullOrEmpty(InterfaceAtual))
                        {
                            string _interface = "";
                            WifiService.VerificaInterfaceConectada(out _interface);


                            InterfaceAtual = _interface;
                        }
                        string ip = EthernetService.ObterIpAtual(InterfaceAtual);

                        // When the Wi-Fi address is non-empty and differs from the configured host
                        // IP, the adapter is set to DHCP. Every topic marked for subscription is
                        // then unsubscribed, the topic list emptied, and a new MQTT client on
                        // localhost port 1883 replaces the old one.
                        if (!string.IsNullOrEmpty(ip) && ip != Variaveis.IP_Host)
                        {
                            var configurado = await EthernetService.ConfigurarIP(dhcp: true, mudarWifi: false);
                            foreach (var topico in Variaveis.MqttService.Topicos.Where(x => x.Inscrever))
                            {
                                await Variaveis.MqttService.UnsubscribeAsync(topico);
                            }
                            Variaveis.MqttService.Topicos.Clear();
                            Variaveis.MqttService = new MqttService("localhost", 1883);


                        }
                    }
                }
                else
                {
                    WifiConectado = false;

                }
            }
            else
            {
                WifiConectado = false;
            }
            

            // Clearing the cached name forces a fresh adapter lookup after the next successful
            // connection.
            if (!WifiConectado)
            {
                InterfaceAtual = "";
            }
        }

        /// <summary>
        /// Verifica se o perfil Wi-Fi já existe.
        /// </summary>
        private static async Task<bool> PerfilWiFiExisteAsync(string nomePerfil)
        {
            // Lists saved profiles and treats the profile as present when its name appears
            // anywhere in the output, so a longer profile name containing it also matches.
            // Standard output is read to the end before waiting for exit, which keeps the child
            // from blocking on a full pipe.
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = "netsh",
                    Arguments = "wlan show profiles",
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                using (Process process = new Process { StartInfo = psi })
                {
                    process.Start();
                    string output = await process.StandardOutput.ReadToEndAsync();
                    await Task.Run(() => process.WaitForExit());

                    PerfilExiste = output.Contains(nomePerfil);

                    // A missing profile is built as a WPA2-Personal, AES, auto-connect profile
                    // whose profile name and SSID are both the equipment network name. It is
                    // handed to AdicionarPerfilWiFiAsync, whose result becomes the return value.
                    if (!PerfilExiste)
                    {
                        // XML do perfil Wi-Fi com WPA2
                        string nomeRede = Variaveis.NomeRedeWifiEquipamento;
                        string xmlPerfil = $@"<?xml version=""1.0""?>
                            <WLANProfile xmlns=""http://www.microsoft.com/networking/WLAN/profile/v1"">
                              <name>{nomeRede}</name>
                              <SSIDConfig>
                                <SSID>
                                  <name>{nomeRede}</name>
                                </SSID>
                                <nonBroadcast>false</nonBroadcast>
                              </SSIDConfig>
                              <connectionType>ESS</connectionType>
                              <connectionMode>auto</connectionMode>
                              <MSM>
                                <security>
                                  <authEncryption>
                                    <authentication>WPA2PSK</authentication>
                                    <encryption>AES</encryption>
                                    <useOneX>false</useOneX>
                                  </authEncryption>
                                  <sharedKey>
                                    <keyType>passPhrase</keyType>
                                    <protected>false</protected>
                                    <keyMaterial>{nomeRede}</keyMaterial>
                                  </sharedKey>
                                </security>
                              </MSM>
                            </WLANProfile>";

                        PerfilExiste = await AdicionarPerfilWiFiAsync(nomeRede, xmlPerfil);
                    }

                    return PerfilExiste;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao verificar existência do perfil Wi-Fi: " + ex.Message);
                // Any failure reports no profile, so the next tick tries again.
                return false;
            }
        }

        /// <summary>
        /// Adiciona um perfil Wi-Fi dinâmico ao Windows.
        /// </summary>
        private static async Task<bool> AdicionarPerfilWiFiAsync(string nomePerfil, string xmlPerfil)
        {
            try
            {
                // netsh add profile takes a file path, so the XML is written to a temp file named
                // after the profile.
                string caminhoArquivo = Path.Combine(Path.GetTempPath(), $"{nomePerfil}.xml");
                File.WriteAllText(caminhoArquivo, xmlPerfil);

                ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = "netsh",
                    Arguments = $"wlan add profile filename=\"{caminhoArquivo}\"",
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                using (Process process = new Process { StartInfo = psi })
                {
                    process.Start();
                    string output = await process.StandardOutput.ReadToEndAsync();
                    await Task.Run(() => process.WaitForExit());

                    // Success is judged only by this phrase in the netsh output. Any other text is
                    // logged together with the output and returns false.
                    if (output.Contains(" is added on interface "))
                    {
                        Console.WriteLine($"Perfil {nomePerfil} adicionado com sucesso.");
                        return true;
                    }
                    else
                    {
                        Console.WriteLine($"Falha ao adicionar perfil {nomePerfil}: {output}");
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao adicionar perfil Wi-Fi: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Escaneia as redes Wi-Fi disponíveis e verifica se a desejada está presente.
        /// </summary>
        private static async Task<bool> VerificarRedeDisponivelAsync(string nomeRede)
        {
            // Disconnects first so the scan lists every network in range. The disconnect output is
            // read only so the command runs to completion.
            try
            {

                // Desconecta a rede wifi atual para conseguir retornar todas as redes disponíveis

                using (Process process = Process.Start(new ProcessStartInfo
                {
                    FileName = "netsh",
                    Arguments = $"wlan disconnect",
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                }))
                {
                    var output = await process.StandardOutput.ReadToEndAsync();
                    await Task.Run(() => process.WaitForExit());
                }
                ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = "netsh",
                    Arguments = "wlan show networks",
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                using (Process process = Process.Start(psi))
                {
                    string output = await process.StandardOutput.ReadToEndAsync();
                    await Task.Run(() => process.WaitForExit());
                    // Substring match on the whole listing, so a network whose name contains
                    // nomeRede also counts as available. The flag is written here as well as
                    // returned.
                    WifiDisponivel = output.Contains(nomeRede);

                    return WifiDisponivel;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao listar redes Wi-Fi: " + ex.Message);
                // On error the network is treated as unavailable, so the tick skips connecting.
                WifiDisponivel = false;
                return WifiDisponivel;
            }
        }

        /// <summary>
        /// Conecta-se à rede Wi-Fi especificada.
        /// </summary>
        private static async Task<bool> ConectarRedeWifiAsync(string nomeRede)
        {
            try
            {
                // Quotes are removed so the name cannot end the quoted netsh argument early, and
                // null becomes an empty name.
                string nomeRedeSeguro = (nomeRede ?? "").Replace("\"", "");
                ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = "netsh",
                    Arguments = $"wlan connect name=\"{nomeRedeSeguro}\"",
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                using (Process process = Process.Start(psi))
                {
                    string output = await process.StandardOutput.ReadToEndAsync();
                    await Task.Run(() => process.WaitForExit());

                    // The wait gives the connection time to complete before the SSID is read
                    // again. The result is compared with Variaveis.NomeRedeWifiEquipamento rather
                    // than nomeRede and stored in WifiConectado.
                    await Task.Delay(3000); // Aguarda 3 segundos para a conexão ser processada

                    var ssidDepois = await ObterNomeRedeWifiAtual();
                    WifiConectado = ssidDepois == Variaveis.NomeRedeWifiEquipamento;

                    return WifiConectado;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao conectar-se à rede Wi-Fi: " + ex.Message);
                return false;
            }
        }


        /// <summary>
        /// Retorna o nome da rede Wi-Fi atual.
        /// </summary>
        public static async Task<string> ObterNomeRedeWifiAtual()
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo
                {
                    FileName = "netsh",
                    Arguments = "wlan show interfaces",
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                using (Process process = Process.Start(psi))
                {
                    string output = await process.StandardOutput.ReadToEndAsync();
                    await Task.Run(() => process.WaitForExit());

                    // Takes the first line whose trimmed text starts with SSID and returns what
                    // follows its first colon, so a name containing colons stays whole: "SSID :
                    // ab:cd" gives "ab:cd". BSSID lines do not start with SSID and are skipped.
                    foreach (string line in output.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (line.Trim().StartsWith("SSID"))
                        {
                            string[] parts = line.Split(new[] { ':' }, 2);
                            if (parts.Length > 1)
                            {
                                return parts[1].Trim();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao obter o SSID atual: " + ex.Message);
            }
            // Reached when no SSID line is found or after an error. Callers treat null as not
            // connected.
            return null;
        }

        /// <summary>
        /// Verifica se algum adaptador Wi-Fi está conectado a uma rede Wi-Fi e retorna o nome da interface.
        /// </summary>
        /// <param name="_interface">Nome da interface Wi-Fi conectada; null se nenhuma interface estiver conectada.</param>
        /// <returns>True se alguma interface Wi-Fi estiver conectada, caso contrário False.</returns>
        public static bool VerificaInterfaceConectada(out string _interface)
        {
            // Returns the first Wi-Fi adapter whose status is Up, in the order
            // GetAllNetworkInterfaces lists them. The name returned is the adapter's own name, not
            // the SSID.
            _interface = null;
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface ni in interfaces)
            {
                // Verifica se a interface é Wi-Fi (normalmente 802.11) e se está operacional (conectada)
                if (ni.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 &&
                    ni.OperationalStatus == OperationalStatus.Up)
                {

                    IPInterfaceProperties props = ni.GetIPProperties();
                    _interface = ni.Name;
                    return true;
                }
            }

            return false;
        }

    }
}
