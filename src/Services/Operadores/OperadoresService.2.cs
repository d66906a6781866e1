using LanveVio.Models;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LanveVio.Models.Operadores;
using System.Diagnostics;
using System.Net.Configuration;
using LanveVio.Models.Enums;

using static LanveVio.Models.Operadores.OperadoresModels;

namespace LanveVio.Services.Operadores
{
    /// <summary>
    /// Owns the worker list, the Python process and the one-second heartbeat. The heartbeat stops
    /// the robot when any worker reports disconnected.
    /// </summary>
    public class OperadoresService
    {
        public List<IWorkerModel> Workers = new List<IWorkerModel>()
        {
            new ManagerWorkerService(),
            new VisualWorkerService(),
            new HealthWorkerService(),
            new CameraWorkerService(),
            new WeedWorkerService()
        };

        private bool iniciarScript = false;
        private Process pythonProcess;

        public async Task<bool> IniciarProcessamento(bool _iniciarScript = true)
        {
            // Setando valores de inicalização
            iniciarScript = _iniciarScript;

            // Heartbeat para detectar desconexão de dispositivos
            tmrHearthbeat?.Dispose();
            // The previous timer is disposed before this one is created, so repeated starts never
            // leave two heartbeats ticking every 1000 ms.
            tmrHearthbeat = new AsyncTaskTimerModel(
                "tmrHearthbeatOperadores",
                tmrHearthbeat_Tick,
                1000,
                null,
                60000
            );
            tmrHearthbeat.Start();

            // Executa _iniciarProcessamento dos operadores
            IniciarOperadores();

            return true;
        }

        private void IniciarOperadores()
        {
            foreach (var worker in Workers)
            {
                // Not awaited. Each worker waits up to 5 s for its script in the background, so
                // launching the script below is not delayed by them.
                worker.IniciarProcessamento();
            }

            // Any running script is killed before a new one is launched, so only one Python
            // process is held at a time.
            if (iniciarScript)
            {
                // Finaliza script caso ja esteja rodando
                Encerrar();

                // Iniciando Python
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

        int TimeoutDesconexao = 3;
        double TempoDesconectado = 0;
        public bool Conectado = false;
        private AsyncTaskTimerModel tmrHearthbeat;
        private async Task tmrHearthbeat_Tick()
        {
            // Verificar se algum worker esta desconectado

            Conectado = true;
            foreach (var worker in Workers)
            {
                worker.AtualizarSaude();
                // Connection is an AND across workers: the robot counts as connected only if every
                // worker reports connected.
                Conectado &= worker.Saude.conectado;
            }

            if (!Conectado)
            { // Algum equipamento desconectado ou script travado...
                // Counts consecutive ticks with any disconnected worker, which is roughly seconds.
                TempoDesconectado++;

                // Definindo equipamento como desconectado no potal de gerenciamento
                if (Variaveis.OperacaoEmAndamento.Iniciado && Variaveis.OperacaoEmAndamento.Parametros.Controle.MovimentoAutomatico)
                {
                    // Setando rede para Parada
                    RedisService.AtualizarCampos("ctx:dados_operacao", ("status", StatusOperacao.Parado), ("liberado", false), ("configurado", false));

                    // Zerando motores de controle
                    var _Controle = Variaveis.OperacaoEmAndamento.Controle;
                    {
                        // Zeroes steering and speed and closes every nozzle. Nozzle positions are
                        // published 0-based, so Posicao 1 becomes key 0.
                        _Controle.Angulo = 0;
                        _Controle.PercentualVelocidadeSP = 0;
                        _Controle.BicosAtuados.ForEach(x => x.ComandoAtuar = false);
                    }

                    RedisService.AtualizarCampos("ctx:dados_controle",
                    ("angulo_sp", _Controle.Angulo),
                    ("velocidade_sp", _Controle.PercentualVelocidadeSP),
                    ("controle_bicos", _Controle.BicosAtuados.ToDictionary(x => x.Posicao - 1, x => x.ComandoAtuar)));

                    // Atualiza informacoes de controle da operacao em andamento
                    Variaveis.OperacaoEmAndamento.AtualizaInformacoesControleOperacao();

                }

                RedisService.DefinirEquipamentoDesconectado();

                // A cada 10 segundos, realiza tentativa de reconexão ao python caso esteja desconectado
                if (TempoDesconectado > 0 && TempoDesconectado % 10 == 0)
                {
                    // Runs at 10, 20, 30… seconds disconnected. It restarts the workers and the
                    // script, then speaks the alert.
                    IniciarOperadores();
                    AudioAlertaService.Falar("Núcleo central de processamento desconectado, tentando reconectar.", false, 100, 0);
                }
            }
            else
            {
                // Any tick with every worker connected resets the counter, so the reconnect cycle
                // starts over after the next drop.
                TempoDesconectado = 0;

                if(!Variaveis.OperacaoEmAndamento.OperacaoConfigurada){
                    HealthWorkerService.AtualizarDadosOperacao();
                }
            }
        }
    }
}
