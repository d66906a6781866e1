/*
 * Describes one detected device: its T_Code, module id, address, version and health. Tipo derives
 * the connection kind from Endereco by substring, and Conectado is simply the inverse of Erro.
 * AtualizarDados refreshes Status, Saude and Erros from this device's entry in
 * HealthWorkerService.ModulosSaude.
 */
using LanveVio.Models.Operadores;
using LanveVio.Services.Operadores;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanveVio.Models
{
    using static Enums;

    public class DispositivosModel
    {

    }

    public class DispositivoDetalhesModel
    {
        public T_Code Dispositivo { get; set; }
        public string Mod_ID { get; set; }
        public string? Endereco { get; set; }
        public string Versao { get; set; }

        /// <summary>
        /// Checks run in order and the first match wins, so an address containing both "USB" and
        /// "COM" is USB, and one containing a dot and "CAN" is Ethernet. A null or empty address
        /// gives Desconhecido.
        /// </summary>
        public TipoConexao Tipo
        {
            get
            {
                if (string.IsNullOrEmpty(Endereco)) return TipoConexao.Desconhecido;
                else if (Endereco.Contains("USB")) return TipoConexao.USB;
                else if (Endereco.Contains("COM")) return TipoConexao.PortaCOM;
                else if (Endereco.Contains(".")) return TipoConexao.Ethernet;
                else if (Endereco.Contains("CAN")) return TipoConexao.CAN;
                else return TipoConexao.Desconhecido;
            }
        }

        public StatusModulo Status { get; set; }

        public double Saude { get; set; }
        public string? Erros { get; set; }
        /// <summary>
        /// Set when the device was found but failed to start; such a device does not count as connected.
        /// </summary>
        public bool Erro { get; set; }
        public bool Conectado => !Erro;

        public int VelocidadeBarramento { get; set; }

        public int Latencia { get; set; }

        public void AtualizarDados()
        {
            // Each of these lines searches ModulosSaude again for the first entry whose modulo
            // equals Dispositivo. With no such entry, Status becomes Desconectado, Saude 0 and
            // Erros an empty string.
            Status = HealthWorkerService.ModulosSaude.FirstOrDefault(x => x.modulo == Dispositivo)?.status ?? StatusModulo.Desconectado;
            Saude = HealthWorkerService.ModulosSaude.FirstOrDefault(x => x.modulo == Dispositivo)?.saude ?? 0;

            List<string> motivos = HealthWorkerService.ModulosSaude.FirstOrDefault(x => x.modulo == Dispositivo)?.motivos ?? new List<string>();
            IEnumerable<string>? condicoesNegativas = HealthWorkerService.ModulosSaude.FirstOrDefault(x => x.modulo == Dispositivo)?.condicoes_operacionais?.Select(x => x.descricao) ?? new List<string>();

            var motivosString = string.Join(", ", motivos);
            var condicoesNegativasString = string.Join(", ", condicoesNegativas);

            // The ", " joiner appears only when both parts are non-empty. For example, motivos a
            // and b with one condition c give "a, b, c", while only c gives "c".
            Erros = motivosString + (motivos.Any() && condicoesNegativas.Any() ? ", " : "") + condicoesNegativasString;
        }

        public DateTime CriadoEm { get; set; } = DateTime.Now;
    }

    
}
