namespace LanveVio.Models.Modules
{
    /// <summary>
    /// One wheel of the unified drive device: its traction motor and its steering motor, named by
    /// the two-letter wheel code (EF, ET, DT, DF).
    /// </summary>
    public class ModuloMvdModel
    {
        /// <summary>
        /// Shared by every module; loaded by DispositivosService with the Mvd pinout.
        /// </summary>
        public static PinoutDataModel Pinout { get; set; }

        public string Modulo_ID { get; set; }
        public MovimentacaoModel MovMotor { get; set; }
        public DirecionalModel DirMotor { get; set; }
    }
}
