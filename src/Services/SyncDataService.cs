using LanveVio.Models;
using static LanveVio.Models.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;

namespace LanveVio.Services
{
    /// <summary>
    /// Bundles new operation images into one zip per operation, uploads it, and keeps a
    /// per-operation Sync.json recording which files were sent and whether the upload succeeded.
    /// </summary>
    public class SyncDataService
    {
        private static readonly string NomeArquivoSync = "Sync.json";

        /// <summary>
        /// Static flag guarding against overlapping runs; it is a plain bool, so two threads could
        /// both see false before either sets it.
        /// </summary>
        private static bool Sincronizando { get; set; } = false;
        /// <summary>
        /// Returns false when a run is already in progress or not in production; otherwise true,
        /// even when uploads fail.
        /// </summary>
        public static async Task<bool> SincronizarArquivosComServidor()
        {
            if (Sincronizando)
            {
                return false;
            }

            //Verificar se esta no modo producao
            if (!Variaveis.Producao)
            {
                return false;
            }

            // Set only after the early returns, so a skipped call never leaves the flag stuck at
            // true.
            Sincronizando = true;
            bool sucesso = true;

            //Verificar se não existe uma operação em andamento no momento
            if (!Variaveis.OperacaoEmAndamento.Iniciado && APIService.HasInternet && Directory.Exists(Variaveis.CaminhoOperacoes))
            {
                //Listar todas as operações disponíveis para sincronização
                List<string> Operacoes = Directory.GetDirectories(Variaveis.CaminhoOperacoes).ToList();

                // Takes the second '/' segment of each directory path, so this relies on
                // CaminhoOperacoes being a single relative folder joined with '/'; a
                // backslash-separated or deeper path yields a different or missing segment.
                foreach (string OperacaoID in Operacoes.Select(x => x.Split('/')[1]))
                {
                    //Instanciar o modelo que irá guardar o arquivo de sincronização
                    string pathArquivoSync = Path.Combine(Variaveis.CaminhoOperacoes, OperacaoID, NomeArquivoSync);
                    // Fresh model with empty lists, used and written out as-is when no Sync.json
                    // exists yet.
                    SyncDataModel SyncOperacao = new SyncDataModel
                    {
                        OperacaoID = OperacaoID,
                        Arquivos = [],
                        InicioSync = [],
                        FimSync = []
                    };

                    // Atualizar o arquivo de sincronização
                    SyncOperacao = AtualizarArquivoSync(SyncOperacao, true);

                    // Sincronizar os arquivos com o servidor
                    await SyncarArquivos(SyncOperacao);
                }
            }

            // Skipped if SyncarArquivos throws, which would leave every later call returning
            // false.
            Sincronizando = false;
            return sucesso;
        }
        /// <summary>
        /// Reads Sync.json when Leitura is true and the file exists; otherwise writes the model to
        /// it. A read of a missing file therefore creates it from the given model.
        /// </summary>
        private static SyncDataModel AtualizarArquivoSync(SyncDataModel SyncOperacao, bool Leitura)
        {
            string path = Path.Combine(SyncOperacao.Caminho, NomeArquivoSync);

            if (Leitura && File.Exists(path))
            {
                // Ler o conteúdo do arquivo
                string json = File.ReadAllText(path);
                // On malformed JSON the passed-in model is kept, so the operation is treated as
                // never synced.
                try
                {
                    // Desserializar o conteúdo para um objeto SyncDataModel
                    SyncOperacao = JsonConvert.DeserializeObject<SyncDataModel>(json);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Erro ao deserializar arquivo de sync: " + ex.Message);
                }
            }
            else
            {
                // Serializar o objeto SyncDataModel e salvar no arquivo
                string novoJson = JsonConvert.SerializeObject(SyncOperacao, Formatting.None);
                File.WriteAllText(path, novoJson);
            }

            return SyncOperacao;
        }
        /// <summary>
        /// Builds (source path, name inside the zip, zip folder) for every image not already sent
        /// with success according to Sync.json.
        /// </summary>
        private static List<(string FullName, string NomeImagem, string TipoImagem)> ListarArquivosParaSyncar(SyncDataModel SyncOperacao)
        {

            List<(string FullName, string NomeImagem, string TipoImagem)> arquivosParaSyncar = new();

            //Listar pastas de imagem do solo
            List<string> pastaImagensSolo = Directory.GetDirectories(SyncOperacao.Caminho).Where(x => Path.GetFileName(x).StartsWith(T_Code.Cam.ToString())).ToList();
            // Each ground camera folder's last character (its index) is appended to its file names,
            // so "a_rgb.jpeg" in "Cam1" becomes "a_rgb_1.jpeg"; this keeps same-named images from
            // different cameras apart in the zip.
            foreach (string pasta in pastaImagensSolo)
            {
                //Identificar o sufixo da pasta
                string sufixoImagem = $"_{pasta[pasta.Length - 1]}";

                //Listar as imagens da pasta
                List<string> imagens = Directory.GetFiles(pasta).Where(x => x.Contains("_rgb.jpeg")).ToList();

                foreach (string imagem in imagens)
                {
                    string extensao = Path.GetExtension(imagem);
                    // Replace strips every occurrence of the extension text, not only the trailing
                    // one.
                    string nomeImagem = Path.GetFileName(imagem).Replace(extensao, "") + sufixoImagem + extensao;

                    //Instanciar o model da nova imagem
                    arquivosParaSyncar.Add((imagem, nomeImagem, "solo"));
                }
            }

            //Listar imagens do trabalho realizado pelo tratorista
            // The path camera's frames; a run logged without the Sen module has no such folder.
            string pastaTrabalho = Path.Combine(SyncOperacao.Caminho, T_Code.Snr.ToString());
            List<string> imagensTrabalho = Directory.Exists(pastaTrabalho) ? Directory.GetFiles(pastaTrabalho).Where(x => x.Contains("rgb")).ToList() : new List<string>();
            foreach (string arquivo in imagensTrabalho)
            {
                string nomeImagem = Path.GetFileName(arquivo);

                //Instanciar o model da nova imagem
                arquivosParaSyncar.Add((arquivo, nomeImagem, "caminho"));
            }

            // Compares full source paths against recorded names: a file sent with success is not
            // offered again, a failed one goes in the next attempt.
            arquivosParaSyncar = arquivosParaSyncar.Where(x => !SyncOperacao.Arquivos.Any(a => a.Nome == x.FullName && a.Sucesso)).ToList();

            return arquivosParaSyncar;
        }
        /// <summary>
        /// Records start and end times, uploads pending files as one zip, marks their result, and
        /// saves Sync.json even when nothing was pending.
        /// </summary>
        private static async Task<bool> SyncarArquivos(SyncDataModel SyncOperacao)
        {
            // Verificar se a operação já foi sincronizada
            if (SyncOperacao.Sucesso)
            {
                return true;
            }

            // Each attempt appends a start time, so InicioSync and FimSync grow one entry per run.
            SyncOperacao.InicioSync.Add(DateTime.Now);

            List<(string FullName, string NomeImagem, string TipoImagem)> arquivosParaSyncar = ListarArquivosParaSyncar(SyncOperacao);
            // New files are recorded before the upload, once each: a failed file sent again keeps
            // its record.
            SyncOperacao.Arquivos.AddRange(arquivosParaSyncar.Where(x => !SyncOperacao.Arquivos.Any(a => a.Nome == x.FullName)).Select(x => new SyncDataArquivoModel()
            {
                Nome = x.FullName,
                Sucesso = false,
                Syncado = false,
            }).ToList());

            if (arquivosParaSyncar.Any())
            {
                // Compactar os arquivos para enviar
                byte[] arquivoCompactado = CompactarArquivos(arquivosParaSyncar);

                // Preparar o FormContent
                Dictionary<string, string> body = new Dictionary<string, string>() {
                    { "operacaoId", SyncOperacao.OperacaoID }
                };

                // Enviar para o servidor
                Dictionary<string, byte[]> files = new Dictionary<string, byte[]>
                {
                    { "imagens.zip", arquivoCompactado }
                };
                // One call covers every new file; its single success flag is applied to all of
                // them.
                var (sucesso, response) = await APIService.PostAsync("uploadTrainFiles", body, files);

                // Registrar o status de sincronização nos arquivos sincronizados
                foreach (var arquivoSync in SyncOperacao.Arquivos.Where(x => !x.Sucesso))
                {
                    // Updates every record not yet successful: the failed ones of earlier attempts
                    // were in this zip too.
                    arquivoSync.Syncado = true;
                    arquivoSync.Sucesso = sucesso;
                    arquivoSync.SyncadoEm = DateTime.Now;
                }
            }

            SyncOperacao.FimSync.Add(DateTime.Now);

            AtualizarArquivoSync(SyncOperacao, false);

            return SyncOperacao.Completo;
        }

        /// <summary>
        /// Whole archive is built in memory, so its size is bounded by available RAM.
        /// </summary>
        private static byte[] CompactarArquivos(List<(string FullName, string NomeImagem, string TipoImagem)> arquivosParaSyncar)
        {
            using (var memoryStream = new MemoryStream())
            {
                // leaveOpen true keeps memoryStream usable after the archive is disposed;
                // disposing the archive first is what writes the central directory before ToArray.
                using (var archive = new ZipArchive(memoryStream, ZipArchiveMode.Create, true))
                {
                    foreach (var (FullName, NomeImagem, TipoImagem) in arquivosParaSyncar)
                    {
                        //Definir caminho no zip
                        string entryPath = Path.Combine(TipoImagem, NomeImagem);

                        //Criar entrada
                        var entry = archive.CreateEntry(entryPath, CompressionLevel.Optimal);
                        // FileMode.Open with default sharing fails if another process holds the
                        // image for writing; the exception aborts the whole sync run.
                        using (var entryStream = entry.Open())
                        using (var fileStream = new FileStream(FullName, FileMode.Open))
                        {
                            fileStream.CopyTo(entryStream);
                        }
                    }
                }

                return memoryStream.ToArray();
            }
        }
    }
}
