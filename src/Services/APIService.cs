/*
 * Talks to the file server over HTTP through one shared HttpClient and builds every URL from
 * EnderecoServidor. HasInternet probes the server with a raw TCP connection. DownloadFileAsync
 * streams a file to disk through a temporary file, and PostAsync sends multipart forms. Both async
 * methods catch their own exceptions, log them to the console and report failure through their
 * return values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace LanveVio.Services
{
    /// <summary>
    /// Comunicação HTTP com o servidor de arquivos (versionamento e envio de imagens de treino).
    /// </summary>
    public class APIService
    {
        public static string EnderecoServidor { get; set; } = "http://127.0.0.1:8000";
        /// <summary>
        /// Shared by both request methods so connections are reused; it has no base address set, so
        /// each call passes a full URL.
        /// </summary>
        private static readonly HttpClient _client = new HttpClient();

        /// <summary>
        /// Verdadeiro quando o servidor aceita conexão TCP em até 1 segundo.
        /// </summary>
        public static bool HasInternet
        {
            get
            {
                try
                {
                    Uri uri = new Uri(EnderecoServidor);
                    using (TcpClient cliente = new TcpClient())
                    {
                        Task conexao = cliente.ConnectAsync(uri.Host, uri.Port);
                        // Wait returns false when the connection has not finished within 1000 ms;
                        // a refused connection or a malformed address throws instead, and the
                        // catch turns that into false as well.
                        return conexao.Wait(1000) && cliente.Connected;
                    }
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Baixa um arquivo do servidor para o caminho local, informando o progresso (0 a 100).
        /// </summary>
        public static async Task<bool> DownloadFileAsync(string arquivo, string caminhoLocal, Action<double> progresso)
        {
            // Data is written to a sibling file first, so a failed or partial download never
            // replaces an existing file at caminhoLocal.
            string temporario = caminhoLocal + ".download";
            try
            {
                // ResponseHeadersRead returns as soon as the headers arrive, so the body is
                // streamed to disk rather than buffered in memory; the file name is escaped into
                // one path segment.
                using (HttpResponseMessage resposta = await _client.GetAsync($"{EnderecoServidor.TrimEnd('/')}/download/{Uri.EscapeDataString(arquivo)}", HttpCompletionOption.ResponseHeadersRead))
                {
                    if (!resposta.IsSuccessStatusCode)
                    {
                        Console.WriteLine($"Erro ao baixar {arquivo}: {(int)resposta.StatusCode} {resposta.ReasonPhrase}");
                        return false;
                    }

                    long? total = resposta.Content.Headers.ContentLength;
                    using (Stream origem = await resposta.Content.ReadAsStreamAsync())
                    using (FileStream destino = new FileStream(temporario, FileMode.Create, FileAccess.Write))
                    {
                        byte[] buffer = new byte[81920];
                        long lidos = 0;
                        int n;
                        while ((n = await origem.ReadAsync(buffer, 0, buffer.Length)) > 0)
                        {
                            await destino.WriteAsync(buffer, 0, n);
                            lidos += n;
                            // Progress is reported only when the server sent a positive
                            // Content-Length; for example, after 40960 of 81920 bytes it reports
                            // 50.
                            if (total > 0)
                                progresso?.Invoke(lidos * 100.0 / total.Value);
                        }
                    }
                }

                // File.Move does not overwrite, so the old file is removed first. The final 100 is
                // reported even when no length was known.
                if (File.Exists(caminhoLocal))
                    File.Delete(caminhoLocal);
                File.Move(temporario, caminhoLocal);
                progresso?.Invoke(100);
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Erro ao baixar {arquivo}: " + ex.Message);
                // The partial temporary file is removed, so the next attempt starts from nothing.
                if (File.Exists(temporario))
                    File.Delete(temporario);
                return false;
            }
        }

        /// <summary>
        /// Envia um formulário multipart (campos e arquivos) para o endpoint informado.
        /// </summary>
        public static async Task<(bool sucesso, string response)> PostAsync(string endpoint, Dictionary<string, string> body, Dictionary<string, byte[]> files)
        {
            try
            {
                using (MultipartFormDataContent conteudo = new MultipartFormDataContent())
                {
                    // Null dictionaries count as empty, and null field values are sent as empty
                    // strings.
                    foreach (var campo in body ?? new Dictionary<string, string>())
                        conteudo.Add(new StringContent(campo.Value ?? ""), campo.Key);

                    foreach (var arquivo in files ?? new Dictionary<string, byte[]>())
                        conteudo.Add(new ByteArrayContent(arquivo.Value), "files", arquivo.Key);

                    using (HttpResponseMessage resposta = await _client.PostAsync($"{EnderecoServidor.TrimEnd('/')}/{endpoint}", conteudo))
                    {
                        string texto = await resposta.Content.ReadAsStringAsync();
                        // The body is returned even with an error status, so callers can show the
                        // server's message; a thrown exception returns its message instead.
                        return (resposta.IsSuccessStatusCode, texto);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Erro ao enviar para {endpoint}: " + ex.Message);
                return (false, ex.Message);
            }
        }
    }
}
