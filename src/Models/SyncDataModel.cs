/*
 * Records one operation's sync: start and end times plus per-file flags that roll up into
 * completion and success.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanveVio.Models
{
    public class SyncDataModel
    {
        public string OperacaoID { get; set; }

        public string Caminho => System.IO.Path.Combine(Variaveis.CaminhoOperacoes, OperacaoID);

        public List<DateTime> InicioSync { get; set; }

        public List<DateTime> FimSync { get; set; }

        /// <summary>
        /// False for an empty file list, so an operation with no files never counts as complete.
        /// </summary>
        public bool Completo => Arquivos.Any() && Arquivos.All(x => x.Syncado);

        /// <summary>
        /// Also needs each file's Sucesso flag.
        /// </summary>
        public bool Sucesso => Arquivos.Any() && Arquivos.All(x => x.Syncado && x.Sucesso);

        public List<SyncDataArquivoModel> Arquivos { get; set; }
    }

    public class SyncDataArquivoModel
    {
        public string Nome { get; set; }

        public bool Syncado { get; set; }

        public bool Sucesso { get; set; }

        public DateTime? SyncadoEm { get; set; }
    }
}
