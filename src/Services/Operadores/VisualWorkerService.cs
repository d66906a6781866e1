/*
 * Connects this side to the vision worker script over Redis. As with the manager worker,
 * IniciarProcessamento waits up to 5 seconds for a ScriptCarregado command. Static helpers publish
 * commands on the worker's receive channel to recalibrate depth, request a frame or save frames.
 * Frame replies come back through RedisCallback into the shared static DadosLeitura, where
 * GetCameraFrame polls for a frame newer than its own request. AtualizarAnalise copies IMU and
 * analysis results from Redis keys into the same state, and ReiniciarLeituraAnalise empties the
 * analysis fields in Redis.
 */
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Operadores;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static LanveVio.Models.Operadores.OperadoresModels;

namespace LanveVio.Services.Operadores
{
    public class VisualWorkerService : IWorkerModel
    {
        /// <summary>
        /// Static so that the static helpers and the instance callback read and write the same
        /// frames and analyses; every instance shares it.
        /// </summary>
        public static VisualWorkerModel DadosLeitura = new VisualWorkerModel();

        public SaudeWorkerModel Saude { get; set; } = new SaudeWorkerModel();

        private bool DebugMode = true;
        public void MostrarLog(string message, int limite = 500) => DebugMode.IfTrue(
            () => Console.WriteLine($"[VisualWorker] {(message.Substring(0, Math.Min(limite, message.Length)))}{(message.Length > limite ? $"..." : "")}")
        );

        public async Task<bool> IniciarProcessamento()
        {
            // The subscription must come before the wait, since only RedisCallback sets Pronto.
            RedisService.Subscribe(RedisService.CmdTx_VisualWorker, RedisCallback);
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

        public void RedisCallback(string mensagem)
        {
            try
            {
                var _cmd_body = JsonConvert.DeserializeObject<ComandoRedis>(mensagem);
                var _cmd = (VisualWorkerCommandType)_cmd_body.cmd;
                switch (_cmd)
                {
                    case VisualWorkerCommandType.ScriptCarregado:
                        DadosLeitura.Pronto = true;
                        DadosLeitura.ProntoEm = DateTime.Now;
                        MostrarLog($"Comando recebido: cmd = {_cmd}");
                        break;

                    case VisualWorkerCommandType.GetCameraFrame:
                        // The params must contain tipo, frame and timestamp. A missing key throws,
                        // and the exception is caught and logged below. Only the latest frame of
                        // each type is kept; a new one overwrites the previous entry.
                        var _tipo = (CameraFrameType)Convert.ToInt32(_cmd_body.@params["tipo"].ToString());
                        DadosLeitura.CameraFrames[_tipo] = new OAKCameraFrameModel()
                        {
                            frame = _cmd_body.@params["frame"].ToString(),
                            timestamp = FuncoesGlobais.UnixToDateTime(_cmd_body.@params["timestamp"].ToString())
                        };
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
                DadosLeitura.UltimaMensagem = DateTime.Now;
            }
        }

        public void AtualizarSaude() => Saude = OperadoresModels.AtualizarSaude(RedisService.CtxDados_VisualWorker);

        public static void RecalibrarGridProfundidade(int qtd_frames = 50)
        {
            // Publishes the command and returns without waiting for any reply; qtd_frames defaults
            // to 50.
            ComandoRedis<VisualWorkerCommandType, int> _comando = new ComandoRedis<VisualWorkerCommandType, int>(VisualWorkerCommandType.CalibrarProfundidade, qtd_frames);
            RedisService.Publish(RedisService.CmdRx_VisualWorker, JsonConvert.SerializeObject(_comando));
        }

        public static async Task<OAKCameraFrameModel> GetCameraFrame(CameraFrameType tipo = CameraFrameType.Rgb)
        {
            // Marks the request time. Only a stored frame stamped later than this counts as the
            // answer.
            var Inicio = DateTime.Now;
            var comando = new ComandoRedis<VisualWorkerCommandType, CameraFrameType>(VisualWorkerCommandType.GetCameraFrame, tipo);
            RedisService.Publish(RedisService.CmdRx_VisualWorker, JsonConvert.SerializeObject(comando));
            await FuncoesGlobais.AguardarCondicaoAsync(
                () => DadosLeitura.CameraFrames.TryGetValue(tipo, out var _frameAtual) && (_frameAtual?.timestamp ?? DateTime.MinValue) > Inicio
                , TimeOut: 1000, DelayDeteccao: 100);
            // Runs whether or not a newer frame arrived within the 1 s wait. It can therefore
            // return an older frame of this type, or null if none was ever received.
            _ = DadosLeitura.CameraFrames.TryGetValue(tipo, out var _frame);
            return _frame;
        }

        public static void SaveCameraFrames(List<CameraFrameType> frames, string nome, string caminho)
        {
            // Packs the name, the path and the frame types, converted to their integer codes, as
            // the command parameter.
            var comando = new ComandoRedis<VisualWorkerCommandType, Trinca<string, string, int[]>>(VisualWorkerCommandType.SaveCameraFrames,
                new Trinca<string, string, int[]>(nome, caminho, frames.Select(x => (int)x).ToArray()));
            RedisService.Publish(RedisService.CmdRx_VisualWorker, JsonConvert.SerializeObject(comando));
        }

        public static void AtualizarAnalise()
        {
            // The IMU reading is replaced only when the key has a value; otherwise the last
            // reading stays.
            var _imu = RedisService.Get(RedisService.ModKey(T_Code.Imu));
            if (!string.IsNullOrEmpty(_imu))
                DadosLeitura.Imu = JsonConvert.DeserializeObject<VisualWorkerMessageIMUModel>(_imu);

            var _ctx = RedisService.Get(RedisService.CtxDados_VisualWorker);
            // If ts_analise is absent, nothing below runs and Analises keeps its previous value.
            var _dados = JsonConvert.DeserializeObject<Dictionary<string, object>>(_ctx);

            if (_dados.ContainsKey("ts_analise"))
            {
                //Analise da imagem
                var _imagem = FuncoesGlobais.UnixToDateTime(_dados["ts_analise"].ToString());
                var _anomalias = JsonConvert.DeserializeObject<Dictionary<string, object>>(_dados["anomalias"].ToString());
                // Nested values are loosely typed objects. They are serialized back to JSON and
                // deserialized again to turn them into the model types.
                var _anomalias_dets = JsonConvert.DeserializeObject<List<VisualWorkerMessageAnaliseBBoxModel>>(JsonConvert.SerializeObject(_anomalias["deteccoes"]));
                var _anomalias_sombras = JsonConvert.DeserializeObject<List<VisualWorkerMessageAnaliseBBoxModel>>(JsonConvert.SerializeObject(_anomalias["sombras"]));

                //Analise Corredor
                var _corredor = JsonConvert.DeserializeObject<Dictionary<string, object>>(_dados["perfil_corredor"].ToString());
                var _corredor_seg = JsonConvert.DeserializeObject<List<VisualWorkerMessageRadar2DPerfilModel>>(JsonConvert.SerializeObject(_corredor["segmentacao"]));
                var _corredor_prof = JsonConvert.DeserializeObject<List<VisualWorkerMessageRadar2DPerfilModel>>(JsonConvert.SerializeObject(_corredor["profundidade"]));

                //Analise Solo
                var _solo = JsonConvert.DeserializeObject<VisualWorkerMessageAnaliseSoloModel>(JsonConvert.SerializeObject(_dados["solo"]));

                //Segmentação Semântica
                var _seg = JsonConvert.DeserializeObject<VisualWorkerMessageSegmentacaoSemanticaModel>(JsonConvert.SerializeObject(_dados["segmentacao"]));

                // Analises is replaced with a new object rather than having its fields changed one
                // by one.
                DadosLeitura.Analises = new VisualWorkerMessageAnaliseModel()
                {
                    timestamp = _imagem,
                    solo = _solo,
                    anomalias = _anomalias_dets,
                    sombras = _anomalias_sombras,
                    corredor_prof = _corredor_prof,
                    corredor_seg = _corredor_seg,
                    segmentacao = _seg
                };
            }

        }

        /// <summary>
        /// ts_analise is not among the fields reset. A later AtualizarAnalise still enters its
        /// branch, now reading empty lists and default models.
        /// </summary>
        public static void ReiniciarLeituraAnalise()
        {
            // Empties the analysis fields that AtualizarAnalise reads, in the shape the worker
            // writes.
            RedisService.AtualizarCampos(RedisService.CtxDados_VisualWorker,
                ("anomalias", new { deteccoes = new object[0], sombras = new object[0] }),
                ("perfil_corredor", new { segmentacao = new object[0], profundidade = new object[0] }),
                ("solo", new VisualWorkerMessageAnaliseSoloModel()),
                ("segmentacao", new VisualWorkerMessageSegmentacaoSemanticaModel())
            );
        }
    }
}
