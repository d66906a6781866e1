/*
 * Holds the state published by the weed worker: camera frames, the latest analysis and its
 * statistics. The analysis carries an int-to-bool control map, a flag for weeds on the radar,
 * global weed statistics and per-nozzle counts within a pixel band. WeedWorkerModel.Clone
 * snapshots the whole tree for readers, and ReiniciarEstado resets only the start and readiness
 * state and the frames.
 */
using LanveVio.Services;
using Microsoft.Web.WebView2.WinForms;
using MQTTnet.Client;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using OpenTK;

namespace LanveVio.Models.Operadores {
  public class WeedWorkerModel {
    public bool Iniciado { get; set; }
    public DateTime IniciadoEm { get; set; }
    public bool Pronto { get; set; }
    public DateTime ProntoEm { get; set; }
    public Dictionary<CameraFrameType, OAKCameraFrameModel> CameraFrames { get; set; } = new Dictionary<CameraFrameType, OAKCameraFrameModel>();
    public WeedWorkerAnaliseModel Analise { get; set; } = new WeedWorkerAnaliseModel();
    public DateTime UltimaMensagem { get; set; }
    /// <summary>
    /// Analise is cloned without a null check, so it must not be set to null. Its initializer gives
    /// it a value at construction. The frame objects in CameraFrames are shared with the copy.
    /// </summary>
    public WeedWorkerModel Clone() {
      return new WeedWorkerModel {
        Iniciado = this.Iniciado,
        IniciadoEm = this.IniciadoEm,
        Pronto = this.Pronto,
        ProntoEm = this.ProntoEm,
        CameraFrames = new Dictionary<CameraFrameType, OAKCameraFrameModel>(this.CameraFrames ?? new Dictionary<CameraFrameType, OAKCameraFrameModel>()),
        Analise = this.Analise.Clone(),
        UltimaMensagem = this.UltimaMensagem
      };
    }
    /// <summary>
    /// Analise and UltimaMensagem keep their values across this reset.
    /// </summary>
    public void ReiniciarEstado() {
      this.Iniciado = false;
      this.IniciadoEm = DateTime.MinValue;
      this.Pronto = false;
      this.ProntoEm = DateTime.MinValue;
      this.CameraFrames = new Dictionary<CameraFrameType, OAKCameraFrameModel>();
    }
  }

  public class WeedWorkerAnaliseModel {
    /// <summary>
    /// Recomputed on every read by formatting the raw double as text and passing that text to
    /// UnixToDateTime.
    /// </summary>
    public DateTime Timestamp { get { return FuncoesGlobais.UnixToDateTime(timestamp.ToString()); } }
    public double timestamp { get; set; }
    public int height { get; set; }
    public int width { get; set; }
    public Dictionary<int, bool> controle { get; set; }
    public bool ervas_no_radar { get; set; }
    public WeedWorkerAnaliseEstatisticasModel estatisticas { get; set; }
    /// <summary>
    /// Both the keys and the values of controle are value types, so the copied dictionary is fully
    /// independent. A null controle becomes an empty dictionary, and a null estatisticas stays
    /// null.
    /// </summary>
    public WeedWorkerAnaliseModel Clone() {
      return new WeedWorkerAnaliseModel {
        timestamp = this.timestamp,
        controle = new Dictionary<int, bool>(this.controle ?? new Dictionary<int, bool>()),
        height = this.height,
        width = this.width,
        ervas_no_radar = this.ervas_no_radar,
        estatisticas = this.estatisticas?.Clone()
      };
    }
  }
  public class WeedWorkerAnaliseDeteccaoModel {
    public int id { get; set; }
    public double[] centro { get; set; }
    public double[] bbox { get; set; }
    public int class_id { get; set; }
    public int ultimo_frame { get; set; }
    public int frames_detectada { get; set; }
    public string status { get; set; }
    public string descricao { get; set; }
    public double confianca { get; set; }
  }
  public class WeedWorkerAnaliseEstatisticasModel {
    public WeedWorkerAnaliseEstatisticasErvasModel erva { get; set; }
    public WeedWorkerAnaliseEstatisticasBicosModel bicos { get; set; }
    /// <summary>
    /// Each part is cloned only if present, and a null part stays null.
    /// </summary>
    public WeedWorkerAnaliseEstatisticasModel Clone() {
      return new WeedWorkerAnaliseEstatisticasModel {
        erva = this.erva?.Clone(),
        bicos = this.bicos?.Clone()
      };
    }
  }
  public class WeedWorkerAnaliseEstatisticasErvasModel {
    public double frac_global { get; set; }
    public double ema_global { get; set; }
    public double thr_on_global { get; set; }
    public double thr_off_global { get; set; }
    public double vel_adj { get; set; }
    public WeedWorkerAnaliseEstatisticasErvasModel Clone() {
      return new WeedWorkerAnaliseEstatisticasErvasModel {
        ema_global = this.ema_global,
        frac_global = this.frac_global,
        thr_off_global = this.thr_off_global,
        thr_on_global = this.thr_on_global,
        vel_adj = this.vel_adj
      };
    }
  }
  public class WeedWorkerAnaliseEstatisticasBicosModel {
    public List<double> larguras { get; set; }
    public List<double> contagem_cana_px_por_bico { get; set; }
    public List<double> contagem_cana_frac_por_bico { get; set; }
    public WeedWorkerAnaliseEstatisticasBicosFaixaModel faixa { get; set; }
    /// <summary>
    /// larguras must be non-null because it has no fallback, while the two count lists fall back to
    /// empty lists. A null faixa stays null.
    /// </summary>
    public WeedWorkerAnaliseEstatisticasBicosModel Clone() {
      return new WeedWorkerAnaliseEstatisticasBicosModel {
        larguras = new List<double>(this.larguras),
        contagem_cana_frac_por_bico = new List<double>(this.contagem_cana_frac_por_bico ?? new List<double>()),
        contagem_cana_px_por_bico = new List<double>(this.contagem_cana_px_por_bico ?? new List<double>()),
        faixa = this.faixa?.Clone()
      };
    }
  }
  /// <summary>
  /// Integer pixel rows bounding the band; Clone copies both values.
  /// </summary>
  public class WeedWorkerAnaliseEstatisticasBicosFaixaModel {
    public int y_top { get; set; }
    public int y_bot { get; set; }
    public WeedWorkerAnaliseEstatisticasBicosFaixaModel Clone() {
      return new WeedWorkerAnaliseEstatisticasBicosFaixaModel {
        y_bot = this.y_bot,
        y_top = this.y_top
      };
    }
  }
}
