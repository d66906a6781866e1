/*
 * Holds the settings of one rover operation: who the rover is, whether it is alive and configured,
 * its mode and hardware counts, the required modules and parameters, the control tunables, the
 * map, the streets to follow and the latest reading data. The control model derives its two wheel
 * RPM limits from percentages of VariaveisEquipamento.RPM_Max_Roda.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using static LanveVio.Models.Operadores.OperadoresModels;

namespace LanveVio.Models.Operacoes {
  public class OperacaoParametrosModel {
    public string RoverId { get; set; }
    public bool Alive { get; set; }
    public DateTime UltimoContato { get; set; }
    public bool Configurado { get; set; }
    public Enums.ModoOperacao? Modo { get; set; }
    public string Descricao { get; set; }
    public int? QtdCamerasSolo { get; set; }
    public int? QtdBicos { get; set; }
    public double? CapacidadeReservatorio { get; set; }
    public List<OperacaoModulosMandatoriosModel> ModulosMandatorios { get; set; }
    public List<OperacaoParametrosMandatoriosModel> ParametrosMandatorios { get; set; }

    public OperacaoParametrosControleModel Controle { get; set; }
    public MapaFeatureCollectionModel Mapa { get; set; }
    public List<string> RuasPercorrer { get; set; }
    /// <summary>
    /// The visual summary logic reads DadosLeitura.OperadorVisual through
    /// Variaveis.OperacaoEmAndamento, so this must be set before that logic runs.
    /// </summary>
    public OperacaoSensoriamentoLogModel DadosLeitura { get; set; }
  }

  public class OperacaoParametrosControleModel {
    /// <summary>
    /// When false, VisualWorkerResumoModel.AtualizarStatusBloqueio clears every stop and resume
    /// flag and returns early.
    /// </summary>
    public bool SonarAtivado { get; set; }
    public bool MovimentoAutomatico { get; set; }
    public bool PulverizadorAutomatico { get; set; }
    public bool FrenagemAutomatica { get; set; }
    public int MovVelocidadeSErvasPercent { get; set; }
    /// <summary>
    /// Dividing by 100.0 keeps the ratio in floating point, because integer division would give 0
    /// for any percent below 100. Convert.ToInt32 rounds to the nearest integer, with halves going
    /// to the even one. For example, a max of 200 at 75 percent gives 150. Nothing here clamps the
    /// percent, so 120 gives 240.
    /// </summary>
    public int MovRpmMax { get { return Convert.ToInt32(VariaveisEquipamento.RPM_Max_Roda * (MovVelocidadeSErvasPercent / 100.0)); } }
    public int MovVelocidadeCErvasPercent { get; set; }
    /// <summary>
    /// Same formula as MovRpmMax, but it uses MovVelocidadeCErvasPercent.
    /// </summary>
    public int MovRpmMin { get { return Convert.ToInt32(VariaveisEquipamento.RPM_Max_Roda * (MovVelocidadeCErvasPercent / 100.0)); } }
    public int DirAnguloMaximo { get; set; }
    public double DirVelocidadeMovimento { get; set; }
    public Enums.TiposControladorDirecional DirTipoMovimento { get; set; }
    public double AtuPressaoLinha { get; set; }
    public int AtuDuracaoAtuacao { get; set; }
    public double AtuPercentualInicioPulverizacao { get; set; }
    public double AtuAlturaAreaPulverizacao { get; set; }
    public double AtuPercentualErvasBicoOn { get; set; }
    public double AtuPercentualErvasBicoOff { get; set; }
  }
}
