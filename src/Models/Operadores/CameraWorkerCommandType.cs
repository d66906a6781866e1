/*
 * Integer command codes carried in worker messages, which the service casts from each message's
 * cmd field.
 */
using System.Reflection.Emit;
using OpenTK.Graphics.ES30;

namespace LanveVio.Models.Operadores
{
    public enum CameraWorkerCommandType
    {
        ScriptCarregado = 1,
        LogMessage = 2,
        ColetaConcluida = 3,
        ListaCamerasAtualizada = 4,
    }
}
