/*
 * Holds the state published by the visual worker: camera frames, the latest analysis bundle, IMU
 * angles, a module status and a summary of stop and resume decisions. VisualWorkerModel aggregates
 * these. Its Clone takes a snapshot and ReiniciarEstado puts everything back to a disconnected,
 * empty state. VisualWorkerResumoModel.AtualizarStatusBloqueio reads the global
 * Variaveis.OperacaoEmAndamento. It turns the confidence-matrix "parar" decision into a stop
 * command and, once the obstacle clears, a single resume command. Several message types expose a
 * newData flag that reads true only once. Clone depth varies by type: some copy lists, while
 * others share element or list references.
 */
using LanveVio.Models.Operadores;
using LanveVio.Services;
using Microsoft.Web.WebView2.WinForms;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using OpenTK;

namespace LanveVio.Models.Operadores {
  public class VisualWorkerModel {
    public bool Iniciado { get; set; }
    public DateTime IniciadoEm { get; set; }
    public bool Pronto { get; set; }
    public DateTime ProntoEm { get; set; }
    /// <summary>
    /// Keyed by frame type. Clone copies the dictionary itself, but the OAKCameraFrameModel values
    /// are shared between original and copy.
    /// </summary>
    public Dictionary<CameraFrameType, OAKCameraFrameModel> CameraFrames { get; set; } = new Dictionary<CameraFrameType, OAKCameraFrameModel>();
    public VisualWorkerMessageAnaliseModel Analises { get; set; } = new VisualWorkerMessageAnaliseModel();
    public VisualWorkerMessageIMUModel Imu { get; set; } = new VisualWorkerMessageIMUModel();
    public DateTime UltimaMensagem { get; set; }
    public Enums.StatusModulo Status { get; set; }
    public VisualWorkerResumoModel Resumo { get; set; }
    /// <summary>
    /// Analises, Imu and Resumo go through their own Clone methods, and a null one stays null. A
    /// null CameraFrames becomes an empty dictionary instead of throwing.
    /// </summary>
    public VisualWorkerModel Clone() {
      return new VisualWorkerModel {
        Iniciado = this.Iniciado,
        IniciadoEm = this.IniciadoEm,
        Pronto = this.Pronto,
        ProntoEm = this.ProntoEm,
        CameraFrames = new Dictionary<CameraFrameType, OAKCameraFrameModel>(this.CameraFrames ?? new Dictionary<CameraFrameType, OAKCameraFrameModel>()),
        Analises = this.Analises?.Clone(),
        Imu = this.Imu?.Clone(),
        UltimaMensagem = this.UltimaMensagem,
        Status = this.Status,
        Resumo = this.Resumo?.Clone(),
      };
    }
    /// <summary>
    /// Assigns fresh instances instead of clearing the old ones, so any reference held to the
    /// previous frames or analysis keeps its data. UltimaMensagem keeps its value.
    /// </summary>
    public void ReiniciarEstado() {
      this.Iniciado = false;
      this.IniciadoEm = DateTime.MinValue;
      this.Pronto = false;
      this.ProntoEm = DateTime.MinValue;
      this.CameraFrames = new Dictionary<CameraFrameType, OAKCameraFrameModel>();
      this.Analises = new VisualWorkerMessageAnaliseModel();
      this.Imu = new VisualWorkerMessageIMUModel();
      this.Resumo = new VisualWorkerResumoModel();
      this.Status = Enums.StatusModulo.Desconectado;
    }
  }
  /// <summary>
  /// Turns the visual obstacle decision into edge-triggered stop and resume flags. It uses the
  /// private latch so that each stop gets at most one matching resume.
  /// </summary>
  public class VisualWorkerResumoModel {
    public bool ObstaculoDetectado { get; set; } = false;
    public bool DeveParar { get; set; } = false;
    public bool EnviarComandoParada { get; set; } = false;
    public bool EnviarComandoRetomada { get; set; } = false;
    public bool DesvioNecessario { get; set; }
    public Enums.Direcao DirecaoDesvio { get; set; }
    /// <summary>
    /// Latch that is set when a stop is emitted and cleared when the resume is emitted. Clone
    /// copies it, so a cloned summary keeps the pending-resume state.
    /// </summary>
    private bool _comandoParadaEnviado { get; set; } = false;
    public void AtualizarStatusBloqueio(bool consideraEmMovimento) {
      // This chain is not null-conditional, so the current operation, its Parametros and its
      // DadosLeitura must all be non-null.
      var operador = Variaveis.OperacaoEmAndamento.Parametros.DadosLeitura.OperadorVisual;
      // Any missing link from Analises down to decision yields false, which means no obstacle.
      ObstaculoDetectado = operador.Analises?.matriz_confianca?.block?.decision?.parar ?? false;
      // With the sonar off, every flag and the latch are cleared. A stop emitted before the sonar
      // was switched off therefore never gets a resume.
      if (!Variaveis.OperacaoEmAndamento.Parametros.Controle.SonarAtivado) {
        _comandoParadaEnviado = false;
        DeveParar = false;
        EnviarComandoParada = false;
        EnviarComandoRetomada = false;
        return;
      }

      // Only forward motion counts as moving for the stop check.
      var sentidosRearmParada = new List<Enums.Direcao> { Enums.Direcao.Frente };
      // Takes the last direction of the first Mov-type control. If there is no such entry, or its
      // direction is null, it uses Parado.
      var ultimaDirecao = Variaveis.OperacaoEmAndamento.Controle.TiposControle.FirstOrDefault(x => x.Tipo == Enums.T_Code.Mov)?.UltimaDirecao ?? Enums.Direcao.Parado;
      bool operacaoFrente = sentidosRearmParada.Contains(ultimaDirecao);
      // When consideraEmMovimento is false, the rover is treated as always moving, so a stop is
      // emitted whatever the direction.
      bool emMovimento = consideraEmMovimento ? operacaoFrente : true;

      // A stop is wanted only while the visual module is Operante. Obstacles reported in other
      // statuses are ignored for stopping.
      DeveParar = operador.Status == Enums.StatusModulo.Operante && ObstaculoDetectado;
      // Worked sequence with consideraEmMovimento true. Frame 1 has an obstacle and the rover is
      // moving forward: stop is true and the latch is set. Frame 2 still has the obstacle but the
      // last direction is Parado: stop is false and the latch is kept. Frame 3 has no obstacle:
      // resume is true and the latch is cleared. Frame 4: resume is false again.
      EnviarComandoParada = (DeveParar) && emMovimento;
      if (EnviarComandoParada) {
        _comandoParadaEnviado = true;
      }
      // Resume depends only on the obstacle clearing and the latch, not on the module status.
      EnviarComandoRetomada = !ObstaculoDetectado && _comandoParadaEnviado;
      if (EnviarComandoRetomada) {
        _comandoParadaEnviado = false;
      }
    }

    public VisualWorkerResumoModel Clone() {
      return new VisualWorkerResumoModel {
        ObstaculoDetectado = this.ObstaculoDetectado,
        DeveParar = this.DeveParar,
        EnviarComandoParada = this.EnviarComandoParada,
        EnviarComandoRetomada = this.EnviarComandoRetomada,
        DesvioNecessario = this.DesvioNecessario,
        DirecaoDesvio = this.DirecaoDesvio,
        _comandoParadaEnviado = this._comandoParadaEnviado,
      };
    }
  }

  /// <summary>
  /// Clone gives ObstaculoCritico its own copy. The Obstaculos list is new, but its elements are
  /// shared with the original.
  /// </summary>
  public class VisualWorkerDadosModel {
    public bool DesvioNecessario { get; set; }
    public Enums.Direcao DirecaoDesvio { get; set; }
    public Obstaculo ObstaculoCritico { get; set; }
    public List<Obstaculo> Obstaculos { get; set; }

    public VisualWorkerDadosModel Clone() {
      return new VisualWorkerDadosModel {
        DesvioNecessario = this.DesvioNecessario,
        DirecaoDesvio = this.DirecaoDesvio,
        ObstaculoCritico = this.ObstaculoCritico?.Clone(),
        Obstaculos = new List<Obstaculo>(this.Obstaculos ?? new List<Obstaculo>())
      };
    }
  }
  public class VisualWorkerMessageResponseModel {
    public VisualWorkerCommandType cmd { get; set; }
    public VisualWorkerMessageResponseSaveFramesModel save_frames { get; set; }
    public VisualWorkerMessageResponseModel Clone() {
      return new VisualWorkerMessageResponseModel {
        cmd = this.cmd,
        save_frames = this.save_frames?.Clone()
      };
    }
  }
  public class VisualWorkerMessageResponseSaveFramesModel {
    public long timestamp { get; set; }
    public List<string> frames { get; set; }
    private bool _newData = false;
    /// <summary>
    /// Read-once flag: the getter returns true a single time and then resets it. Any read,
    /// including logging or a debugger watch, consumes the signal.
    /// </summary>
    public bool newData { get { if (_newData) { _newData = false; return true; } else { return false; } } set { _newData = value; } }
    /// <summary>
    /// Clone marks the copy as new data whatever the source flag says. frames must be non-null
    /// here, because the List constructor throws on null.
    /// </summary>
    public VisualWorkerMessageResponseSaveFramesModel Clone() {
      return new VisualWorkerMessageResponseSaveFramesModel {
        timestamp = this.timestamp,
        frames = new List<string>(this.frames),
        newData = true
      };
    }
  }

  public class VisualWorkerMessageIMUModel {
    public long timestamp { get; set; }
    public double roll { get; set; }
    public double pitch { get; set; }
    public double yaw { get; set; }

    /// <summary>
    /// Clone does not copy yaw_fixed, so the clone always starts with 0.
    /// </summary>
    public double yaw_fixed { get; set; } = 0;
    public VisualWorkerMessageIMUModel Clone() {
      return new VisualWorkerMessageIMUModel {
        timestamp = this.timestamp,
        roll = this.roll,
        pitch = this.pitch,
        yaw = this.yaw
      };
    }
  }

  public class VisualWorkerMessageSetupModel {
    public long timestamp { get; set; }
    public bool status { get; set; }
    private bool _newData = false;
    /// <summary>
    /// Same read-once behaviour as the other newData properties: the first read after a set returns
    /// true, and later reads return false.
    /// </summary>
    public bool newData { get { if (_newData) { _newData = false; return true; } else { return false; } } set { _newData = value; } }
    public VisualWorkerMessageSetupModel Clone() {
      return new VisualWorkerMessageSetupModel {
        timestamp = this.timestamp,
        status = this.status,
        newData = true
      };
    }
  }

  public class VisualWorkerMessageAnaliseModel {
    public DateTime timestamp { get; set; }
    public VisualWorkerMessageSegmentacaoSemanticaModel segmentacao { get; set; }
    public VisualWorkerMessageMatrizConfiancaModel matriz_confianca { get; set; }
    public List<VisualWorkerMessageDeteccaoModel> deteccao { get; set; }
    public List<VisualWorkerMessageAnaliseBBoxModel> anomalias { get; set; }
    public List<VisualWorkerMessageAnaliseBBoxModel> sombras { get; set; }
    public VisualWorkerMessageAnaliseSoloModel solo { get; set; }
    public List<VisualWorkerMessageRadar2DPerfilModel> corredor_prof { get; set; }
    public List<VisualWorkerMessageRadar2DPerfilModel> corredor_seg { get; set; }
    /// <summary>
    /// Null segmentacao and matriz_confianca are replaced by empty instances, while a null solo
    /// stays null. Detections are deep-copied. anomalias, sombras and both corridor lists are new
    /// lists that share their elements.
    /// </summary>
    public VisualWorkerMessageAnaliseModel Clone() {
      return new VisualWorkerMessageAnaliseModel {
        timestamp = this.timestamp,
        segmentacao = this.segmentacao?.Clone() ?? new VisualWorkerMessageSegmentacaoSemanticaModel(),
        matriz_confianca = this.matriz_confianca?.Clone() ?? new VisualWorkerMessageMatrizConfiancaModel(),
        deteccao = this.deteccao?.Select(x => x.Clone()).ToList() ?? new List<VisualWorkerMessageDeteccaoModel>(),
        anomalias = new List<VisualWorkerMessageAnaliseBBoxModel>(this.anomalias ?? new List<VisualWorkerMessageAnaliseBBoxModel>()),
        sombras = new List<VisualWorkerMessageAnaliseBBoxModel>(this.sombras ?? new List<VisualWorkerMessageAnaliseBBoxModel>()),
        solo = this.solo?.Clone(),
        corredor_prof = new List<VisualWorkerMessageRadar2DPerfilModel>(this.corredor_prof ?? new List<VisualWorkerMessageRadar2DPerfilModel>()),
        corredor_seg = new List<VisualWorkerMessageRadar2DPerfilModel>(this.corredor_seg ?? new List<VisualWorkerMessageRadar2DPerfilModel>())
      };
    }
    public Bitmap PlotarAnalise(OAKCameraFrameModel frame) {
      return null;
    }
  }

  public class VisualWorkerMessageAnaliseSoloModel {
    public List<double> perfil { get; set; }
    public double percent_y { get; set; }
    public double inclinacao { get; set; }
    /// <summary>
    /// Keeps a null perfil as null instead of turning it into an empty list.
    /// </summary>
    public VisualWorkerMessageAnaliseSoloModel Clone() {
      return new VisualWorkerMessageAnaliseSoloModel {
        perfil = this.perfil == null ? null : new List<double>(this.perfil),
        percent_y = this.percent_y,
        inclinacao = this.inclinacao
      };
    }
  }
  /// <summary>
  /// No Clone exists here, so every list copy in this file that holds these boxes shares the same
  /// instances.
  /// </summary>
  public class VisualWorkerMessageAnaliseBBoxModel {
    public string tipo { get; set; }
    public List<double> bbox { get; set; }
    public List<double> centro_percentual { get; set; }
    public double? distancia_m { get; set; }
    public double? largura_m { get; set; }
    public double? altura_m { get; set; }
    public List<double> profundidades { get; set; }
    public double? variacao { get; set; }
  }
  public class VisualWorkerMessageRadar2DModel {
    public OAKCameraFrameModel frame { get; set; }
    public VisualWorkerMessageRadar2DAnaliseModel analise { get; set; }

    private bool _newData = false;
    public bool newData { get { if (_newData) { _newData = false; return true; } else { return false; } } set { _newData = value; } }
    /// <summary>
    /// frame and analise must both be non-null, because they are cloned without null checks.
    /// </summary>
    public VisualWorkerMessageRadar2DModel Clone() {
      return new VisualWorkerMessageRadar2DModel {
        frame = this.frame.Clone(),
        analise = this.analise.Clone(),
        newData = true
      };
    }
    public Bitmap PlotarAnalsie(Bitmap img) {
      return img;
    }
  }
  public class VisualWorkerMessageRadar2DAnaliseModel {
    public List<VisualWorkerMessageAnaliseBBoxModel> bboxes_sombra { get; set; }
    public List<VisualWorkerMessageRadar2DPerfilModel> corredor_perfil { get; set; }
    public VisualWorkerMessageRadar2DGridInfoModel grid_info { get; set; }
    /// <summary>
    /// bboxes_sombra, corredor_perfil and grid_info must be non-null, because the List constructor
    /// and Clone are called on them directly.
    /// </summary>
    public VisualWorkerMessageRadar2DAnaliseModel Clone() {
      return new VisualWorkerMessageRadar2DAnaliseModel {
        bboxes_sombra = new List<VisualWorkerMessageAnaliseBBoxModel>(this.bboxes_sombra),
        corredor_perfil = new List<VisualWorkerMessageRadar2DPerfilModel>(this.corredor_perfil),
        grid_info = this.grid_info.Clone()
      };
    }
  }
  public class VisualWorkerMessageRadar2DPerfilModel {
    public double distancia_m { get; set; }
    public double esquerda_m { get; set; }
    public double direita_m { get; set; }
    public double largura_m { get; set; }
  }
  public class VisualWorkerMessageRadar2DGridInfoModel {
    public double escala { get; set; }
    public double img_size { get; set; }
    public double center_x { get; set; }
    public double center_y { get; set; }
    public double cell_size { get; set; }
    public double distancia_max { get; set; }
    public double largura_max { get; set; }
    public VisualWorkerMessageRadar2DGridInfoModel Clone() {
      return new VisualWorkerMessageRadar2DGridInfoModel {
        escala = this.escala,
        img_size = this.img_size,
        center_x = this.center_x,
        center_y = this.center_y,
        cell_size = this.cell_size,
        distancia_max = this.distancia_max,
        largura_max = this.largura_max,
      };
    }
  }
  /// <summary>
  /// Clone copies centros_corredor into a new list, but the double[] entries are shared arrays.
  /// </summary>
  public class VisualWorkerMessageSegmentacaoSemanticaModel {
    public double timestamp { get; set; }
    public int height { get; set; }
    public int width { get; set; }
    public double erro_angular { get; set; }
    public double erro_lateral_pct { get; set; }
    public Enums.StatusCarroMapa status_corredor { get; set; }
    public Enums.StatusCarroMapa status_corredor_anterior { get; set; }
    public List<double[]> centros_corredor { get; set; }
    public VisualWorkerMessageSegmentacaoSemanticaModel Clone() {
      return new VisualWorkerMessageSegmentacaoSemanticaModel {
        timestamp = this.timestamp,
        height = this.height,
        width = this.width,
        erro_angular = this.erro_angular,
        erro_lateral_pct = this.erro_lateral_pct,
        status_corredor = this.status_corredor,
        status_corredor_anterior = this.status_corredor_anterior,
        centros_corredor = new List<double[]>(this.centros_corredor ?? new List<double[]>())
      };
    }
  }
  public class VisualWorkerMessageMatrizConfiancaModel {
    public float ts { get; set; }
    public int seq { get; set; }
    public int grid_w { get; set; }
    public int grid_h { get; set; }
    public List<float> y_range_m { get; set; }
    public List<float> row_dist_m { get; set; }
    public List<float> row_scale_x_m { get; set; }
    public VisualWorkerMessageMatrizConfiancaBlockModel block { get; set; }
    /// <summary>
    /// y_range_m is assigned by reference, so the clone shares that list. row_dist_m and
    /// row_scale_x_m are copied. A null block is replaced with an empty instance.
    /// </summary>
    public VisualWorkerMessageMatrizConfiancaModel Clone() {
      return new VisualWorkerMessageMatrizConfiancaModel {
        ts = this.ts,
        seq = this.seq,
        grid_w = this.grid_w,
        grid_h = this.grid_h,
        y_range_m = this.y_range_m,
        row_dist_m = new List<float>(this.row_dist_m ?? new List<float>()),
        row_scale_x_m = new List<float>(this.row_scale_x_m ?? new List<float>()),
        block = this.block?.Clone() ?? new VisualWorkerMessageMatrizConfiancaBlockModel()
      };
    }
  }
  public class VisualWorkerMessageMatrizConfiancaBlockModel {
    public float? d_block_line_m { get; set; }
    public float d_obs_true_min_m { get; set; }
    public bool blocked { get; set; }
    public bool blocked_raw { get; set; }
    public string reason { get; set; }
    public string reason_detail { get; set; }
    /// <summary>
    /// decision.parar is the value that AtualizarStatusBloqueio reads as the obstacle signal.
    /// </summary>
    public VisualWorkerMessageMatrizConfiancaBlockDecisionModel decision { get; set; }
    public VisualWorkerMessageMatrizConfiancaBlockModel Clone() {
      return new VisualWorkerMessageMatrizConfiancaBlockModel {
        d_block_line_m = this.d_block_line_m,
        d_obs_true_min_m = this.d_obs_true_min_m,
        blocked = this.blocked,
        blocked_raw = this.blocked_raw,
        reason = this.reason,
        reason_detail = this.reason_detail,
        decision = this.decision?.Clone()
      };
    }
  }
  public class VisualWorkerMessageMatrizConfiancaBlockDecisionModel {
    public bool parar { get; set; }
    public float dist_necessaria { get; set; }
    public float? v_max_sugerida_mps { get; set; }
    public int frames_on { get; set; }
    public int frames_off { get; set; }
    public int N_on { get; set; }
    public int N_off { get; set; }
    public VisualWorkerMessageMatrizConfiancaBlockDecisionModel Clone() {
      return new VisualWorkerMessageMatrizConfiancaBlockDecisionModel {
        parar = this.parar,
        dist_necessaria = this.dist_necessaria,
        v_max_sugerida_mps = this.v_max_sugerida_mps,
        frames_on = this.frames_on,
        frames_off = this.frames_off,
        N_on = this.N_on,
        N_off = this.N_off
      };
    }
  }
  public class VisualWorkerMessageDeteccaoModel {
    public int label_id { get; set; }
    public string label { get; set; }
    public double conf { get; set; }
    public List<double> bbox_norm { get; set; }
    public List<double> bbox_px { get; set; }
    /// <summary>
    /// bbox_norm and bbox_px are shared with the original, not copied.
    /// </summary>
    public VisualWorkerMessageDeteccaoModel Clone() {
      return new VisualWorkerMessageDeteccaoModel {
        label_id = this.label_id,
        label = this.label,
        bbox_norm = this.bbox_norm,
        bbox_px = this.bbox_px,
        conf = this.conf
      };
    }
  }
}
