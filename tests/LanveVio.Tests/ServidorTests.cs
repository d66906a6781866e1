using LanveVio.Comum;
using LanveVio.Models;
using LanveVio.Models.Modules;
using LanveVio.Services;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using static LanveVio.Models.Enums;

namespace LanveVio.Tests
{
    /// <summary>
    /// Versionamento de arquivos e envio de imagens de treino contra o substituto do servidor
    /// (stubs/servidor.py, que stubs/standins inicia), pelas chamadas que a verificação de rotina
    /// da varredura faz, numa versão de produção.
    /// </summary>
    public class ServidorTests
    {
        /// <summary>
        /// A lista do servidor traz os parâmetros do Atu numa versão nova (1_1, densidade do
        /// herbicida 1,25): o arquivo é baixado para a pasta de parâmetros e o módulo o relê.
        /// </summary>
        [Fact]
        public async Task VersaoNovaDoServidorEBaixadaELida()
        {
            OperacaoTests.PrepararModulos();
            var novo = Path.Combine(Variaveis.CaminhoParametros, "parametersAtu-1_1.par");
            File.Delete(novo);

            await PythonTests.AtualizarArquivosEmProducao();

            Assert.Equal("Arquivos atualizados!", VersionamentoService.ResultadoAtualizacao);
            Assert.Equal(Path.GetFullPath(novo), Path.GetFullPath(VersionamentoService.ArquivoParametros(T_Code.Atu).CaminhoCompleto));
            Assert.True(File.Exists(novo));
            Assert.False(File.Exists(Path.Combine(Variaveis.CaminhoParametros, "parametersAtu-1_0.par")));
            var atu = (DispositivosService<AtuadorModel>)Variaveis.DispositivosConectados.First(x => x.Dispositivo == T_Code.Atu);
            Assert.Equal(1.25, atu.Dados.DensidadeHerbicida);
        }

        /// <summary>
        /// Com o servidor fora do ar, os downloads forçados falham, os arquivos ficam como estavam
        /// e o estado diz que o equipamento está desconectado.
        /// </summary>
        [Fact]
        public async Task ServidorParadoDeixaOsArquivosComoEstavam()
        {
            OperacaoTests.PrepararModulos();
            var arquivos = new[] { VersionamentoService.ArquivoParametros(T_Code.Atu), VersionamentoService.ArquivoModelo3D("obj") }.Select(x => x.CaminhoCompleto).ToList();
            var antes = arquivos.Select(File.ReadAllText).ToList();
            Bancada.Enviar("servidor", "parar");
            try
            {
                Assert.True(await Bancada.Esperar(() => !APIService.HasInternet));
                VersionamentoService.ForcarDownloadArquivos = true;

                await PythonTests.AtualizarArquivosEmProducao();

                Assert.Equal("Equipamento desconectado!", VersionamentoService.ResultadoAtualizacao);
                Assert.Equal(antes, arquivos.Select(File.ReadAllText));
            }
            finally
            {
                VersionamentoService.ForcarDownloadArquivos = false;
                Bancada.Enviar("servidor", "iniciar");
                Assert.True(await Bancada.Esperar(() => APIService.HasInternet));
            }
        }

        /// <summary>
        /// Uma operação terminada com duas imagens de câmeras de solo e um quadro rgb do Knt: o
        /// servidor recebe exatamente essas imagens, no zip, sob o id da operação.
        /// </summary>
        [Fact]
        public async Task ImagensDeUmaOperacaoSaoEnviadasAoServidor()
        {
            OperacaoTests.PrepararModulos();
            var id = "sync_" + DateTime.Now.ToString("dd_MM_yyyy_HH_mm_ss_fff");
            var imagens = new Dictionary<string, string>
            {
                ["Cam_Solo_1/12.jpg"] = "solo/12_1.jpg",
                ["Cam_Solo_2/12.jpg"] = "solo/12_2.jpg",
                ["Knt/12_rgb.jpg"] = "caminho/12_rgb.jpg",
            };
            foreach (var imagem in imagens.Keys)
            {
                var caminho = Path.Combine(Variaveis.CaminhoOperacoes, id, imagem);
                Directory.CreateDirectory(Path.GetDirectoryName(caminho));
                File.WriteAllText(caminho, "imagem " + imagem);
            }
            var recebido = Path.Combine(Bancada.Pasta, "servidor", id, "imagens.zip");
            bool Enviadas()
            {
                try { return JObject.Parse(File.ReadAllText(Path.Combine(Variaveis.CaminhoOperacoes, id, "Sync.json")))["Arquivos"].Count(x => (bool)x["Sucesso"]) == imagens.Count; }
                catch (Exception ex) when (ex is IOException || ex is Newtonsoft.Json.JsonException) { return false; }
            }
            var producao = Variaveis.Producao;
            Variaveis.Producao = true;
            try
            {
                await SyncDataService.SincronizarArquivosComServidor();
                // Uma verificação de rotina pode estar sincronizando ao mesmo tempo: o envio é dela.
                Assert.True(await Bancada.Esperar(Enviadas));
            }
            finally { Variaveis.Producao = producao; }

            using (var zip = ZipFile.OpenRead(recebido))
            {
                Assert.Equal(imagens.Values.OrderBy(x => x), zip.Entries.Select(x => x.FullName).OrderBy(x => x));
                foreach (var imagem in imagens)
                    using (var r = new StreamReader(zip.GetEntry(imagem.Value).Open()))
                        Assert.Equal("imagem " + imagem.Key, r.ReadToEnd());
            }
        }
    }
}
