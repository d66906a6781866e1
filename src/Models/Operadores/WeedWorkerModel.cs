using static LanveVio.Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanveVio.Models.Operadores;

public class WeedWorkerModel
{
    /// <summary>
    /// Indica se o dispositivo está iniciado
    /// </summary>
    public bool Iniciado { get; set; } = false;
    /// <summary>
    /// Data e hora em que o dispositivo iniciou
    /// </summary>
    public DateTime IniciadoEm { get; set; }
    /// <summary>
    /// Indica se o dispositivo está pronto para operar
    /// </summary>
    public bool Pronto { get; set; } = false;
    /// <summary>
    /// Data e hora em que o dispositivo ficou pronto
    /// </summary>
    public DateTime ProntoEm { get; set; }
    /// <summary>
    /// Dicionário com os frames das câmeras OAK-D
    /// </summary>
    public Dictionary<CameraFrameType, OAKCameraFrameModel> CameraFrames { get; set; } = new();
    /// <summary>
    /// Guarda a última mensagem recebida
    /// </summary>
    public DateTime UltimaMensagem { get; set; }
    /// <summary>
    /// Dados da inferência
    /// </summary>
    public WeedWorkerAnaliseModel Analise { get; set; } = new();

    /// <summary>
    /// Analise must not be null. The frame dictionary is new, but the frame objects in it are
    /// shared.
    /// </summary>
    public WeedWorkerModel Clone()
    {
        return new WeedWorkerModel()
        {
            Iniciado = Iniciado,
            IniciadoEm = IniciadoEm,
            Pronto = Pronto,
            ProntoEm = ProntoEm,
            UltimaMensagem = UltimaMensagem,
            CameraFrames = new Dictionary<CameraFrameType, OAKCameraFrameModel>(CameraFrames ?? new Dictionary<CameraFrameType, OAKCameraFrameModel>()),
            Analise = this.Analise.Clone()
        };
    }

    /// <summary>
    /// Reinicia os atributos, zerando o estado do dispositivo
    /// </summary>
    public void ReiniciarEstado()
    {
        // Analise and UltimaMensagem are kept, so the last inference and message time survive a
        // reset.
        Iniciado = false;
        IniciadoEm = DateTime.MinValue;
        Pronto = false;
        ProntoEm = DateTime.MinValue;
        // A fresh dictionary is assigned rather than clearing the old one, so earlier clones keep
        // their own frames.
        CameraFrames = new Dictionary<CameraFrameType, OAKCameraFrameModel>();
    }
}

public class WeedWorkerAnaliseModel
{
    public DateTime timestamp { get; set; }
    public int width { get; set; }
    public int height { get; set; }
    public List<WeedWorkerAnaliseDeteccaoModel> deteccoes { get; set; }
    public Dictionary<int, bool> controle { get; set; }
    public List<Dictionary<string, int>> ervas_identificadas { get; set; }

    /// <summary>
    /// deteccoes and controle must be non-null or this throws, while a null ervas_identificadas
    /// stays null. The inner dictionaries are copied, but the detection objects are shared.
    /// </summary>
    public WeedWorkerAnaliseModel Clone()
    {
        var ret = new WeedWorkerAnaliseModel()
        {
            timestamp = this.timestamp,
            deteccoes = new List<WeedWorkerAnaliseDeteccaoModel>(this.deteccoes),
            controle = new Dictionary<int, bool>(this.controle),
            ervas_identificadas = this.ervas_identificadas?.Select(dict => new Dictionary<string, int>(dict)).ToList()
        };
        ret.height = this.height;
        ret.width = this.width;
        return ret;
    }
}
public class WeedWorkerAnaliseDeteccaoModel
{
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
