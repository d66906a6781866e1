/*
 * Plain data shapes for worker messages. A module health record nests per-component health
 * records, and both levels carry lists of the same condition type, so one reader can walk
 * conditions at either level. The cost breakdown holds one MPC candidate's simulated pose, target,
 * errors, weighted costs and weights. Property names follow the message fields in lowercase
 * snake_case rather than C# naming.
 */
using System.Collections.Generic;
using static LanveVio.Models.Enums;

namespace LanveVio.Models.Operadores
{
    /// <summary>
    /// Health of one module as published by the workers in "status_modulos" and in each module's
    /// "saude" field.
    /// </summary>
    public class ManagerWorkerMessageResponseModulosPendentesModel
    {
        public T_Code modulo { get; set; }
        /// <summary>
        /// Connection and status are separate fields, so a connected module can still report a
        /// non-operating status.
        /// </summary>
        public bool conectado { get; set; }
        public StatusModulo status { get; set; }
        public double saude { get; set; }
        /// <summary>
        /// These lists start empty, so a message without the field leaves an empty list rather than
        /// null, and readers can enumerate it without a null check.
        /// </summary>
        public List<string> motivos { get; set; } = new List<string>();
        public List<ManagerWorkerMessageResponseModulosPendentesSaudeModel> saude_individual { get; set; } = new List<ManagerWorkerMessageResponseModulosPendentesSaudeModel>();
        public List<ManagerWorkerMessageResponseModulosPendentesCondicaoModel> condicoes_operacionais { get; set; } = new List<ManagerWorkerMessageResponseModulosPendentesCondicaoModel>();
    }

    /// <summary>
    /// Health of one component family (or one component) of a module.
    /// </summary>
    public class ManagerWorkerMessageResponseModulosPendentesSaudeModel
    {
        public string id { get; set; }
        public string label { get; set; }
        /// <summary>
        /// Components carry their own in-use flag, status and score, independent of the
        /// module-level values above them.
        /// </summary>
        public bool em_uso { get; set; }
        public StatusModulo status { get; set; }
        public double saude { get; set; }
        public List<string> motivos { get; set; } = new List<string>();
        public List<ManagerWorkerMessageResponseModulosPendentesCondicaoModel> condicoes_operacionais { get; set; } = new List<ManagerWorkerMessageResponseModulosPendentesCondicaoModel>();
    }

    /// <summary>
    /// Operating condition that lowers a health score, with its value and severity in percent.
    /// </summary>
    public class ManagerWorkerMessageResponseModulosPendentesCondicaoModel
    {
        public string descricao { get; set; }
        /// <summary>
        /// Typed as object so any value shape in the message is accepted; readers must check its
        /// runtime type before using it as a number or text.
        /// </summary>
        public object valor { get; set; }
        public double severidade { get; set; }
    }

    /// <summary>
    /// Cost breakdown of one MPC candidate, keyed by CandMpcKey in the manager's "debug_custo".
    /// </summary>
    public class ManagerWorkerMessageResponseDebugCustoModel
    {
        /// <summary>
        /// One record per candidate key. This flag marks the candidate the message reports as best,
        /// alongside the simulated pose it reaches and the target it is measured against.
        /// </summary>
        public bool melhor { get; set; }
        public double x_sim { get; set; }
        public double y_sim { get; set; }
        public double theta_sim { get; set; }
        public double x_alvo { get; set; }
        public double y_alvo { get; set; }
        public double erro_posicao { get; set; }
        public double erro_posicao_n { get; set; }
        public double erro_orientacao { get; set; }
        public double erro_orientacao_n { get; set; }
        public double erro_suavizacao { get; set; }
        public double erro_re { get; set; }
        public double erro_lateral { get; set; }
        public double erro_lateral_n { get; set; }
        /// <summary>
        /// The cost fields sit beside the error and weight fields of the same name, so one
        /// candidate's record holds everything needed to compare it with the others.
        /// </summary>
        public double custo_posicao { get; set; }
        public double custo_orientacao { get; set; }
        public double custo_suavizacao { get; set; }
        public double custo_re { get; set; }
        public double custo_visual_worker { get; set; }
        public double custo_lateral { get; set; }
        public double custo_lateral_d { get; set; }
        public double custo_flip { get; set; }
        public double custo_map { get; set; }
        public double custo_total { get; set; }
        public double peso_posicao { get; set; }
        public double peso_orientacao { get; set; }
        public double peso_suavizacao { get; set; }
        public double peso_re { get; set; }
        public double peso_ideal { get; set; }
        public double peso_lateral { get; set; }
        /// <summary>
        /// Unlike the lists, this dictionary has no initializer, so it is null when the message
        /// omits it; readers must check before indexing.
        /// </summary>
        public Dictionary<string, double> peso_tipo_movimento { get; set; }
    }
}
