/*
 * Runs an async delegate over and over on a System.Timers.Timer that fires once per start. The
 * Elapsed handler restarts the timer only after the delegate finishes or its timeout passes, so
 * runs never overlap. Start, Stop, Restart, Toogle and SetInterval change the shared _state, which
 * the handler reads to decide whether to schedule the next tick. Each instance adds itself to the
 * static Timers list when built and removes itself in Dispose, and PararTimers stops every listed
 * timer. Once Dispose has run, every public method returns at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace LanveVio.Models
{
    public class AsyncTaskTimerModel : IDisposable
    {

        /// <summary>
        /// Guards the Timers list in the constructor, Dispose and PararTimers.
        /// </summary>
        public static readonly object _timersLock = new object();
        public static List<AsyncTaskTimerModel> Timers { get; set; } = new List<AsyncTaskTimerModel>();

        #region Timer
        private CancellationTokenSource _cancellationTokenSource;
        private Func<Task> _taskToExecute;
        private int _interval;
        /// <summary>
        /// When set, each run goes through
        /// FuncoesGlobais.ExecutarMetodoComVerificacaoCrossThreadAsync with this control, instead
        /// of calling the delegate directly.
        /// </summary>
        public System.Windows.Forms.Control _uiControl;

        public static void PararTimers()
        {
            lock (_timersLock)
            {
                // Stop does not change Timers, so enumerating the list inside the lock is fine.
                foreach (var timer in Timers) { timer.Stop(); }
            }
        }

        private string _stackTrace;
        private string _id;
    
        private System.Timers.Timer _timer;
        private TimerState _state = TimerState.Created;
        /// <summary>
        /// Milliseconds the handler waits for one run before it logs a timeout and moves on.
        /// </summary>
        private int _timeout = 60000; // 60 segundos

        #endregion

        #region Propriedades
        public TimerState State => _state;
        public bool IsRunning => _state == TimerState.Running;
        public bool IsStopped => _state == TimerState.Stopped;
        public bool IsCreated => _state == TimerState.Created;

        public int Interval => _interval;
        /// <summary>
        /// Ticks per second, from the interval in milliseconds: 250 ms gives 1/250*1000 = 4 Hz.
        /// </summary>
        public double IntervalHz => (1d/_interval*1000);
        public string StackTrace => _stackTrace;
        public string Id => _id;

        private DateTime beginTask = DateTime.MinValue;
        private DateTime endTask = DateTime.MinValue;
        /// <summary>
        /// Duration of the last timed run. It stays zero until the first run, since both ends start
        /// at DateTime.MinValue.
        /// </summary>
        public TimeSpan TimeTick => endTask - beginTask;

        /// <summary>
        /// True while a run is in progress. The Elapsed handler uses it to skip a tick that arrives
        /// before the previous run has ended.
        /// </summary>
        private bool _Ticking = false;
        #endregion

        private bool DebugMessages = true;


        public AsyncTaskTimerModel(string id, Func<Task> taskToExecute, int interval, System.Windows.Forms.Control uiControl = null, int timeout = 60000)
        {
            // An empty id or a null delegate ends construction here, before the timer is created
            // or added to Timers.
            if (string.IsNullOrEmpty(id))
                return;

            if (taskToExecute == null)
                return; 

            if (interval <= 0)
                throw new ArgumentException("Interval must be greater than zero.", nameof(interval));

            if (timeout <= 0)
                throw new ArgumentException("Timeout must be greater than zero.", nameof(timeout));

            _id = id;
            // Records the type and method that created this timer, so the log lines show where it
            // came from.
            _stackTrace = ObterIdDoChamador();
            _taskToExecute = taskToExecute;
            _interval = interval;
            _timeout = timeout;
            _uiControl = uiControl;

            _timer = new System.Timers.Timer();
            _timer.Interval = interval;
            // The timer fires once per Start, and the Elapsed handler starts it again. This
            // measures the interval from the end of one run to the next tick.
            _timer.AutoReset = false;
            _timer.Elapsed += _timer_Elapsed;

            lock (_timersLock)
            {
                Timers.Add(this);
            }

        }

        private async void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            (sender as System.Timers.Timer).Stop();

            // A tick that arrives during a run is skipped, and the timer is only rescheduled if
            // the state is still Running.
            if(_Ticking)
            {
                if (_state == TimerState.Running)
                    (sender as System.Timers.Timer).Start();

                return;
            }

            _Ticking = true;
            beginTask = DateTime.Now;

            try
            {
                Task taskToRun = _uiControl != null ? FuncoesGlobais.ExecutarMetodoComVerificacaoCrossThreadAsync(_uiControl, _taskToExecute) : _taskToExecute();

                // The timeout does not cancel the delegate. It only stops the wait, so a slow run
                // can still be going when the next tick begins.
                var completedTask = await Task.WhenAny(taskToRun, Task.Delay(_timeout));
                if (completedTask == taskToRun)
                {
                    await taskToRun; // Propaga exceção se houver
                }
                else
                {
                    // Log de timeout
                    ExibirConsole($"TIMEOUT - tarefa excedeu {_timeout}ms");
                }

                // Set after a normal finish or a timeout. After an exception endTask keeps its
                // earlier value.
                endTask = DateTime.Now;

            }
            catch (OperationCanceledException)
            {
                ExibirConsole("CANCEL");
                // Tarefa cancelada, nenhuma ação necessária
            }
            catch (Exception ex)
            {
                ExibirConsole("ERROR");
                Console.WriteLine($"Erro no timer {_id}: {ex.Message}");
            }
            finally
            {
                _Ticking = false;
                // Runs after every outcome. Stop sets the state to Stopped first, so a run already
                // in flight ends without scheduling another tick.
                if (_state == TimerState.Running)
                    (sender as System.Timers.Timer).Start();
            }
        }

        // Inicia o timer
        public void Start()
        {
            // Every public method checks for disposal first, so calls after Dispose only log.
            if (VerificaDisposed()) return;

            if (_state == TimerState.Running)
                return;

            ExibirConsole("START");
            _state = TimerState.Running;
            // A new token source is made on each start, and Stop cancels it and then drops it.
            _cancellationTokenSource = new CancellationTokenSource();

            _timer.Start();
        }

        // Para o timer
        public void Stop()
        {
            if (VerificaDisposed()) return;
            if (_state != TimerState.Running)
                return;
         
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource = null;
            // The state changes before the timer stops, so the handler's finally block sees
            // Stopped and does not restart it.
            _state = TimerState.Stopped;

            ExibirConsole("STOP");

            _timer.Stop();
            
        }

        // Reinicia o timer (para e inicia novamente)
        public void Restart()
        {
            if (VerificaDisposed()) return;

            // Stop does nothing unless the timer is running, so Restart on a new or stopped timer
            // just starts it.
            Stop();
            Start();

            ExibirConsole("RESTART");
        }

        // Alterna o timer entre iniciado e parado
        public void Toogle()
        {
            if (VerificaDisposed()) return;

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

        // Muda o intervalo do timer
        public void SetInterval(int interval)
        {
            if (VerificaDisposed()) return;

            if (interval <= 0)
                throw new ArgumentException("Interval must be greater than zero.", nameof(interval));

            _interval = interval;
            // Each tick restarts the timer, so the new interval applies to the next wait, and
            // IntervalHz follows it.
            _timer.Interval = _interval;

        }

        private async Task TimerLoopAsync(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested && Id == "tmrMonitoramentoRecursos")
            {
                if(_Ticking)
                {
                    return;
                }
                _Ticking = true;
                beginTask = DateTime.Now;
                try
                {
                    using (var timeoutCts = new CancellationTokenSource(_timeout))
                    using (var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutCts.Token))
                    {
                        Task taskToRun = _uiControl != null ? FuncoesGlobais.ExecutarMetodoComVerificacaoCrossThreadAsync(_uiControl, _taskToExecute) : _taskToExecute();

                        var completedTask = await Task.WhenAny(taskToRun, Task.Delay(_timeout, linkedTokenSource.Token));
                        if (completedTask == taskToRun)
                        {
                            await taskToRun; // Propaga exceção se houver
                        }
                        else
                        {
                            // Log de timeout
                            ExibirConsole($"TIMEOUT - tarefa excedeu {_timeout}ms");
                        }
                    }
                    endTask = DateTime.Now;

                }
                catch (OperationCanceledException)
                {
                    ExibirConsole("CANCEL");
                    break;
                }
                catch (Exception ex)
                {
                    ExibirConsole("ERROR");
                    Console.WriteLine($"Erro no timer {_id}: {ex.Message}");
                }
                finally
                {
                    await Task.Delay(_interval, cancellationToken);
                    _Ticking = false;
                }
            }
            ExibirConsole("ENCERRADO");
        }

        // Implementa o Dispose
        public void Dispose()
        {
            if (VerificaDisposed()) return;

            // Stop runs before _state becomes Disposed, because Stop returns early once the state
            // is Disposed.
            Stop();
            lock (_timersLock)
            {
                Timers.Remove(this);
            }

            _cancellationTokenSource?.Dispose();
            _state = TimerState.Disposed;

            ExibirConsole("DISPOSED");
            
            _timer?.Dispose();
        }

        #region Funcoes

        // Obter o ID do chamador
        private string ObterIdDoChamador()
        {
            var stackTrace = new StackTrace();
            // Frame 0 is this method and frame 1 the constructor, so frame 2 is the code that
            // created the timer. The result looks like "TypeName.MethodName".
            var frame = stackTrace.GetFrame(2);
            var method = frame.GetMethod();

            return $"{method.DeclaringType?.Name}.{method.Name}";
        }

        private void ExibirConsole(string msg)
        {
            if (DebugMessages)
            {
                Console.WriteLine($"AsyncTaskTimer id = {_stackTrace} -> {Id} - {msg}");
            }
        }

        private bool VerificaDisposed()
        {
            bool Disposed = _state == TimerState.Disposed;
            
            if (Disposed)
                ExibirConsole($"O timer {this.Id} já foi descartado!");
            
            return Disposed;
        }
        #endregion
    }
}
