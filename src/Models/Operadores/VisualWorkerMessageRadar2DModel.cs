/*
 * Models the 2D radar message from the visual worker: a camera frame plus an analysis with shadow
 * boxes, corridor profiles and grid details. It also holds the semantic segmentation result used
 * by the analysis message. newData is a flag that resets itself when read, so a consumer sees each
 * update once.
 */
namespace LanveVio.Models.Operadores;

using System.Collections.Generic;
using System.Drawing;


public class VisualWorkerMessageRadar2DModel
{
    private bool _newData = false;
    public OAKCameraFrameModel frame { get; set; }
    public VisualWorkerMessageRadar2DAnaliseModel analise { get; set; }
    /// <summary>
    /// Reading returns the stored value and clears it, so a second read without a new set returns
    /// false.
    /// </summary>
    public bool newData
    {
        get
        {
            if (_newData)
            {
                _newData = false;
                return true;
            }
            return false;
        }
        set
        {
            _newData = value;
        }
    }

    /// <summary>
    /// frame and analise are copied through their own Clone methods, so both must be set before
    /// calling. The copy is marked as new data, and the source flag is left unchanged.
    /// </summary>
    public VisualWorkerMessageRadar2DModel Clone()
    {
        return new VisualWorkerMessageRadar2DModel()
        {
            frame = frame.Clone(),
            analise = analise.Clone(),
            newData = true
        };
    }


    /// <summary>
    /// Returns the given image as it is, without drawing anything.
    /// </summary>
    public Bitmap PlotarAnalsie(Bitmap img)
    {
        return img;
    }
}

public class VisualWorkerMessageRadar2DAnaliseModel
{
    public List<VisualWorkerMessageAnaliseBBoxModel> bboxes_sombra { get; set; }
    public List<VisualWorkerMessageRadar2DPerfilModel> corredor_perfil { get; set; }
    public VisualWorkerMessageRadar2DGridInfoModel grid_info { get; set; }

    /// <summary>
    /// The two lists are new, but their items are shared with the source; grid_info is copied in
    /// full, so it must not be null.
    /// </summary>
    public VisualWorkerMessageRadar2DAnaliseModel Clone()
    {
        return new VisualWorkerMessageRadar2DAnaliseModel()
        {
            bboxes_sombra = new List<VisualWorkerMessageAnaliseBBoxModel>(bboxes_sombra),
            corredor_perfil = new List<VisualWorkerMessageRadar2DPerfilModel>(corredor_perfil),
            grid_info = grid_info.Clone(),
        };
    }
}
public class VisualWorkerMessageRadar2DPerfilModel
{
    public double distancia_m { get; set; }
    public double esquerda_m { get; set; }
    public double direita_m { get; set; }
    public double largura_m { get; set; }
}
public class VisualWorkerMessageRadar2DGridInfoModel
{
    public double escala { get; set; }
    public double img_size { get; set; }
    public double center_x { get; set; }
    public double center_y { get; set; }
    public double cell_size { get; set; }
    public double distancia_max { get; set; }
    public double largura_max { get; set; }

    /// <summary>
    /// All seven grid values are plain doubles, so this copy has no link back to the source.
    /// </summary>
    public VisualWorkerMessageRadar2DGridInfoModel Clone()
    {
        return new VisualWorkerMessageRadar2DGridInfoModel()
        {
            escala = this.escala,
            img_size = this.img_size,
            center_x = this.center_x,
            center_y = this.center_y,
            cell_size = this.cell_size,
            distancia_max = this.distancia_max,
            largura_max = this.largura_max
        };
    }
}

public class VisualWorkerMessageSegmentacaoSemanticaModel
{
    public int height { get; set; }
    public int width { get; set; }
    public double erro_angular { get; set; }
    public double erro_lateral_pct { get; set; }
    public Enums.StatusCarroMapa status_corredor { get; set; }
    public List<double[]> centros_corredor { get; set; }

    /// <summary>
    /// A null centros_corredor becomes an empty list; the centre arrays themselves are shared with
    /// the source.
    /// </summary>
    public VisualWorkerMessageSegmentacaoSemanticaModel Clone()
    {
        return new VisualWorkerMessageSegmentacaoSemanticaModel()
        {
            height = this.height,
            width = this.width,
            erro_angular = this.erro_angular,
            erro_lateral_pct = this.erro_lateral_pct,
            status_corredor = this.status_corredor,
            centros_corredor = new List<double[]>(this.centros_corredor ?? new List<double[]>(0))
        };
    }
}
