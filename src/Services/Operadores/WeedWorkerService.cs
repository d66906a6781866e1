/*
 * Talks to an external worker through Redis: it publishes JSON commands on "cmd_rx:weed_worker"
 * and handles replies from "cmd_tx:weed_worker" in RedisCallback. Replies update the static
 * DadosLeitura, which tracks the ready flag, the latest camera frames and the analysis. They can
 * also set ComandoAtuar on the nozzles of OperacaoEmAndamento.Controle. IniciarProcessamento must
 * run first, because it subscribes the callback, and the ready flag it waits for is only set when
 * a ScriptCarregado reply arrives. Analysis results are read from the "ctx:dados_weed_worker" key
 * and can be reset by writing its fields.
 */
using LanveVio.Models;
using LanveVio.Models.Operadores;
using static LanveVio.Models.Variaveis;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using static LanveVio.Models.Operadores.OperadoresModels;

namespace LanveVio.Services.Operadores
{
    public class WeedWorkerService : IWorkerModel
    {
        public void MostrarLog(string message, int limite = 500)
        {
            if (DebugMode)
            {
                // Messages longer than limite are cut and marked. A 600-character message with
                // limite 500 prints its first 500 characters followed by "...".
                Console.WriteLine("[WeedWorker] " + message.Substring(0, Math.Min(limite, message.Length)) + (message.Length > limite ? "..." : ""));
            }
        }
        public SaudeWorkerModel Saude { get; set; } = new SaudeWorkerModel();
        /// <summary>
        /// Static, so every instance and the static methods share the same ready flag, frames and
        /// analysis.
        /// </summary>
        public static WeedWorkerModel DadosLeitura = new WeedWorkerModel();

        private bool DebugMode = true;
        
        public async Task<bool> IniciarProcessamento()
        {
            // inscreve no canal dos dados publicados
            RedisService.Subscribe("cmd_tx:weed_worker", RedisCallback);

            // Sets the start fields before the wait, after the callback is subscribed.
            DadosLeitura.IniciadoEm = DateTime.Now;
            DadosLeitura.Iniciado = true;

            // aguarda o worker estar pronto
            await FuncoesGlobais.AguardarCondicaoAsync(() => DadosLeitura.Pronto, 5000, 200);

            // The wait's own result is not used, so Pronto is checked directly. Only a
            // ScriptCarregado reply in RedisCallback sets it.
            if (DadosLeitura.Pronto)
            {
                MostrarLog("Processamento iniciado com sucesso", 500);
                return true;
            }
            MostrarLog("Timeout ao iniciar script", 500);
            // On timeout the read state is reset through ReiniciarEstado.
            DadosLeitura.ReiniciarEstado();
            return false;
        }
        private void AtualizarControle(Dictionary<string, object> dictParams)
        {
            // Keys are zero-based nozzle indices as strings. Adding 1 matches them to Posicao, and
            // a key that does not parse gets -1 and is dropped. For example {"0": true, "x":
            // false} becomes {1: true}. Two keys that parse to the same number, such as "1" and
            // "01", make ToDictionary throw, and RedisCallback's catch logs the error.
            if (dictParams is null) return;

            // Converte a lista para a lista de bicos atuados
            var dictAlocaBicos = dictParams
                .Select(kv => new { Key = int.TryParse(kv.Key, out var k) ? k + 1 : -1, Value = Convert.ToBoolean(kv.Value) })
                .Where(x => x.Key >= 0)
                .ToDictionary(x => x.Key, x => x.Value);

            bool AlterouAlocacaoBico = false;

            OperacaoControleModel controle = OperacaoEmAndamento.Controle;
            foreach (var bicoAtuado in controle.BicosAtuados)
            {
                // A nozzle missing from the command gets false, so any nozzle not named is
                // switched off.
                dictAlocaBicos.TryGetValue(bicoAtuado.Posicao, out bool comandoAtuarBico);
                // Once one nozzle has changed the flag stays true. This makes
                // AtualizaInformacoesControleOperacao run at most once per message, and only if
                // something changed.
                if (!AlterouAlocacaoBico)
                    AlterouAlocacaoBico = !(comandoAtuarBico == bicoAtuado.ComandoAtuar);

                bicoAtuado.ComandoAtuar = comandoAtuarBico;
            }

            if (AlterouAlocacaoBico)
            {
                OperacaoEmAndamento.AtualizaInformacoesControleOperacao();
            }
        }
        public void RedisCallback(string mensagem)
        {
            try
            {
                // processar a mensagem
                try
                {
                    ComandoRedis Rx = JsonConvert.DeserializeObject<ComandoRedis>(mensagem);
                    // The numeric cmd is cast straight to the enum, and unknown numbers fall to
                    // the default case.
                    WeedWorkerCommandType cmd = (WeedWorkerCommandType)Rx.cmd;
                    switch (cmd)
                    {
                        case WeedWorkerCommandType.ScriptCarregado:
                            {
                                DadosLeitura.Pronto = true;
                                DadosLeitura.ProntoEm = DateTime.Now;
                                MostrarLog($"Comando recebido: cmd = {cmd}", 500);
                                break;
                            }
                        case WeedWorkerCommandType.GetCameraFrame:
                            {
                                var tipo = (CameraFrameType)Convert.ToInt32(Rx.@params["tipo"].ToString());
                                // Frames are stored by type, so each new frame replaces the
                                // previous one of that type. GetCameraFrame compares this
                                // timestamp with its request time.
                                DadosLeitura.CameraFrames[tipo] = new OAKCameraFrameModel
                                {
                                    frame = Rx.@params["frame"].ToString(),                                // Base64 da imagem como frame
                                    timestamp = FuncoesGlobais.UnixToDateTime(Rx.@params["timestamp"].ToString()),       // Datetime da solicitação do frame
                                };
                                break;
                            }
                        case WeedWorkerCommandType.EnviarDadosControle:
                            {
                                // Nozzle commands from the worker are applied only when automatic
                                // spraying is on. Otherwise they are ignored.
                                if(OperacaoEmAndamento.Controle.PulverizadorAutomatico)
                                {
                                    AtualizarControle(Rx.@params);
                                }
                                break;
                            }
                        default:
                            {
                                MostrarLog($"Comando não reconhecido: {Rx.cmd}", 500);
                                break;
                            }
                    }
                }
                catch (Exception ex)
                {
                    // A bad message or a missing params entry is logged here. The finally block
                    // still runs after this return.
                    MostrarLog("Erro ao deserializar resposta: " + ex.Message, 500);
                    return;
                }
            }
            finally
            {
                // Every message updates this time, even one that failed to parse.
                DadosLeitura.UltimaMensagem = DateTime.Now;
            }
        }
        public void AtualizarSaude()
        {
            Saude = OperadoresModels.AtualizarSaude("ctx:dados_weed_worker");
        }

        public static async Task<OAKCameraFrameModel> GetCameraFrame(CameraFrameType tipo = CameraFrameType.Rgb)
        {
            DateTime Inicio = DateTime.Now;
            var comando = new
            {
                cmd = WeedWorkerCommandType.GetCameraFrame,
                @params = tipo,
            };

            // The default JSON serializer writes both the command and the frame type as numbers.
            RedisService.Publish("cmd_rx:weed_worker", JsonConvert.SerializeObject(comando));

            // aguarda o frame solicitado ser recebido
            await FuncoesGlobais.AguardarCondicaoAsync(() => DadosLeitura.CameraFrames.TryGetValue(tipo, out var frameRecebido) && (frameRecebido?.timestamp ?? DateTime.MinValue) > Inicio, 1000);
            // After the wait this returns whatever is stored, which may be an older frame, or null
            // if no frame of that type has arrived.
            DadosLeitura.CameraFrames.TryGetValue(tipo, out var _frame);
            return _frame;
        }
        public static void SaveCameraFrames(List<CameraFrameType> frames, string nome, string caminho)
        {
            var comando = new
            {
                cmd = WeedWorkerCommandType.SaveCameraFrames,
                @params = new
                {
                    nome,
                    caminho,
                    frames = frames.Select(x => (int)x).ToArray(),
                },
            };
            // Sends the save request and returns without waiting for a reply.
            RedisService.Publish("cmd_rx:weed_worker", JsonConvert.SerializeObject(comando));
        }
        public static void AtualizarAnalise()
        {
            string redis_json = RedisService.Get("ctx:dados_weed_worker");

            var dict = JsonConvert.DeserializeObject<Dictionary<string, object>>(redis_json);
            // Nothing changes unless the stored JSON has both keys. The analise value is a nested
            // object that is parsed a second time from its text.
            if (dict.ContainsKey("ts_analise") && dict.ContainsKey("analise"))
            {
                var dict_analise = JsonConvert.DeserializeObject<Dictionary<string, object>>(dict["analise"].ToString());

                DateTime timestamp = FuncoesGlobais.UnixToDateTime(dict_analise["timestamp"].ToString());
                List<WeedWorkerAnaliseDeteccaoModel> ListaErvasDetectadas = JsonConvert.DeserializeObject<List<WeedWorkerAnaliseDeteccaoModel>>(dict_analise["deteccoes"].ToString());
                Dictionary<string, bool> dictControle = JsonConvert.DeserializeObject<Dictionary<string, bool>>(dict_analise["controle"].ToString());
                List<Dictionary<string, int>> ervas_identificadas = JsonConvert.DeserializeObject<List<Dictionary<string, int>>>(dict_analise["ervas_identificadas"].ToString());

                var analise = new WeedWorkerAnaliseModel 
                {
                    timestamp = timestamp,
                    height = Convert.ToInt32(dict_analise["height"].ToString()),
                    width = Convert.ToInt32(dict_analise["width"].ToString()),
                    deteccoes = ListaErvasDetectadas,
                    controle = dictControle.ToDictionary(x => Convert.ToInt32(x.Key), x => x.Value),
                    ervas_identificadas = ervas_identificadas
                };

                // atualiza aplicação
                OperacaoEmAndamento.DispAtu?.Dados?.BicosPulverizadores?.ForEach(bico =>
                {
                    int PlantasMortas = 0;
                    
                    // This reads the ervas_identificadas already held in DadosLeitura.Analise at
                    // this point; the new analysis is assigned below.
                    var erv_ident = DadosLeitura?.Analise?.ervas_identificadas ?? new List<Dictionary<string, int>>();
                    // Posicao is one-based and indexes the list from 0. With the list
                    // [{a:1},{b:2,c:3}], Posicao 2 reads index 1, and its values add up to 5. A
                    // position of 0, or one past the end of the list, gives 0.
                    if (erv_ident.Count >= bico.Posicao && bico.Posicao > 0)
                    {
                        var erv = erv_ident[ bico.Posicao - 1];
                        PlantasMortas = erv?.Sum(x => x.Value) ?? 0;
                    }
                    else
                    {
                        PlantasMortas = 0;
                    }

                    bico.Atuacoes = PlantasMortas;
                });

                DadosLeitura.Analise = analise;
            }

        }
        public static void ReiniciarLeituraAnalise()
        {
            // Dotted field paths overwrite parts of the stored analysis: the detections and
            // identified weeds become empty, and controle becomes each nozzle's Posicao mapped to
            // its current ComandoAtuar.
            RedisService.AtualizarCampos("ctx:dados_weed_worker", new (string Campo, object Valor)[]
                {
                    ($"analise.deteccoes", new List<WeedWorkerAnaliseDeteccaoModel>{}),
                    ($"analise.controle",new Dictionary<string, bool>(OperacaoEmAndamento.DispAtu.Dados.BicosPulverizadores.ToDictionary(x=>x.Posicao.ToString(), x=>x.ComandoAtuar))),
                    ($"analise.ervas_identificadas",new List<Dictionary<string, int>>()),
                });
        }
    }
}
