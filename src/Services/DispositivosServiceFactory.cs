/*
 * Creates the service object for a device type, choosing the model type from the T_Code and
 * copying the given name and description into the new object.
 */
using LanveVio.Comum;
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;

namespace LanveVio.Services
{
    public static class DispositivosServiceFactory
    {
        public static IDispositivosService CreateDispositivoService(T_Code tipoDispositivo, string nome, string descricao)
        {
            // Only Sen, Atu and Mvd are handled. Any other code throws ArgumentException, so
            // callers must pass one of these three.
            switch (tipoDispositivo)
            {
                case T_Code.Sen:
                    return new DispositivosService<SensoriamentoModel>() { Dispositivo = tipoDispositivo, _Nome = nome, _Descricao = descricao} ;
                case T_Code.Atu:
                    return new DispositivosService<AtuadorModel>() { Dispositivo = tipoDispositivo, _Nome = nome, _Descricao = descricao };
                case T_Code.Mvd:
                    return new DispositivosService<MovimentacaoUnificadaModel>() { Dispositivo = tipoDispositivo, _Nome = nome, _Descricao = descricao };
                default:
                    throw new System.ArgumentException("Tipo de dispositivo não reconhecido.");
            }
        }
    }
}
