using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;

namespace LanveVio.Models
{
    // === Classe para controle de timers ===    
    public class AsyncTaskTimerModel : IDisposable
    {
        CancellationTokenSource _cancellationTokenSource;
        private TimerState _state = TimerState.Created;
        private Func<Task> _taskToExecute;
        private int _interval;
        private int _timeout = 60000;
        private string _stackTrace;
        private string _id;

        public Control _uiControl;
        private System.Timers.Timer _timer;

        DateTime beginTask = DateTime.MinValue;
        DateTime endTask = DateTime.MinValue;

        /// <summary>
        /// Lista de todos os timers criados
        /// </summary>
        public static List<AsyncTaskTimerModel> Timers { get; set; } = new List<AsyncTaskTimerModel>();       //Adiciona ou remove timers(ver: para..fim=> Ao criar um novo timer, ao encerrar...)
        bool _Ticking = false;

        /// <summary>
        /// Objeto de lock (trava) para garantir acesso seguro à lista Timers
        /// em ambientes multi-thread. Todas as operações de leitura, escrita ou
        /// iteração na lista estática Timers devem ser feitas dentro de um bloco
        /// lock (_timersLock) para evitar condições de corrida e garantir segurança.
        /// </summary>
        public static readonly object _timersLock = new object();

        public static void PararTimers()
        {
            lock (_timersLock)
            {
                foreach (var item in Timers)
                {
                    item.Stop();
                }
            }
        }

        //====================
        public TimerState State { get => _state; }
        public bool IsRunning { get => _state == TimerState.Running; }
        public bool IsStopped { get => _state == TimerState.Stopped; }
        public bool IsCreated { get => _state == TimerState.Created; }
        public bool IsDisposed { get => _state == TimerState.Disposed; }

        public int Interval { get => _interval; }
        /// <summary>
        /// Ticks per second from the interval in milliseconds, e.g. 250 ms gives 1 / 250 * 1000 = 4
        /// Hz.
        /// </summary>
        public double IntervalHz { get => 1d / _interval * 1000d; }
        public string StackTrace { get => _stackTrace; }
        public string Id { get => _id; }
        /// <summary>
        /// Duration of the last completed run; it stays zero until the first run ends, because both
        /// fields start at DateTime.MinValue.
        /// </summary>
        public TimeSpan TimeTick { get => (endTask - beginTask); }

        bool DebugMessages = true;

        //====================
        public AsyncTaskTimerModel(string id, Func<Task> taskToExecute, int interval, Control uiControl = null, int timeout = 60000)
        {
            // An empty id or a null job returns without throwing, leaving the object in Created
            // state with no timer and not in the list, so a later Start would touch a null _timer.
            if (string.IsNullOrEmpty(id)) return;
            if (taskToExecute == null) return;
            if (interval <= 0) throw new ArgumentException("Interval must be greater than zero.", nameof(interval));
            if (timeout <= 0) throw new ArgumentException("Timeout must be greater than zero.", nameof(timeout));
            _id = id;
            _stackTrace = ObterIdDoChamador();
            _taskToExecute = taskToExecute;
            _interval = interval;
            _timeout = timeout;//padrao 60 segundos
            _uiControl = uiControl;

            _timer = new System.Timers.Timer();
            _timer.Interval = interval;
            // A one-shot timer; the Elapsed handler rearms it, which is what prevents overlapping
            // runs.
            _timer.AutoReset = false;
            _timer.Elapsed += _timer_Elapsed;
            _timer.Disposed += _timer_Disposed;
            // Every construction registers itself in the shared list; only Dispose removes it, so
            // instances that are never disposed stay referenced.
            lock (_timersLock)
            {
                Timers.Add(this);
            }
        }

        // Método para definir o estado do timer como descartado
        private void _timer_Disposed(object sender, EventArgs e)
        {
            _state = TimerState.Disposed;
        }


        /// <summary>
        /// Elapsed fires on a thread-pool thread, and AutoReset is false, so each run restarts the
        /// timer itself only after the previous run has finished; the next run therefore starts one
        /// full interval after the last one ends, not on a fixed grid.
        /// </summary>
        private async void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            var tmr = sender as System.Timers.Timer;
            if (IsDisposed) return;
            // Stopping first keeps the timer from firing again while this run is awaited.
            tmr.Stop();

            // Guard for a tick that arrives while a run is still in progress; the run is skipped
            // and the timer is rearmed only when the state is Running.
            if (_Ticking)
            {
                if (_state == TimerState.Running)
                {
                    tmr.Start(); // Reinicia o timer para o próximo ciclo
                }
                return;// Sai do método se já estiver executando, evitando sobreposição
            }

            _Ticking = true;
            beginTask = DateTime.Now;
            try
            {
                // With a control, the job is marshalled onto that control's thread; without one,
                // it runs on the Elapsed thread.
                Task taskToRun = _uiControl != null ? _uiControl.ExecutarMetodoComVerificacaoCrossThreadAsync(_taskToExecute) : _taskToExecute();

                // On timeout the job is not cancelled and keeps running in the background; only
                // the wait ends, so endTask is still updated and TimeTick then measures about
                // _timeout rather than the job itself.
                var completedTask = await Task.WhenAny(taskToRun, Task.Delay(_timeout));

                if (completedTask == taskToRun)
                {
                    // Awaiting the finished task rethrows its exception so the catch blocks below
                    // can log it.
                    await taskToRun; // ou taskToRun.Result se quiser valor
                }
                else
                {
                    ExibirConsole($"TIMEOUT - tarefa excedeu {_timeout}ms");
                }

                endTask = DateTime.Now;
            }
            catch (OperationCanceledException)
            {
                ExibirConsole("CANCEL");
            }
            catch (Exception ex)
            {
                ExibirConsole("ERROR");
                Console.WriteLine($"Erro no timer {_id}: {ex.Message}");
            }
            finally
            {
                // _Ticking is cleared before rearming; if the order were reversed, the next tick
                // could find it still set and skip the run.
                _Ticking = false;
                // The timer is rearmed only while the state is Running, so a Stop or Dispose
                // during the run ends the cycle here.
                if (_state == TimerState.Running)
                {
                    try
                    {
                        if (!IsDisposed)
                            tmr.Start(); // Reinicia o timer para o próximo ciclo, apenas se não estiver descartado
                    }
                    catch { }
                }
            }
        }
        public void Start()
        {
            if (VerificaDisposed()) return;
            if (_state == TimerState.Running) return;// Já está iniciado
            ExibirConsole("START");
            _state = TimerState.Running;
            // A new token source is created on each Start because Stop cancels the old one and
            // drops its reference.
            _cancellationTokenSource = new CancellationTokenSource();
            _timer.Start(); // Inicia o timer
        }
        /// <summary>
        /// Interrompe o timer, se estiver em execução.
        /// </summary>
        public void Stop()
        {
            if (VerificaDisposed()) return;// Já foi descartado

            if (_state != TimerState.Running) return;// Já está parado

            // Stop is only reached in Running state, where Start has always created the token
            // source, so it is not null here.
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource = null;
            _state = TimerState.Stopped;
            ExibirConsole("STOP");

            _timer.Stop(); // Para o timer
        }
        /// <summary>
        /// Reinicia o timer, parando-o e iniciando-o novamente. Se o timer já estiver descartado, não faz nada.
        /// </summary>
        public void Restart()
        {
            if (VerificaDisposed()) return;// Já foi descartado
            Stop();
            Start();
            ExibirConsole("RESTART");
        }

        /// <summary>
        /// Alterna o estado do timer entre iniciado e parado. Se o timer já estiver descartado, não faz nada.
        /// </summary>
        public void Toogle()
        {
            if (VerificaDisposed()) return;// Já foi descartado

            if (IsRunning)
            {
                Stop();
            }
            else
            {
                Start();
            }
            ExibirConsole("TOOGLE");
        }
        public void SetInterval(int interval)
        {
            if (VerificaDisposed()) return;// Já foi descartado
            if (interval <= 0) throw new ArgumentException("Interval must be greater than zero.", nameof(interval));

            _interval = interval;
            _timer.Interval = _interval;
        }

        private async Task TimerLoopAsync(CancellationToken cancellationToken)
        {
            // The loop only runs for the id "tmrMonitoramentoRecursos"; for any other id it logs
            // ENCERRADO at once.
            while (!cancellationToken.IsCancellationRequested && this.Id == "tmrMonitoramentoRecursos")
            {
                if (_Ticking)
                {
                    // Se já estiver processando, apenas aguarda o próximo ciclo
                    return;
                }

                _Ticking = true;
                beginTask = DateTime.Now;
                try
                {
                    try
                    {
                        var timeoutCts = new CancellationTokenSource(_timeout);// Cria um token de cancelamento que expira após o tempo definido no timer
                        var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutCts.Token);

                        Task taskToRun = _uiControl != null ? _uiControl.ExecutarMetodoComVerificacaoCrossThreadAsync(_taskToExecute) : _taskToExecute();

                        // Aguarda a task ou o timeout
                        var completedTask = await Task.WhenAny(taskToRun, Task.Delay(_timeout, linkedTokenSource.Token));

                        if (completedTask == taskToRun)
                        {
                            await taskToRun; // ou taskToRun.Result se quiser valor
                        }
                        else
                        {
                            ExibirConsole($"TIMEOUT - tarefa excedeu {_timeout}ms");
                        }

                        endTask = DateTime.Now;
                    }
                    catch (OperationCanceledException)
                    {
                        ExibirConsole("CANCEL");
                        break; // Sai do loop se o cancelamento for solicitado
                    }
                    catch (Exception ex)
                    {
                        ExibirConsole("ERROR");
                        Console.WriteLine($"Erro no timer {_id}: {ex.Message}");
                    }
                }
                finally
                {
                    // The delay sits in finally, so it also runs after a caught error; when it is
                    // cancelled it throws out of the loop before ENCERRADO is logged and _Ticking
                    // is left set.
                    await Task.Delay(_interval, cancellationToken);
                    _Ticking = false;
                }
            }
            ExibirConsole("ENCERRADO");
        }

        /// <summary>
        /// Descarta todos os recursos utilizados pelo timer e o remove da lista de timers ativos. 
        /// Após o descarte, o timer não pode ser reutilizado e deve ser descartado.
        /// </summary>
        public void Dispose()
        {
            if (VerificaDisposed()) return;// Já foi descartado

            // Stop runs while the state is not yet Disposed; once _state is set, every Verifica
            // check returns early.
            Stop();
            lock (_timersLock)
            {
                Timers.Remove(this);// Remove da lista de timers ativos
            }

            _cancellationTokenSource?.Dispose();
            _state = TimerState.Disposed;
            ExibirConsole("DISPOSED");
            // Disposing the timer raises its Disposed event, which sets the state again; that is
            // harmless because the state is already Disposed.
            _timer?.Dispose();
        }

        private string ObterIdDoChamador()
        {
            StackTrace stackTrace = new StackTrace();
            // Frame 0 is this method and frame 1 is the constructor, so frame 2 is the code that
            // created the timer.
            StackFrame stackFrame = stackTrace.GetFrame(2); // O 1 é o método que chamou a função atual (ObterIdDoChamador)
            MethodBase method = stackFrame.GetMethod();
            return method.DeclaringType?.Name + "." + method.Name;
        }
        private void ExibirConsole(string msg)
        {
            if (DebugMessages)
            {
                Console.WriteLine($"AsyncTaskTimer id = {this._stackTrace} -> {this.Id} - {msg}");
            }
        }
        private bool VerificaDisposed()
        {
            var ret = _state == TimerState.Disposed;
            if (ret) ExibirConsole($"O timer {this.Id} já foi descartado!");
            return ret;
        }
    }
}
