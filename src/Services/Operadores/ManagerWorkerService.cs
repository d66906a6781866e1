/*
 * Receives commands from the manager worker script over a Redis channel and applies them to the
 * operation in progress. IniciarProcessamento subscribes RedisCallback and then polls for up to 5
 * seconds until a ScriptCarregado command sets Pronto; on timeout it resets the read state and
 * returns false. Control commands are applied only while automatic movement is on. They are passed
 * on to the operation only when angle, speed setpoint or movement type differ from the current
 * values. The small IfTrue extension defined here gates the debug logging.
 */
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Operadores;
using static LanveVio.Models.Variaveis;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static LanveVio.Models.Operadores.OperadoresModels;

namespace LanveVio.Services.Operadores
{
    public class ManagerWorkerService : IWorkerModel
    {
        public ManagerWorkerModel DadosLeitura = new ManagerWorkerModel();

        public SaudeWorkerModel Saude { get; set; } = new SaudeWorkerModel();

        private bool DebugMode = true;
        /// <summary>
        /// Cuts the message to limite characters and appends "..." when it was cut, so a
        /// 600-character message prints its first 500 characters followed by "...".
        /// </summary>
        public void MostrarLog(string message, int limite = 500) => DebugMode.IfTrue(
            () => Console.WriteLine($"[ManagerWorker] {(message.Substring(0, Math.Min(limite, message.Length)))}{(message.Length > limite ? $"..." : "")}")
        );

        public async Task<bool> IniciarProcessamento()
        {
            // The subscription has to exist before the wait below, because Pronto is only ever set
            // from RedisCallback.
            RedisService.Subscribe(RedisService.CmdTx_ManagerWorker, RedisCallback);
            DadosLeitura.IniciadoEm = DateTime.Now;
            DadosLeitura.Iniciado = true;
            await FuncoesGlobais.AguardarCondicaoAsync(() => DadosLeitura.Pronto, TimeOut: 5000, DelayDeteccao: 200);
            if (DadosLeitura.Pronto)
            {
                MostrarLog("Processamento iniciado com sucesso");
                return true;
            }
            MostrarLog("Timeout ao iniciar script");
            DadosLeitura.ReiniciarEstado();
            return false;
        }

        private void AtualizarControle(Dictionary<string, object> dictParams)
        {
            if (dictParams == null) return;
            ManagerWorkerMessageResponseComandoModel _dados = null;
            // A missing key leaves its value null, and Convert turns null into 0, so a command
            // without angulo_sp sets the angle to 0. Any conversion or JSON error is logged and
            // leaves _dados null, so nothing is applied.
            try
            {
                dictParams.TryGetValue("angulo_sp", out object _angulo_sp);
                dictParams.TryGetValue("velocidade_sp", out object _velocidade_sp);
                dictParams.TryGetValue("tipo_movimento_direcional", out object _tipo_movimento_direcional);
                dictParams.TryGetValue("simulacao", out object _simulacao);

                _dados = new ManagerWorkerMessageResponseComandoModel()
                {
                    angulo = Convert.ToDouble(_angulo_sp),
                    percentual_velocidade = Convert.ToDouble(_velocidade_sp),
                    tipo_movimento = (TipoMovimentoDirecional)Convert.ToInt32(_tipo_movimento_direcional),
                    simulacao = JsonConvert.DeserializeObject<List<double[]>>((_simulacao ?? "").ToString())
                };
            }
            catch (Exception ex)
            {
                MostrarLog($"Erro ao receber novo comando: {ex.Message}");
            }
            var Controle = OperacaoEmAndamento.Controle;
            // The simulation list is not part of this comparison. A command with the same angle,
            // speed and movement type but a new simulation is ignored entirely.
            var AtualizarInfo = _dados != null && (Controle.Angulo != _dados.angulo || Controle.PercentualVelocidadeSP != _dados.percentual_velocidade || Controle.TipoMovimento != _dados.tipo_movimento);
            if (_dados != null && AtualizarInfo)
            {
                Controle.Angulo = _dados.angulo;
                Controle.TipoMovimento = _dados.tipo_movimento;
                Controle.PercentualVelocidadeSP = _dados.percentual_velocidade;
                // Each inner array is read by position: index 0 is latitude, 1 is longitude and 2
                // is orientation. A null list becomes an empty list rather than null.
                Controle.SimulacaoMPC = _dados.simulacao?.Select(x => new MPCSimulacaoModel()
                {
                    latitude = x[0],
                    longitude = x[1],
                    orientacao = x[2]
                }).ToList() ?? new List<MPCSimulacaoModel>();
                OperacaoEmAndamento.AtualizaInformacoesControleOperacao();
            }
        }

        public void RedisCallback(string mensagem)
        {
            try
            {
                var _cmd_body = JsonConvert.DeserializeObject<ComandoRedis>(mensagem);
                // The integer code is cast straight to the enum, so an unknown code still casts
                // and ends up in the default branch, where it is logged.
                var _cmd = (ManagerWorkerCommandType)_cmd_body.cmd;
                switch (_cmd)
                {
                    case ManagerWorkerCommandType.ScriptCarregado:
                        DadosLeitura.Pronto = true;
                        DadosLeitura.ProntoEm = DateTime.Now;
                        MostrarLog($"Comando recebido: cmd = {_cmd}");
                        break;
                    case ManagerWorkerCommandType.EnviarDadosControle:
                        if (OperacaoEmAndamento.Controle.MovimentoAutomatico)
                        {
                            AtualizarControle(_cmd_body.@params);
                        }
                        break;
                    case ManagerWorkerCommandType.FinalizarOperacao:
                        // Finishing the operation runs on a separate task that is not awaited, so
                        // the Redis callback returns at once.
                        Task.Run(async () => await OperacaoEmAndamento.FinalizarOperacao());
                        break;
                    default:
                        MostrarLog($"Comando não reconhecido: {_cmd_body.cmd}");
                        break;
                }
            }
            catch (Exception ex)
            {
                MostrarLog($"Erro ao deserializar resposta: {ex.Message}");
            }
            finally
            {
                // Runs for every message, including ones that failed to parse, so UltimaMensagem
                // records traffic rather than valid commands.
                DadosLeitura.UltimaMensagem = DateTime.Now;
            }
        }

        /// <summary>
        /// Replaces Saude with a new snapshot built from the manager worker's Redis context key.
        /// </summary>
        public void AtualizarSaude() => Saude = OperadoresModels.AtualizarSaude(RedisService.CtxDados_ManagerWorker);
    }

    public static class ExtensoesBool
    {
        /// <summary>
        /// Executa a ação somente quando o valor for verdadeiro.
        /// </summary>
        public static void IfTrue(this bool condicao, Action acao)
        {
            if (condicao)
                acao();
        }
    }
}
