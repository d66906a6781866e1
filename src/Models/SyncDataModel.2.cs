using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LanveVio.Models {
    /// <summary>
    /// Representa a estrutura principal de sincronização de dados locais para um servidor remoto.
    /// </summary>
    public class SyncDataModel {
        /// <summary>
        /// ID da operação em andamento
        /// </summary>
        public string OperacaoID {
            get; set;
        }

        /// <summary>
        /// Caminho completo da pasta da operação em andamento
        /// </summary>
        public string Caminho {
            get {
                // This is recomputed on every read. A null OperacaoID makes Path.Combine throw.
                return Path.Combine(Variaveis.CaminhoOperacoes, OperacaoID);
            }
        }

        /// <summary>
        /// Momentos em que a sincronização começou
        /// </summary>
        public List<DateTime> InicioSync {
            get; set;
        }

        /// <summary>
        /// Momentos em que a sincronização terminou
        /// </summary>
        public List<DateTime> FimSync {
            get; set;
        }

        /// <summary>
        /// Avalia se todos os arquivos foram sincronizados.
        /// </summary>
        public bool Completo {
            get {
                // An empty file list counts as not complete, so a sync with no files never reports
                // done. A null Arquivos throws from Any.
                return Arquivos.Any() && Arquivos.All(x => x.Syncado == true);
            }
        }

        /// <summary>
        /// Avalia se todos os arquivos foram sincronizados com sucesso.
        /// </summary>
        public bool Sucesso {
            get {
                // This is stricter than Completo, because every file must also be marked Sucesso.
                // It is likewise false for an empty list and throws on null.
                return Arquivos.Any() && Arquivos.All(x => x.Syncado == true && x.Sucesso == true);
            }
        }

        /// <summary>
        /// Obtém ou define os arquivos locais que fazem parte da sincronização.
        /// </summary>
        public List<SyncDataArquivoModel> Arquivos {
            get; set;
        }
    }

    /// <summary>
    /// Representa os dados de um arquivo individual a ser sincronizado.
    /// </summary>
    public class SyncDataArquivoModel {
        /// <summary>
        /// Obtém ou define o nome do arquivo.
        /// </summary>
        public string Nome {
            get; set;
        }

        /// <summary>
        /// Obtém ou define se o arquivo foi sincronizado.
        /// </summary>
        public bool Syncado {
            // Syncado records that an attempt finished. Sucesso records its outcome. Both are
            // needed for SyncDataModel.Sucesso.
            get; set;
        }

        /// <summary>
        /// Obtém ou define se a sincronização foi concluída com sucesso.
        /// </summary>
        public bool Sucesso {
            get; set;
        }

        /// <summary>
        /// Obtém ou define a data em que o arquivo foi sincronizado.
        /// </summary>
        public DateTime? SyncadoEm {
            // This is null until the file has been synced.
            get; set;
        }
    }
}
