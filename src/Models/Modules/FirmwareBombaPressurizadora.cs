/*
 * FirmwareBombaPressurizadora implements IFirmwareSensorBase with ID fields, a started flag, and
 * four CanCommandFreqModel values for Estado, Potencia, PressaoSP and Pressao, each created at
 * construction so it is never null.
 */
using LanveVio.Services;

namespace LanveVio.Models.Modules
{
	public class FirmwareBombaPressurizadora : LanveVio.Services.IFirmwareSensorBase
	{
		public System.DateTime Momento { get; set; }
		public string ID { get; set; }
		public int ID_Num { get; set; }
		public bool Iniciado { get; set; } = false;
		public CanCommandFreqModel<Enums.Estado> Estado { get; set; } = new CanCommandFreqModel<Enums.Estado>();
		public CanCommandFreqModel<double> Potencia { get; set; } = new CanCommandFreqModel<double>();
		public CanCommandFreqModel<double> PressaoSP { get; set; } = new CanCommandFreqModel<double>();
        public CanCommandFreqModel<double> Pressao { get; set; } = new CanCommandFreqModel<double>();
    }

}
