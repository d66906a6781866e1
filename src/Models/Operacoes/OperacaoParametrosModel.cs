/*
 * Holds the settings for one operation run: mode, description, mandatory modules and parameters,
 * movement speeds, steering limits, sprayer values, the map, ultrasonic setup, camera count and
 * the automatic movement and spraying switches, plus a nested control object and the sensor
 * reading data.
 */
using System.Collections.Generic;

namespace LanveVio.Models.Operacoes;
public class OperacaoParametrosModel
{
    public Enums.ModoOperacao Modo { get; set; }
    public string Descricao { get; set; }
    public List<OperacaoModulosMandatoriosModel> ModulosMandatorios { get; set; }
    public List<OperacaoParametrosMandatoriosModel> ParametrosMandatorios { get; set; }
    public int MovVelocidadeSErvasPercent { get; set; }
    public int MovVelocidadeCErvasPercent { get; set; }
    public int DirAnguloMaximo { get; set; }
    public int DirVelocidadeMovimento { get; set; }
    public Enums.TiposControladorDirecional DirTipoMovimento { get; set; }
    public int AtuPercentualDeteccaoVertical { get; set; }
    public double AtuCapacidadeReservatorio { get; set; }
    public double AtuPressaoLinha { get; set; }
    public int AtuDuracaoAtuacao { get; set; }
    public MapasModel Mapa { get; set; }
    public UltrasonicA05Configuracoes ConfiguracaoUltrassom { get; set; }
    public bool SonarAtivado { get; set; }
    public int QtdCamerasSolo { get; set; }
    public bool MovimentoAutomatico { get; set; }
    public bool PulverizadorAutomatico { get; set; }

    /// <summary>
    /// The control object carries its own SonarAtivado, separate from the SonarAtivado on the
    /// parent model; setting one does not change the other.
    /// </summary>
    public OperacaoParametrosControleModel Controle { get; set; }
    public OperacaoSensoriamentoLogModel DadosLeitura { get; set; }
}

public class OperacaoParametrosControleModel
{
    public bool SonarAtivado { get; set; }
}
