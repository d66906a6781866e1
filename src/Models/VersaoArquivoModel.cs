using Newtonsoft.Json;
using System.IO;
using static LanveVio.Models.Enums;

namespace LanveVio.Models
{
    /// <summary>
    /// One versioned file of the version list (.vsf): where it lives locally and the name it is
    /// downloaded by.
    /// </summary>
    public class VersaoArquivoModel
    {
        public int id { get; set; }
        public string Arquivo { get; set; }
        public bool Atualizado { get; set; }
        public string Diretorio { get; set; }
        public string Extensao { get; set; }
        public string Versao { get; set; }
        public string ArquivoDownload { get; set; }
        public TipoArquivoVersionado TipoArquivo { get; set; }

        // The three values below are derived, so they are not written to the .vsf file.

        /// <summary>
        /// Local name carries the version, e.g. "model-1_1.blob", so a new version is downloaded
        /// beside the old one and the old one is cleaned up afterwards.
        /// </summary>
        [JsonIgnore]
        public string NomeArquivoLocal => $"{Arquivo}-{Versao}{Extensao}";

        [JsonIgnore]
        public string CaminhoCompleto => Path.Combine(Diretorio, NomeArquivoLocal);

        [JsonIgnore]
        public bool ArquivoAtualizado => File.Exists(CaminhoCompleto);
    }
}
