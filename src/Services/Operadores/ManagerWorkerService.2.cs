/*
 * Connects this program to the Python manager worker over Redis and feeds the worker's commands
 * into the running operation's control state. IniciarProcessamento subscribes RedisCallback to the
 * cmd_tx channel, then waits for a ScriptCarregado message to set DadosLeitura.Pronto. After that,
 * EnviarDadosControle messages pass their params to AtualizarControle, but only while automatic
 * movement is on. AtualizarControle copies angle, speed, brake and movement type into
 * Variaveis.OperacaoEmAndamento.Controle. FinalizarOperacao messages end the operation in the
 * background, and AtualizarSaude replaces Saude from a Redis context key.
 */
using LanveVio.Models;
using LanveVio.Models.Enums;
using LanveVio.Models.Operadores;
using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Linq;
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
        /// Prints only while DebugMode is set, and cuts the text to limite characters: with the
        /// default 500, a 600-character message prints its first 500 characters followed by "...".
        /// </summary>
        public void MostrarLog(string message, int limite = 500)
        {
            if (DebugMode)
            {
                Console.WriteLine($"[ManagerWorker] {message.Substring(0, Math.Min(limite, message.Length))}{(message.Length > limite ? "..." : "")}");
            }
        }

        public async Task<bool> IniciarProcessamento()
            {
                // Se inscreve no canal que escutara as respostas do python
                RedisService.Subscribe("cmd_tx:manager_worker", this.RedisCallback);

            // Resetar leitura
            DadosLeitura.IniciadoEm = DateTime.Now;
            DadosLeitura.Iniciado = true;
            // Pronto is set by RedisCallback, so this polls it for up to 5000 ms; the flag is
            // tested again below to tell success from timeout.
            await FuncoesGlobais.AguardarCondicaoAsync(() => DadosLeitura.Pronto, 5000);
            
            // Aguardar resposta
            if (DadosLeitura.Pronto)
            {
                MostrarLog("Processamento iniciado com sucesso");
                return true;
            }
            else
            {
                MostrarLog("Timeout ao iniciar script");
                DadosLeitura.ReiniciarEstado();
                return false;
            }
        }

        /// <summary>
        /// Builds a command from the worker's params and applies it only when angle, speed,
        /// movement type or brake differs from the current control values; a message that changes
        /// only simulacao or heartbeat is not applied.
        /// </summary>
        private void AtualizarControle(Dictionary<string, object> dictParams)
        {
            if (dictParams == null) return;
            
            ManagerWorkerMessageResponseComandoModel comando = null;

            try
            { 
               // A missing key leaves its value null, and Convert turns null into 0 or false, so
               // an absent angulo_sp becomes angle 0 rather than an error.
               dictParams.TryGetValue("angulo_sp", out var novoAngulo);
               dictParams.TryGetValue("velocidade_sp", out var novoVelocidade);
               dictParams.TryGetValue("em_freio", out var novoEmFreio);
               dictParams.TryGetValue("tipo_movimento_direcional", out var novoTipoMovimentoDirecional);
               dictParams.TryGetValue("simulacao", out var novoSimulacaoMPC);
               dictParams.TryGetValue("heartbeat", out var novoHeartbeat);

               // A missing simulacao key is deserialised from an empty string; any conversion
               // failure here leaves comando null, so the control stays untouched.
               comando = new ManagerWorkerMessageResponseComandoModel()
               {
                   angulo = Convert.ToDouble(novoAngulo),
                   percentual_velocidade = Convert.ToDouble(novoVelocidade),
                   em_freio = Convert.ToBoolean(novoEmFreio),
                   tipo_movimento = (TipoMovimentoDirecional)Convert.ToInt32(novoTipoMovimentoDirecional),
                   simulacao = JsonConvert.DeserializeObject<List<double[]>>((novoSimulacaoMPC ?? "").ToString()),
                   heartbeat = Convert.ToInt32(novoHeartbeat)
               };
            }
            catch (Exception e)
            {
                MostrarLog($"Erro ao receber novo comando: {e.Message}");
            }

            var _Controle = Variaveis.OperacaoEmAndamento.Controle;

            bool houveMudanca = comando != null
                             && (_Controle.Angulo != comando.angulo 
                             || _Controle.PercentualVelocidadeSP != comando.percentual_velocidade 
                             || _Controle.TipoMovimento != comando.tipo_movimento 
                             || _Controle.EmFreio != comando.em_freio);

            if (comando != null && houveMudanca)
            {
                _Controle.Angulo = comando.angulo;
                _Controle.TipoMovimento = comando.tipo_movimento;
                _Controle.PercentualVelocidadeSP = comando.percentual_velocidade;
                _Controle.EmFreio = comando.em_freio;
                // Each simulation row is read by position as latitude, longitude and orientation,
                // so a row needs at least three numbers; a null list becomes an empty one.
                _Controle.SimulacaoMPC = comando.simulacao?.Select(x => new MPCSimulacaoModel() { latitude = x[0], longitude = x[1], orientacao = x[2] })?.ToList() ?? new List<MPCSimulacaoModel>();

                // Atualiza informacoes de controle da operacao em andamento
                Variaveis.OperacaoEmAndamento.AtualizaInformacoesControleOperacao();
            }
        }

        /// <summary>
        /// Dispatches each JSON message on its cmd code and logs parse or handler exceptions; the
        /// finally block stamps UltimaMensagem for every message, malformed ones included.
        /// </summary>
        public void RedisCallback(string mensagem)
        {
            try
            {
                ComandoRedis dados;
                try
                {
                    dados = JsonConvert.DeserializeObject<ComandoRedis>(mensagem);

                    switch ((ManagerWorkerCommandType)dados.cmd)
                    {
                        case ManagerWorkerCommandType.ScriptCarregado:
                            DadosLeitura.Pronto = true; // Material python ok
                            DadosLeitura.ProntoEm = DateTime.Now;

                            MostrarLog($"Comando recebido: cmd = {((ManagerWorkerCommandType)dados.cmd).ToString()}");
                            break;
                        
                        case ManagerWorkerCommandType.EnviarDadosControle:

                            if (Variaveis.OperacaoEmAndamento.Parametros.Controle.MovimentoAutomatico)
                            {
                                AtualizarControle(dados.@params);
                            }
                            break;

                        case ManagerWorkerCommandType.FinalizarOperacao:
                            // Runs the shutdown on the thread pool, so the subscription callback
                            // returns without waiting for the operation to finish.
                            Task.Run(async () =>
                            {
                                await Variaveis.OperacaoEmAndamento.FinalizarOperacao();
                            });
                            break;

                        default:
                            MostrarLog($"Comando não reconhecido: {dados.cmd}");
                            break;
                    }

                }
                catch (Exception e)
                {
                    MostrarLog($"Erro ao deserializar resposta: {e.Message}");
                }
            }
            finally
            {
                DadosLeitura.UltimaMensagem = DateTime.Now;
            }
        }

        public void AtualizarSaude()
        {
            Saude = OperadoresModels.AtualizarSaude("ctx:dados_manager_worker");
        }
    }
}
