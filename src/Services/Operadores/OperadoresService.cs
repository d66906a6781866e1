/*
 * Supervises the list of worker services and the Python process that hosts their scripts.
 * IniciarProcessamento recreates a one-second heartbeat timer and starts every worker, optionally
 * killing and relaunching workers/main_async.py. Each tick refreshes every worker's health, and
 * the system counts as connected only when all workers report connected. While disconnected, it
 * stops automatic movement, marks the equipment disconnected, and restarts the workers every tenth
 * consecutive disconnected tick.
 */
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using LanveVio.Models.Operadores;
using static LanveVio.Models.Variaveis;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using static LanveVio.Models.Operadores.OperadoresModels;

namespace LanveVio.Services.Operadores
{
    public class OperadoresService
    {
        /// <summary>
        /// Workers are started and health-checked in this list order.
        /// </summary>
        public List<IWorkerModel> Workers = new List<IWorkerModel>()
        {
            new ManagerWorkerService(),
            new VisualWorkerService(),
            new HealthWorkerService(),
            new CameraWorkerService(),
            new WeedWorkerService(),
        };
        private Process pythonProcess = null;
        private bool iniciarScript = false;
        AsyncTaskTimerModel tmrHearthbeat;

        private int TimeoutDesconexao = 3;
        private double TempoDesconectado = 0;
        public bool Conectado = false;

        public async Task<bool> IniciarProcessamento(bool _iniciarScript = true)
        {
            iniciarScript = _iniciarScript;
            tmrHearthbeat?.Dispose();
            // The previous timer is disposed first so that repeated calls never leave two
            // heartbeats running. The tick interval is 1000 ms.
            tmrHearthbeat = new AsyncTaskTimerModel("tmrHearthbeatOperadores", tmrHearthbeat_Tick, 1000, null, 60000);
            tmrHearthbeat.Start();
            IniciarOperadores();
            return true;
        }

        private void IniciarOperadores()
        {
            foreach (var _worker in Workers)
            {
                // This call is not awaited. Each worker waits up to 5 s for its script, so all
                // workers start waiting together and the script launch below does not block on
                // them.
                _worker.IniciarProcessamento();
            }
            if (iniciarScript)
            {
                // Any earlier Python process is killed before a new one is launched, so only one
                // copy of the script runs.
                Encerrar();
                pythonProcess = PythonService.RunScript(Path.Combine("workers", "main_async.py"));
            }
        }

        public bool Encerrar()
        {
            if (pythonProcess != null && !pythonProcess.HasExited)
            {
                pythonProcess.Kill();
            }
            pythonProcess = null;
            return true;
        }

        private async Task tmrHearthbeat_Tick()
        {
            Conectado = true;
            foreach (var _worker in Workers)
            {
                _worker.AtualizarSaude();
                // One disconnected worker is enough to make Conectado false for this tick.
                Conectado &= _worker.Saude.conectado;
            }
            if (!Conectado)
            {
                TempoDesconectado++;
                if (OperacaoEmAndamento.Iniciado && OperacaoEmAndamento.Controle.MovimentoAutomatico)
                {
                    // Stops the operation in Redis, zeroes the angle and speed setpoints, and
                    // turns off every nozzle. Nozzle keys are Posicao - 1, so the nozzle at
                    // position 1 is written under key 0.
                    RedisService.AtualizarCampos(RedisService.CtxDados_Operacao, ("status", StatusOperacao.Parado), ("liberado", false), ("configurado", false));
                    var _Controle = OperacaoEmAndamento.Controle;
                    _Controle.Angulo = 0;
                    _Controle.PercentualVelocidadeSP = 0;
                    _Controle.BicosAtuados.ForEach(x => x.ComandoAtuar = false);
                    RedisService.AtualizarCampos(RedisService.CtxDados_Controle, ("angulo_sp", _Controle.Angulo), ("velocidade_sp", _Controle.PercentualVelocidadeSP), (RedisService.CampoControleBicos, _Controle.BicosAtuados.ToDictionary(x => x.Posicao - 1, x => x.ComandoAtuar)));
                    OperacaoEmAndamento.AtualizaInformacoesControleOperacao();
                }
                RedisService.DefinirEquipamentoDesconectado();
                // The counter grows by one per one-second tick, so a restart happens at 10, 20, 30
                // and so on consecutive disconnected ticks.
                if (TempoDesconectado > 0 && TempoDesconectado % 10 == 0)
                {
                    IniciarOperadores();
                }
            }
            else
            {
                // Reconnecting resets the counter, so the restart schedule starts over after the
                // next disconnection.
                TempoDesconectado = 0;
                if (!OperacaoEmAndamento.OperacaoConfigurada)
                {
                    HealthWorkerService.AtualizarDadosOperacao();
                }
            }
        }
    }
}
