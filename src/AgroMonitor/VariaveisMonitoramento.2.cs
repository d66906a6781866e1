using LanveVio.Models;
using LanveVio.Models.Enums;
using LanveVio.Services;
using MqttService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AgroMonitor
{
    /// <summary>
    /// Shared state for base monitoring: robots seen over the broker, robots seen over the radio
    /// link, and the topics used to republish position and corrections. Creating an instance starts
    /// the periodic tick that drives the timeout sweep.
    /// </summary>
    public class VariaveisMonitoramento
    {
        // grupo de topicos MQTT - Inicio
        #region Topicos MQTT
        public static string TopicoMqttDispositivos { get; } = "agrobot/v1/base/devices";
        public static string TopicoMqttPosicao { get; } = "agrobot/v1/base/position";
        public static string TopicoMqttRTCM { get; } = "agrobot/v1/base/rtcm";
        #endregion
        // grupo de topicos MQTT - Fim

        // grupo de parametros de configuracao - Inicio
        #region Parametros de Configuracao
        public static bool EnviarDadosEmBroadcast { get; set; } = true;
        #endregion
        // grupo de parametros de configuracao - Fim

        // grupo de configuracoes de braco de alavanca - Inicio
        #region Braco de alavanca
        public static double LeverArmFrontal { get; } = 0;
        public static double LeverArmLateral { get; } = 0;
        #endregion
        // grupo de configuracoes de braco de alavanca - Fim

        // grupo de variaveis de estado - Inicio
        #region Variaveis de Estado
        private static readonly object _RoversLock = new object();
        public static Dictionary<string, OperacaoSensoriamentoLogModel> RoversNaRede { get; set; } = new Dictionary<string, OperacaoSensoriamentoLogModel>();
        #endregion
        // grupo de variaveis de estado - Fim

        // variaveis de comunicacao - Inicio
        #region Variáveis Comunicação
        public static readonly object _EquipamentosConectadosLogsLock = new object();

        /// <summary> esta metodo controla o dicionario principal de equipamento conectados, mantendo mesmo quando estiver desconectado ou sem enviar dados, sempre 
        /// exibindo um padrao que acaba sendo ignorado pela renderizacao dos mesmos caso nao esteja identificado como conectado </summary>
        private static Dictionary<byte, List<LoRaProtocoloTransmissaoModel>> EquipamentosPadrao
        {
            get
            {
                // A new dictionary is built on every access, so the base entry always carries the
                // current GPS reading and time. Its key is the base's own radio address, and it is
                // the only entry present when the radio service is not started.
                return new() {
                    { LoRaBaseService.parametrosModel.address, new() {
                        new LoRaProtocoloTransmissaoModel()
                        {
                            // The placeholder entry has zeroed sensors and a stopped status, so it
                            // looks like an idle robot located at the base.
                            CodigoFalha = 0,
                            EnderecoCarro = LoRaBaseService.parametrosModel.address,

                            Coordenadas = new LoRaProtocoloTransmissaoCoordenadasModel()
                            {
                                Latitude = GPSService.UltimaLeitura.Latitude,
                                Longitude = GPSService.UltimaLeitura.Longitude,
                                Orientacao = GPSService.UltimaLeitura.CursoVerdadeiro,
                            },

                            Momento = DateTime.Now,
                            RecebidoEm = DateTime.Now,

                            Operacao = new LoRaProtocoloTransmissaoOperacaoModel()
                            {
                                idxRuaAtual = 0,
                                PercentualOperacao = 0,
                                PercentualRua = 0,
                                statusCarro = StatusCarroMapa.Parado,
                                statusOperacao = StatusOperacao.Parado,
                                TempoEstimado = "",
                                TempoOperacao = 0,
                            },

                            Sensores = new LoRaProtocoloTransmissaoSensoresModel()
                            {
                                DistanciaPercorrida = 0,
                                ErvasIdentificadas = 0,
                                HerbicidaConsumido = 0,
                                HerbicidaPorErva = 0,
                                OrientacaoCaminho = 0,
                                PercentualBateria = 0,
                                PercentualReservatorio = 0,
                                PressaoLinha = 0,
                                TemperaturaCampo = 0,
                                TemperaturaMotores = 0,
                                Velocidade = 0,
                            },
                        }
                    } },
                };
            }
        }
        /// <summary> esta metodo constroi o dicionario principal de equipamentos conectados renderizado na interface grafica, "limpando os que nao estao sendo utilizados", 
        /// no caso pacotes mais antigos que o tempo limite definido nas configuracoes do programa </summary>
        public static Dictionary<byte, LoRaProtocoloTransmissaoModel> EquipamentosConectados
        {
            get
            {
                Dictionary<byte, LoRaProtocoloTransmissaoModel> _equipamentos = new()
                {
                    { EquipamentosPadrao.First().Key, EquipamentosPadrao.First().Value.First() },
                };


                if (LoRaBaseService.Iniciado)
                {
                    lock (LoRaBaseService._dadosOperacaoLock)
                    {
                        // A packet is kept while RecebidoEm plus TempoMaximoSalvarLogs
                        // milliseconds is still in the future. With a limit of 10000, a packet
                        // received 12 s ago is left out and one received 3 s ago is kept.
                        var _dadosRecebidos = LoRaBaseService.LeituraDadosOperacao
                        .Where(x => x.RecebidoEm.AddMilliseconds(VariaveisEquipamento.TempoMaximoSalvarLogs) > DateTime.Now).ToList();

                        // Only the newest packet of each address survives. Addresses are inserted
                        // in ascending order, so enumeration follows address order after the base
                        // entry.
                        var _dadosAtuais = _dadosRecebidos
                        .GroupBy(x => x.EnderecoCarro)         // Agrupa pelos que possuem o mesmo endereco do rover.
                        .OrderBy(x => x.Key)                // Ordena pelas chaves/endereco.
                        .ToDictionary(
                            x => x.Key,
                            x => x.OrderByDescending(y => y.RecebidoEm).FirstOrDefault());      // Seleciona o mais recente de cada grupo.

                        foreach (var item in _dadosAtuais)
                            _equipamentos.Add(item.Key, item.Value);
                    }


                }

                return _equipamentos;
            }
        }
        /// <summary> esta metodo constroi o dicionario de equipamentos conectados utilizado na interface de controle de logs dos mesmos, com todos os pacotes
        /// recebidos de cada equipamento, "limpando os que nao estao sendo utilizados", no caso pacotes mais antigos que o tempo limite definido nas configuracoes do programa</summary>
        public static Dictionary<byte, List<LoRaProtocoloTransmissaoModel>> EquipamentosConectadosLogs
        {
            get
            {
                // This copies the base entry's key and list into a new dictionary. Each robot then
                // gets every packet still inside the time window, oldest first.
                Dictionary<byte, List<LoRaProtocoloTransmissaoModel>> _equipamentos = new(EquipamentosPadrao);

                if (LoRaBaseService.Iniciado)
                {
                    List<LoRaProtocoloTransmissaoModel> _dadosRecebidos;
                    lock (LoRaBaseService._dadosOperacaoLock)
                        _dadosRecebidos = LoRaBaseService.LeituraDadosOperacao
                        .Where(x => x.RecebidoEm.AddMilliseconds(VariaveisEquipamento.TempoMaximoSalvarLogs) > DateTime.Now).ToList();

                    var _dadosAtuais = _dadosRecebidos
                        .GroupBy(x => x.EnderecoCarro)         // Agrupa pelos que possuem o mesmo endereco do rover.
                        .ToDictionary(
                            x => x.Key,
                            x => x.OrderBy(y => y.RecebidoEm).ToList());      // Ordena cada grupo pelo momento de recebimento.

                    foreach (var item in _dadosAtuais)
                        _equipamentos.Add(item.Key, item.Value);
                }

                return _equipamentos;
            }
        }
        #endregion
        // variaveis de comunicacao - Fim

        #region Diversos

        private AsyncTaskTimerModel tmrPing;
        private int idxTick = 0;

        public VariaveisMonitoramento()
        {
            tmrPing = new AsyncTaskTimerModel("tmrPing", tmrPing_Tick, 1000, null, 60000);
            tmrPing.Start();
        }

        /// <summary>
        /// This is async void, so callers cannot await it or observe its exceptions. Empty or null
        /// ids are ignored, and a repeated id subscribes nothing new.
        /// </summary>
        public static async void AdicionarNovoRoverNaRede(string device_id)
        {
            if (string.IsNullOrEmpty(device_id))
                return;

            bool rover_ja_adicionado = false;

            lock (_RoversLock)
            {
                rover_ja_adicionado = RoversNaRede.ContainsKey(device_id);
            }

            if (!rover_ja_adicionado)
            {

                lock (_RoversLock)
                {
                    // The entry starts with Momento set to now. This gives the robot 5 s to send
                    // telemetry before the sweep drops it.
                    RoversNaRede.Add(device_id, new OperacaoSensoriamentoLogModel() { Momento = DateTime.Now });
                }

                // The "<id>" placeholder is replaced with the device id, which gives each robot
                // its own command and telemetry topics. EnviarDadosControle can only publish once
                // this command topic is registered.
                await Variaveis.MqttServiceLocal.AdicionarNovoTopico(VariaveisEquipamento.TopicoMqttComandos.Replace("<id>", device_id), false, 2, null);

                await Variaveis.MqttServiceLocal.AdicionarNovoTopico(VariaveisEquipamento.TopicoMqttTelemetria.Replace("<id>", device_id), true, 1, async (message) =>
                {
                    try
                    {
                        // Desserializar os dados recebidos da telemetria do rover
                        string json = message.Mensagem;
                        OperacaoSensoriamentoLogModel telemetria = JsonConvert.DeserializeObject<OperacaoSensoriamentoLogModel>(json);

                        // Atualizar ou adicionar o rover na lista com os dados recebidos
                        lock (_RoversLock)
                        {
                            // The whole entry is replaced by the received telemetry. Its Momento,
                            // as sent by the robot, is what the timeout sweep measures against.
                            RoversNaRede[device_id] = telemetria;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Tratar erros de deserialização ou outros erros
                        Console.WriteLine($"Erro ao deserializar dados de telemetria do rover {device_id}: {ex.Message}");
                    }
                });
            }
        }
        /// <summary> este metodo atualiza os rovers na rede, deve ser rodado periodicamente para garantir a desconexão de rovers não responsivos </summary>
        /// <remarks> este metodo verifica se os rovers enviaram dados nos ultimos 5 segundos, se não enviaram entende-se que a comunicação do rover foi
        /// perdida e excluí os mesmos da lista de rovers disponíveis para envio de comandos e remove o agrupamento de tópicos com o Id do rover </remarks>
        public static async void AtualizarListaRoversNaRede()
        {
            var rovers_desconectados = new List<string>();

            Dictionary<string, OperacaoSensoriamentoLogModel> rovers_atual = new();
            lock (_RoversLock)
            {
                // The dictionary is copied under the lock so the age check runs without holding
                // it.
                rovers_atual = new(RoversNaRede);
            }

            foreach (var rover in rovers_atual)
            {
                double tempo_sem_resposta = (DateTime.Now - rover.Value.Momento).TotalSeconds;
                // The limit is strictly greater than 5 s. A Momento 5.2 s old removes the robot,
                // and one 4.9 s old keeps it.
                if (tempo_sem_resposta > 5)
                {
                    rovers_desconectados.Add(rover.Key);
                }
            }

            // remove os rovers desconectados
            foreach (string device_id in rovers_desconectados)
            {
                lock (_RoversLock)
                {
                    RoversNaRede.Remove(device_id);
                }

                // The robot's command and telemetry topics are matched by exact name, then
                // unsubscribed and removed.
                var topicos_rover = Variaveis.MqttServiceLocal.Topicos.Where(x => x.Topico == VariaveisEquipamento.TopicoMqttComandos.Replace("<id>", device_id) || x.Topico == VariaveisEquipamento.TopicoMqttTelemetria.Replace("<id>", device_id)).ToList();
                foreach (var topico in topicos_rover)
                {
                    await Variaveis.MqttServiceLocal.UnsubscribeAsync(topico);
                    Variaveis.MqttServiceLocal.Topicos.Remove(topico);
                }
            }

        }
        /// <summary> este evento é responsável por rodar periodicamente cada tarefa </summary>
        private async Task tmrPing_Tick()
        {

            // O tempo dos pings é definido pelo carro conectado, essa função aqui só para passar pros demais equipamentos
            if (idxTick % VariaveisEquipamento.TempoEntrePingsConexao == 0)
            {
                // Position is published only on ticks that are multiples of
                // TempoEntrePingsConexao. For example, a value of 3 publishes on ticks 0, 3, 6 and
                // so on.
                EnviarDadosPosicao(GPSService.UltimaLeitura);
            }
            // The sweep runs on every tick and is not awaited.
            AtualizarListaRoversNaRede();

            idxTick++;
        }
        /// <summary> este método envia os dados de controle para um rover específico </summary>
        /// <param name="rover_id">id do rover exemplo "1"</param>
        /// <param name="controle">parametros seguindo o modelo de OperacaoComandoBaseModel</param>
        public static async void EnviarDadosControle(string rover_id, OperacaoComandoBaseModel controle)
        {
            // If the robot was never added, or was dropped by the sweep, nothing is found and the
            // command is discarded without notice.
            var topico = Variaveis.MqttServiceLocal.Topicos.FirstOrDefault(x => x.Topico == (VariaveisEquipamento.TopicoMqttComandos.Replace("<id>", rover_id)));
            if (topico is not null)
            {
                string json = JsonConvert.SerializeObject(controle);
                // The topic is looked up in the local service's list but published through the
                // base service.
                await Variaveis.MqttServiceBase.PublishAsync(topico, json, false);
            }
        }
        /// <summary> este método publica os dados de GPS no tópico MQTT de posição </summary> 
        public static async void EnviarDadosPosicao(GPSModel posicao)
        {
            var topico = Variaveis.MqttServiceLocal.Topicos.FirstOrDefault(x => x.Topico == (TopicoMqttPosicao));
            if (topico is not null)
            {
                string json = JsonConvert.SerializeObject(posicao);
                // Nothing is sent unless the position topic was registered in the local service.
                // The model is sent as JSON.
                await Variaveis.MqttServiceBase.PublishAsync(topico, json, false);
            }
        }
        /// <summary> este método envia os dados de correção RTCM para o tópico MQTT correspondente </summary> 
        public static async void EnviarDadosCorrecaoRTCM(byte[] correcao)
        {
            var topico = Variaveis.MqttServiceLocal.Topicos.FirstOrDefault(x => x.Topico == (TopicoMqttRTCM));
            if (topico is not null)
            {
                // The correction bytes are published unchanged, without JSON encoding.
                await Variaveis.MqttServiceBase.PublishAsync(topico, correcao, false);
            }
        }
        #endregion
    }
}
