/*
 * Describes one known device: its code, module id, address, version and creation time. Connection
 * type is derived from the address text. Status, health and errors are looked up in
 * HealthWorkerService.ModulosSaude on every read, so they reflect that list at the moment of
 * reading. Each of those three properties searches the list separately.
 */
using LanveVio.Services.Operadores;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using System;
using System.Collections.Generic;
using System.Linq;
using static LanveVio.Models.Enums;

namespace LanveVio.Models
{
    public class DispositivosModel
    {
    }

    public class DispositivoDetalhesModel
    {
        public T_Code Dispositivo { get; set; }   
        public string Mod_ID { get; set; }          
        public string Endereco { get; set; }        
        public string Versao { get; set; }
        /// <summary>
        /// Tests run in order and the first match wins, using case-sensitive Contains. "USB" is
        /// checked before "COM", and "." before "CAN", so an address holding both "COM" and "." is
        /// PortaCOM. A null Endereco throws.
        /// </summary>
        public TipoConexao Tipo { get
            {
                if (Endereco.Contains("USB"))
                {
                    return TipoConexao.USB;
                }
                else if(Endereco.Contains("COM"))
                {
                    return TipoConexao.PortaCOM;
                }
                else if(Endereco.Contains("."))
                {
                    return TipoConexao.Ethernet;
                }
                else if(Endereco.Contains("CAN"))
                {
                    return TipoConexao.CAN;
                }
                else
                {
                    return TipoConexao.Desconhecido;
                }
                
            } }
        public StatusModulo Status { get
            {
                // Takes the first entry whose modulo equals Dispositivo; duplicate entries after
                // it are ignored.
                var modulo = HealthWorkerService.ModulosSaude.FirstOrDefault(x => x.modulo == this.Dispositivo);
                if (modulo is not null)
                {
                    return modulo.status;
                }
                else
                {
                    // No matching entry means the device counts as disconnected.
                    return StatusModulo.Desconectado;
                }
            } }
        public double Saude { get
            {
                var modulo = HealthWorkerService.ModulosSaude.FirstOrDefault(x => x.modulo == this.Dispositivo);
                if (modulo is not null)
                {
                    return modulo.saude;
                }
                else
                {
                    // Health reads 0 when no matching entry exists.
                    return 0;
                }
            } }
        public string Erros { get
            {
                var modulo = HealthWorkerService.ModulosSaude.FirstOrDefault(x => x.modulo == this.Dispositivo);
                if (modulo is not null)
                {
                    // Null motivos becomes an empty list, giving an empty string; motivos
                    // ["a","b"] gives "a, b".
                    var motivos = modulo.motivos ?? new List<string>();
                    return string.Join(", ", motivos);
                }
                else
                {
                    return String.Empty;
                }
            } }
        /// <summary>
        /// Set to local time when the object is constructed.
        /// </summary>
        public DateTime CriadoEm { get; set; } = DateTime.Now;
    }
}
