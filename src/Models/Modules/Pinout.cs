namespace LanveVio.Models.Modules
{
    /// <summary>
    /// Enum que contém os tipos de controladores suportados pelos módulos de pinagem
    /// </summary>
    public enum TiposControladores
    {
        ESP32_S3,
        ESP32_WROVER,
        TODOS
    }

    /// <summary>
    /// Enum que contém o tipo de barramento que o módulo escolhido utiliza para comunicação
    /// </summary>
    public enum TiposBarramentos
    { CONTROLADOR, EXPANSOR_GPIO, EXPANSOR_ADS }
}
