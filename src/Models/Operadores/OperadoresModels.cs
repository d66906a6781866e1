/*
 * Groups the shared worker types: a queued message wrapper, a health snapshot, the worker
 * interface and the command codes. AtualizarSaude builds the health snapshot from fields of a
 * Redis hash. It reads the worker's last timestamp, frequency and latency. It then counts the
 * worker as connected only if that timestamp is less than HeartbeatWorkers seconds old.
 */
using LanveVio.Services;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using static LanveVio.Models.Operadores.OperadoresModels;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;

namespace LanveVio.Models.Operadores {
  public class OperadoresModels {

    public class WorkerMessageModel<T> {
      /// <summary>
      /// Send and reply bookkeeping: the flags start false and the matching timestamps stay
      /// DateTime.MinValue until they are set.
      /// </summary>
      public DateTime AdicionadoEm { get; set; }
      public bool Enviado { get; set; } = false;
      public DateTime EnviadoEm { get; set; }
      public bool Respondido { get; set; } = false;
      public DateTime RespondidoEm { get; set; }
      public DateTime MomentoLog { get; set; } = DateTime.MinValue;
      public long momento { get; set; }
      public T obj { get; set; } = default(T);
      public object payload { get; set; } = null;

      /// <summary>
      /// payload is not assigned here, so the clone's payload keeps its null initializer. obj is
      /// copied as-is, so a reference-type obj is shared with the original.
      /// </summary>
      public WorkerMessageModel<T> Clone() {

        return new WorkerMessageModel<T> {
          AdicionadoEm = this.AdicionadoEm,
          Enviado = this.Enviado,
          EnviadoEm = this.EnviadoEm,
          Respondido = this.Respondido,
          RespondidoEm = this.RespondidoEm,
          MomentoLog = this.MomentoLog,
          momento = this.momento,
          obj = this.obj,
        };
      }
    }

    public class SaudeWorkerModel {
      public DateTime momento { get; set; }
      public double frequencia { get; set; }
      public double latencia { get; set; }
      public bool conectado { get; set; }
      public double tempo_desconectado { get; set; }
    }

    /// <summary>
    /// Threshold in seconds for the connected check in AtualizarSaude.
    /// </summary>
    private static double HeartbeatWorkers = 2;
    public static SaudeWorkerModel AtualizarSaude(string _CtxKey) {
      // The timestamp is read as a string, with "0.0" when the field is absent, and then handed to
      // FuncoesGlobais.UnixToDateTime. frequencia and latencia default to 0.
      var momento = RedisService.GetField<string>(_CtxKey, "momento", "0.0");
      var momento_convertido = FuncoesGlobais.UnixToDateTime(momento);
      var frequencia = RedisService.GetField<double>(_CtxKey, "frequencia", 0);
      var latencia = RedisService.GetField<double>(_CtxKey, "latencia", 0);
      // The age is measured against local DateTime.Now. If the last timestamp was 1.5 s ago, 1.5 <
      // 2 gives connected. At exactly 2.0 s the strict comparison gives disconnected.
      var tempo_desconectado = (DateTime.Now - momento_convertido).TotalSeconds;
      var conectado = tempo_desconectado < HeartbeatWorkers;
      return new SaudeWorkerModel { momento = momento_convertido, frequencia = frequencia, latencia = latencia, conectado = conectado, tempo_desconectado = tempo_desconectado };
    }

    public interface IWorkerModel {

      SaudeWorkerModel Saude { get; set; }

      void MostrarLog(string message, int limite = 500);
      Task<bool> IniciarProcessamento();
      void RedisCallback(string mensagem);
      void AtualizarSaude();
    }

    /// <summary>
    /// Values are explicit and start at 1, so default(TipoComando), which is 0, is not a named
    /// member.
    /// </summary>
    public enum TipoComando {
      SetDadosModulo = 1,
      GetDadosModulo = 2,
      SetDadosContexto = 3,
      GetDadosContexto = 4,
      SetDadosOperacao = 5,
      GetDadosOperacao = 6,
      GetListaCameras = 7,
      GetCameraFrame = 8,
    }
  }
}
