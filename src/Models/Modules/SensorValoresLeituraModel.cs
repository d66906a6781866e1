/*
 * Describes one reading channel of a component: its pin function, message position and index,
 * offset, minimum, maximum and nominal limits, unit, and the latest value. UltimaLeitura on the
 * sensor models orders channels by atual.lidoEm.
 */
using static LanveVio.Models.Enums;
using LanveVio.Services;

namespace LanveVio.Models.Modules
{
    public class SensorValoresLeituraModel
    {
        public FuncoesPinout funcao { get; set; }
        public CanMessagePosicaoDados posicao { get; set; }
        public int indice { get; set; }
        public double offset { get; set; } = 0;
        public double minimo { get; set; }
        public double maximo { get; set; }
        public double nominal { get; set; }
        public string unidade_medida { get; set; }
        /// <summary>
        /// Object-typed so that one channel list can hold values of any type. It is created at
        /// construction.
        /// </summary>
        public CanCommandFreqModel<object> atual { get; set; } = new CanCommandFreqModel<object>();
        public bool analise_health { get; set; } = false;
    };
}
