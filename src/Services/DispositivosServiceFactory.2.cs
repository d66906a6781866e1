/*
 * Builds a device service for a device type code by choosing the model type that parameterises
 * DispositivosService, then filling in the code, name and description. A new instance is created
 * on every call.
 */
using System;
using LanveVio.Comum;
using LanveVio.Models.Enums;

namespace LanveVio.Services
{
    public static class DispositivosServiceFactory
    {
        public static IDispositivosService CreateDispositivoService(T_Code tipoDispositivo, string nome, string descricao)
        {
            switch (tipoDispositivo)
            {
                // The branches differ only in the model type argument; the initialiser fields are
                // the same.
                case T_Code.Sen:
                    return new DispositivosService<Models.Modules.SensoriamentoModel>
                    {
                        Dispositivo = tipoDispositivo,
                        _Nome = nome,
                        _Descricao = descricao
                    };

                case T_Code.Atu:
                    return new DispositivosService<Models.Modules.AtuadorModel>
                    {
                        Dispositivo = tipoDispositivo,
                        _Nome = nome,
                        _Descricao = descricao
                    };

                case T_Code.Mvd:
                    return new DispositivosService<Models.Modules.MovimentacaoUnificadaModel>
                    {
                        Dispositivo = tipoDispositivo,
                        _Nome = nome,
                        _Descricao = descricao
                    };

                default:
                    // Any code other than Sen, Atu or Mvd throws ArgumentException.
                    throw new ArgumentException("Tipo de dispositivo não reconhecido.");
            }
        }
    }
}
