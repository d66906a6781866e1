/*
 * Holds the string keys for worker command channels and shared context entries. Each worker gets a
 * receive and a transmit command key, and all context keys share the "ctx:" prefix.
 */
namespace LanveVio.Services
{
    /// <summary>
    /// Each key joins a direction prefix to a worker name. For example, VisualWorkerRx is "cmd_rx:"
    /// followed by "visual_worker", and its Tx partner differs only in the prefix.
    /// </summary>
    public static class CmdKey
    {
        public const string VisualWorkerRx = "cmd_rx:visual_worker";
        public const string VisualWorkerTx = "cmd_tx:visual_worker";
        public const string HealthWorkerRx = "cmd_rx:health_worker";
        public const string HealthWorkerTx = "cmd_tx:health_worker";
        public const string CameraWorkerRx = "cmd_rx:camera_worker";
        public const string CameraWorkerTx = "cmd_tx:camera_worker";
        public const string ManagerWorkerRx = "cmd_rx:manager_worker";
        public const string ManagerWorkerTx = "cmd_tx:manager_worker";
        public const string WeedWorkerRx = "cmd_rx:weed_worker";
        public const string WeedWorkerTx = "cmd_tx:weed_worker";
    }

    public static class CtxKey
    {
        public const string DadosCameras = "ctx:dados_cameras";
        /// <summary>
        /// Unlike every other key here, it ends in an underscore, so it reads as the start of a key
        /// rather than a complete one.
        /// </summary>
        public const string DadosModulo = "ctx:dados_modulo_";
        public const string DadosOperacao = "ctx:dados_operacao";
        public const string DadosContexto = "ctx:dados_contexto";
        public const string DadosControle = "ctx:dados_controle";
        public const string DadosEquipamento = "ctx:dados_equipamento";
        public const string DadosVisualWorker = "ctx:dados_visual_worker";
        public const string DadosWeedWorker = "ctx:dados_weed_worker";
        public const string DadosManagerWorker = "ctx:dados_manager_worker";
        public const string DadosHealthWorker = "ctx:dados_health_worker";
        public const string DadosCameraWorker = "ctx:dados_camera_worker";
    }
}
