/*
 * Connects this program to the Python visual worker over Redis and exposes its camera and analysis
 * data through a static DadosLeitura shared by every instance and static method.
 * IniciarProcessamento subscribes RedisCallback to the cmd_tx channel and waits for
 * ScriptCarregado. RedisCallback also stores the camera frames that GetCameraFrame requests on the
 * cmd_rx channel. Recalibration and frame-saving requests go to that same cmd_rx channel, and
 * nothing waits for a reply to them. AtualizarAnalise pulls IMU, SNR status and analysis fields
 * from Redis on demand, and skips re-parsing while the analysis timestamp is unchanged.
 */
using LanveVio.Models;
using LanveVio.Models.Enums;
using LanveVio.Models.Operadores;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using static LanveVio.Models.Operadores.OperadoresModels;
namespace LanveVio.Services.Operadores
{
    public class VisualWorkerService : IWorkerModel
    {
        /// <summary>
        /// Static, so the frames and analyses written through the subscribed instance are the ones
        /// GetCameraFrame and AtualizarAnalise read.
        /// </summary>
        public static VisualWorkerModel DadosLeitura = new VisualWorkerModel();
        public SaudeWorkerModel Saude { get; set; } = new SaudeWorkerModel();
        private bool DebugMode = true;
        public void MostrarLog(string message, int limite = 500)
        {
            if (DebugMode)
            {
                Console.WriteLine($"[VisualWorker] {message.Substring(0, Math.Min(limite, message.Length))}{(message.Length > limite ? "..." : "")}");
            }
        }

        public async Task<bool> IniciarProcessamento()
        {
            // Se inscreve no canal que escutara as respostas do python
            RedisService.Subscribe("cmd_tx:visual_worker", this.RedisCallback);

            // Resetar leitura
            DadosLeitura.IniciadoEm = DateTime.Now;
            DadosLeitura.Iniciado = true;
            // Waits up to 5000 ms for RedisCallback to set Pronto on ScriptCarregado; the flag is
            // checked again below to separate success from timeout.
            await FuncoesGlobais.AguardarCondicaoAsync(() => DadosLeitura.Pronto, 5000);

            // Aguardar resposta
            if (DadosLeitura.Pronto)
            {
                MostrarLog("Processamento iniciado com sucesso");
                DadosLeitura.Iniciado = true;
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
        /// Handles each message by its cmd code and records UltimaMensagem in the finally block,
        /// whether or not parsing succeeded.
        /// </summary>
        public void RedisCallback(string mensagem)
        {
            try
            {
                ComandoRedis dados;

                try
                {
                    dados = JsonConvert.DeserializeObject<ComandoRedis>(mensagem);

                    switch ((VisualWorkerCommandType)dados.cmd)
                    {
                        case VisualWorkerCommandType.ScriptCarregado:
                            DadosLeitura.Pronto = true; // Material python ok
                            DadosLeitura.ProntoEm = DateTime.Now;

                            MostrarLog($"Comando recebido: cmd = {((VisualWorkerCommandType)dados.cmd).ToString()}");
                            break;

                        case VisualWorkerCommandType.GetCameraFrame:
                            {
                                // tipo is read as an integer and cast to CameraFrameType; a
                                // missing tipo, frame or timestamp key throws, and the outer catch
                                // logs it.
                                CameraFrameType tipo = (CameraFrameType)Convert.ToInt32(dados.@params["tipo"].ToString());

                                // Overwrites the stored frame for that type, which is the entry
                                // GetCameraFrame's wait condition watches.
                                DadosLeitura.CameraFrames[tipo] = new OAKCameraFrameModel()
                                {
                                    frame = dados.@params["frame"].ToString(),
                                    timestamp = FuncoesGlobais.UnixToDateTime(dados.@params["timestamp"].ToString())
                                };
                                break;
                            }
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
            Saude = OperadoresModels.AtualizarSaude("ctx:dados_visual_worker");
        }

        /// <summary>
        /// Publishes the request with the frame count as params and returns immediately.
        /// </summary>
        public static void RecalibrarGridProfundidade(int qtd_frames = 50)
        {
            var _comando = new
            {
                cmd = VisualWorkerCommandType.CalibrarProfundidade,
                @params = qtd_frames
            };

            RedisService.Publish("cmd_rx:visual_worker", JsonConvert.SerializeObject(_comando));
        }
        /// <summary>
        /// Requests a frame, then polls every 100 ms for up to 1000 ms until the stored frame of
        /// that type has a timestamp later than Inicio.
        /// </summary>
        public static async Task<OAKCameraFrameModel> GetCameraFrame(CameraFrameType tipo = CameraFrameType.Rgb)
        {
            DateTime Inicio = DateTime.Now;

            // Obter rgb
            var _comando = new
            {
                cmd = VisualWorkerCommandType.GetCameraFrame,
                @params = tipo
            };

            // Publish no visual worker
            RedisService.Publish("cmd_rx:visual_worker", JsonConvert.SerializeObject(_comando));

            // Aguarda worker responder (timeout de segurança: 1 segundo)
            await FuncoesGlobais.AguardarCondicaoAsync(
                () => DadosLeitura.CameraFrames.TryGetValue(tipo, out var f) && (f?.timestamp ?? DateTime.MinValue) > Inicio,
                timeoutMs: 1000,
                pollMs: 100
            );

            // Obtém o frame preenchido
            DadosLeitura.CameraFrames.TryGetValue(tipo, out var _frame);
            // After a timeout this is whatever older frame is still stored for that type, or null
            // if none has arrived, so callers cannot assume it is fresh.
            return _frame;
        }

        /// <summary>
        /// Frame types are sent as their integer values in an array, and nothing here waits for the
        /// worker to answer.
        /// </summary>
        public static void SaveCameraFrames(List<CameraFrameType> frames, string nome, string caminho)
        {
            var _comando = new
            {
                cmd = VisualWorkerCommandType.SaveCameraFrames,
                @params = new
                {
                    nome = nome,
                    caminho = caminho,
                    frames = frames.Select(x => (int)x).ToArray()
                }
            };

            RedisService.Publish("cmd_rx:visual_worker", JsonConvert.SerializeObject(_comando));
        }

        /// <summary>
        /// Timestamp of the last analysis that was deserialised; it starts at -1, so the first
        /// non-zero timestamp is always processed.
        /// </summary>
        private static long _lastTsVW = -1;
        /// <summary>
        /// Refreshes DadosLeitura from Redis on each call in three steps. It reads the IMU key,
        /// then the SNR status from the health list, falling back to Desconectado when there is no
        /// Snr entry. It then reads the analysis fields of the visual worker key.
        /// </summary>
        public static void AtualizarAnalise()
        {
            // IMU: worker grava em chave separada → ler separadamente
            string rawImu = RedisService.Get(RedisService.ModKey(T_Code.Imu));
            if (!string.IsNullOrWhiteSpace(rawImu))
            {
                // An unparsable IMU payload is ignored, and the previous Imu value stays.
                try { DadosLeitura.Imu = JsonConvert.DeserializeObject<VisualWorkerMessageIMUModel>(rawImu); } catch { }
            }

            // Status SNR: vem da saúde dos módulos (health service)
            DadosLeitura.Status = HealthWorkerService.ModulosSaude.FirstOrDefault(x => x.modulo == T_Code.Snr)?.status ?? StatusModulo.Desconectado;

            // Análises: segmentação, matriz_confianca e deteccao ficam como campos na chave do visual worker
            string rawAnalises = RedisService.Get("ctx:dados_visual_worker");
            // An empty or unparsable key returns early and leaves the previous analyses untouched.
            if (string.IsNullOrWhiteSpace(rawAnalises)) return;
            JObject json;
            try { json = JObject.Parse(rawAnalises); } catch { return; }

            // A missing ts_analise reads as 0, which leaves the stored timestamp alone and turns
            // off the duplicate check below.
            long ts = json["ts_analise"]?.Value<long>() ?? 0L;
            if (ts != 0L)
            {
                DadosLeitura.Analises.timestamp = FuncoesGlobais.UnixToDateTime(ts.ToString());
            }

            // Avoids re-deserialising unchanged analyses. If ts 42 has been processed once, a
            // second call that still sees 42 returns here, while ts 0 is reprocessed every time.
            if (ts != 0L && ts == _lastTsVW) return;
            _lastTsVW = ts;

            // Each analysis part is parsed on its own; a failed or null parse keeps the previous
            // value for that part only.
            var segToken = json["segmentacao"];
            if (segToken != null)
            {
                try { var seg = segToken.ToObject<VisualWorkerMessageSegmentacaoSemanticaModel>(); if (seg != null) DadosLeitura.Analises.segmentacao = seg; }
                catch { }
            }
            var mcToken = json["matriz_confianca"];
            if (mcToken != null)
            {
                try { var mc = mcToken.ToObject<VisualWorkerMessageMatrizConfiancaModel>(); if (mc != null) DadosLeitura.Analises.matriz_confianca = mc; }
                catch { }
            }
            var deteccoesToken = json["deteccao"];
            if (deteccoesToken != null)
            {
                try { var dets = deteccoesToken.ToObject<List<VisualWorkerMessageDeteccaoModel>>(); if (dets != null) DadosLeitura.Analises.deteccao = dets; }
                catch { }
            }
        }
        /// <summary>
        /// Writes empty analysis models into the analise fields of the weed worker key; the
        /// in-memory DadosLeitura.Analises is not changed here.
        /// </summary>
        public static void ReiniciarLeituraAnalise()
        {
            // Reseta os campos de análise na chave weed worker
            RedisService.AtualizarCampos("ctx:dados_weed_worker",
                ("analise.segmentacao",      new VisualWorkerMessageSegmentacaoSemanticaModel()),
                ("analise.matriz_confianca", new VisualWorkerMessageMatrizConfiancaModel()),
                ("analise.deteccao",         new List<VisualWorkerMessageDeteccaoModel>()));
        }
    }
}
