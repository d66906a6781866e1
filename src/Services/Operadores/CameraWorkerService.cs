/*
 * Starts the camera worker by subscribing to its Redis command channel, then waits until a
 * loaded-script command sets DadosLeitura.Pronto. RedisCallback is where that flag gets set, so
 * IniciarProcessamento must subscribe before it waits. GetListaCameras separately rebuilds the
 * camera list from a JSON snapshot stored in Redis.
 */
using LanveVio.Models;
using static LanveVio.Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static LanveVio.Models.Operadores.OperadoresModels;
using LanveVio.Models.Operadores;
using Newtonsoft.Json;

namespace LanveVio.Services.Operadores
{
    public class CameraWorkerService: IWorkerModel
    {
        /// <summary>
        /// Prints only while DebugMode is set and cuts the text to limite characters, adding an
        /// ellipsis when cut; a 600-character message with the default 500 prints 500 characters
        /// followed by "...".
        /// </summary>
        public void MostrarLog(string message, int limite = 500)
        {
            if (DebugMode)
            {
                Console.WriteLine($"[CameraWorker] {message.Substring(0, Math.Min(limite, message.Length))}{(message.Length > limite ? "..." : "")}");
            }
        }
        public CameraWorkerModel DadosLeitura = new CameraWorkerModel();
        public SaudeWorkerModel Saude { get; set; } = new SaudeWorkerModel();
        #region propriedades

        private bool DebugMode = true;

        #endregion

        #region métodos de ação

        public async Task<bool> IniciarProcessamento()
        {
            // Subscribe first so that a ScriptCarregado reply arriving during the wait below is
            // not missed.
            RedisService.Subscribe("cmd_tx:camera_worker", RedisCallback);

            DadosLeitura.IniciadoEm = DateTime.Now;
            DadosLeitura.Iniciado = true;

            // Aguarda o worker ficar pronto
            await FuncoesGlobais.AguardarCondicaoAsync(() => DadosLeitura.Pronto, 5000, 200, null);
            // The flag is checked again after the wait because the wait's own outcome is not used;
            // when it is still false, the state is reset and false is returned.
            if (DadosLeitura.Pronto)
            {
                MostrarLog($"Processamento iniciado com sucesso");
                return true;
            }
            else
            {
                MostrarLog($"Timeout ao iniciar script");
                DadosLeitura.ReiniciarEstado();
                return false;
            }
        }

        /// <summary>
        /// Messages are JSON with an integer cmd field. Only ScriptCarregado is acted on, and any
        /// other code, including integers with no enum member, is only logged. Bad JSON is caught
        /// and logged, and UltimaMensagem is stamped in every case, even after a failure.
        /// </summary>
        public void RedisCallback(string mensagem)
        {
            try
            {
                var respostaMsg = JsonConvert.DeserializeObject<ComandoRedis>(mensagem);
                CameraWorkerCommandType command = (CameraWorkerCommandType)respostaMsg.cmd;

                switch (command)
                {
                    case CameraWorkerCommandType.ScriptCarregado:
                        DadosLeitura.Pronto = true;
                        DadosLeitura.ProntoEm = DateTime.Now;
                        MostrarLog($"Comando recebido: cmd = {command.ToString()}");

                        break;

                    default:
                        MostrarLog($"Comando não reconhecido: {respostaMsg.cmd}");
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

        public void AtualizarSaude()
        {
            Saude = OperadoresModels.AtualizarSaude("ctx:dados_camera_worker");
        }

        #endregion

        #region static

        private static List<OAKCameraModel> CamerasConectadas = new List<OAKCameraModel>();
        /// <summary>
        /// Replaces the shared static list on every call. The new list always starts with a "Sem
        /// Video" placeholder at Index -1, then gets one entry per camera in ctx:dados_cameras. A
        /// blank value or an empty dictionary leaves only the placeholder.
        /// </summary>
        public static List<OAKCameraModel> GetListaCameras()
        {
                CamerasConectadas = new List<OAKCameraModel>
                {
                    new OAKCameraModel()
                    {
                        Dispositivo = T_Code.Vzo,
                        Index = -1,
                        Name = "Sem Video"
                    }
                };
                string camerasAtualizadas = RedisService.Get("ctx:dados_cameras");
                var camerasDic = string.IsNullOrWhiteSpace(camerasAtualizadas) ? null : JsonConvert.DeserializeObject<Dictionary<string, CameraWorkerItemModel>>(camerasAtualizadas);
                if (camerasDic != null && camerasDic.Any()){
                    CamerasConectadas.AddRange(
                        camerasDic.Values.Select(x => new OAKCameraModel()
                        {
                            Dispositivo = (T_Code)x.dispositivo,
                            Version = x.versao.ToString(),
                            Name = x.modelo,
                            Id = x.mx_id
                        }).ToList()
                    );
                }

            return CamerasConectadas;
        }
        #endregion
    }
}
