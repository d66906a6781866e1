namespace LanveVio.Models
{
    /// <summary>
    /// One device log entry, written as a JSON line by DispositivosService.SalvarLog.
    /// </summary>
    public class DispositivoLogModel
    {
    }
}
