/*
 * Keeps the list of connected OAK cameras, rebuilt from the JSON that a Python listing script
 * prints, with a placeholder entry "Sem video" at Index -1 always first. The periodic timer and
 * IniciarRotinas force a rebuild, and readers take a copy through GetListaCameras under
 * Cameras_Lock.
 */
using LanveVio.Models;
using static LanveVio.Models.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;


namespace LanveVio.Services
{
    public class OAKCameraService
    {
        public static List<OAKCameraModel> CamerasConectadas = new List<OAKCameraModel>();
        private static readonly object Cameras_Lock = new object();
        /// <summary>
        /// Once IniciarRotinas starts it, this timer refreshes the list with a forced call on each
        /// tick.
        /// </summary>
        private static AsyncTaskTimerModel tmrAtualizacao = new AsyncTaskTimerModel("tmrAtualizacao_OAK", async () => { AtualizarListaCameras(true); }, 30000, null, 60000);

        public static void IniciarRotinas()
        {
            tmrAtualizacao?.Stop();
            tmrAtualizacao?.Start();
            AtualizarListaCameras(true);
        }
        public static void AtualizarListaCameras(bool Forcar = false)
        {
            // Calls without Forcar return at once; the forced calls from IniciarRotinas and
            // the periodic timer rebuild the list.
            if(!Forcar) return;

            // The new list is swapped in only after the script output parses, so on any error the
            // previous list stays.
            List<OAKCameraModel> OAKCameras = new List<OAKCameraModel>() { new OAKCameraModel { Id = "Sem video", Index = -1} };
            try
            {
                string output = PythonService.RunScriptWithCallback(PythonService.ScriptListOAK);
                if (string.IsNullOrWhiteSpace(output))
                {
                    Console.WriteLine("Nenhuma saída do script Python.");
                }
                var ListaCameras = JsonConvert.DeserializeObject<OAKCameraModel[]>(output).ToList();
                OAKCameras.AddRange(ListaCameras);

                lock (Cameras_Lock) 
                {
                    CamerasConectadas = new List<OAKCameraModel>(OAKCameras);
                }

                Console.WriteLine("Lista de cameras atualizadas: " + OAKCameras.Count);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro ao executar script Python: " + ex.Message);
            }            
        }

        public static List<OAKCameraModel> GetListaCameras()
        {
            lock (Cameras_Lock)
            {
                // Returns a copy so callers can iterate without holding the lock while a refresh
                // replaces the list.
                return new List<OAKCameraModel>(CamerasConectadas);
            }
        }
    }
}
