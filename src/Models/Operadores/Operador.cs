/*
 * Defines the numeric command codes for the manager, health, visual and weed workers, and the
 * kinds of camera frame they handle.
 */
using LanveVio.Models.Operadores;

namespace LanveVio.Models.Operadores
{
    /// <summary>
    /// Members start at 1, so a default value of 0 matches no command.
    /// </summary>
    public enum ManagerWorkerCommandType
    {
        ScriptCarregado = 1,
        IniciarMPC = 2,
        AtualizarDadosControle = 3,
        EnviarDadosControle = 4,
        FinalizarOperacao = 5
    }

    public enum HealthWorkerCommandType
    {
        ScriptCarregado = 1,
        AtualizarPontosMapa = 2
    }

    public enum VisualWorkerCommandType
    {
        ScriptCarregado = 1,
        CalibrarProfundidade = 2,
        IniciarCameraManager = 3,
        AtualizarSaudeCamera = 4,
        GetCameraFrame = 5,
        SaveCameraFrames = 6,
        EnviarImagemMock = 7
    }

    /// <summary>
    /// Names overlap with VisualWorkerCommandType but the numbers differ: IniciarCameraManager is 2
    /// here and 3 there, so values can't be cast between the two enums.
    /// </summary>
    public enum WeedWorkerCommandType
    {
        ScriptCarregado = 1,
        IniciarCameraManager = 2,
        AtualizarSaudeCamera = 3,
        GetCameraFrame = 4,
        SaveCameraFrames = 5,
        EnviarDadosControle = 6,
        ReiniciarDeteccoes = 7
    }

    public enum CameraFrameType
    {
        Rgb = 1,
        Heatmap = 2,
        RadarTopDown = 3,
        Segmentacao = 4,
        Debug = 5
    }
}
