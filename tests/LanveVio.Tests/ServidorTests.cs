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
        /// Num começo novo (sem a lista de versões), fora da produção, o programa baixa do servidor
        /// cada arquivo da lista dele: o progresso da atualização chega ao fim.
        /// </summary>
        [Fact]
        public async Task ArquivosDaListaDoProgramaSaoTodosBaixados()
        {
            OperacaoTests.PrepararModulos();
            Assert.True(await Bancada.Esperar(() => !VersionamentoService.AtualizandoArquivos));
            File.Delete(Path.Combine(Variaveis.CaminhoParametros, "version_files.vsf"));
            VersionamentoService.ForcarDownloadArquivos = true;
            try { await VersionamentoService.AtualizarArquivoVersionamento(true); }
            finally { VersionamentoService.ForcarDownloadArquivos = false; }
            Assert.Equal(100, VersionamentoService.ProgressoAtualizacao, 1);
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
        /// Uma execução do programa, com as fotos que a simulação visual deu aos workers: o
        /// servidor recebe, no zip e sob o id da operação, os quadros rgb que ela gravou, os da
        /// câmera de solo em solo/ (com o índice dela) e os da câmera do caminho em caminho/. Um
        /// envio que o servidor recusou vai de novo no seguinte.
        /// </summary>
        [Fact]
        public async Task ImagensDeUmaOperacaoSaoEnviadasAoServidor()
        {
            OperacaoTests.PrepararModulos();
            TelasTests.NaUI(() => PythonTests.MandarFotoPelaSimulacao());
            TelasTests.NaUI(() => TelasTests.CarregarOperacaoLiberada(ModoOperacao.Manual));
            var op = Variaveis.OperacaoEmAndamento;
            string pasta = null;
            IEnumerable<string> Quadros(string camera) => Directory.Exists(Path.Combine(pasta, camera)) ? Directory.GetFiles(Path.Combine(pasta, camera), "*_rgb.jpeg").Select(Path.GetFileName) : new string[0];
            try
            {
                await op.IniciarOperacao();
                pasta = Path.Combine(Variaveis.CaminhoOperacoes, op.ID);
                Assert.True(await Bancada.Esperar(() => Quadros("Cam0").Count() >= 2 && Quadros("Snr").Count() >= 2));
            }
            finally { await op.FinalizarOperacao(); }
            await Task.Delay(1000);
            var id = op.ID;
            var imagens = Directory.GetDirectories(pasta, "Cam*").Select(Path.GetFileName)
                .SelectMany(cam => Quadros(cam).Select(x => (cam + "/" + x, "solo/" + x.Replace(".jpeg", "_" + cam.Substring(3) + ".jpeg"))))
                .Concat(Quadros("Snr").Select(x => ("Snr/" + x, "caminho/" + x))).ToDictionary(x => x.Item1, x => x.Item2);
            var recebido = Path.Combine(Bancada.Pasta, "servidor", id, "imagens.zip");
            JToken[] Registros()
            {
                try { return JObject.Parse(File.ReadAllText(Path.Combine(Variaveis.CaminhoOperacoes, id, "Sync.json")))["Arquivos"].ToArray(); }
                catch (Exception ex) when (ex is IOException || ex is Newtonsoft.Json.JsonException) { return new JToken[0]; }
            }
            // Cada imagem uma vez no registro, com o resultado dado.
            bool Registradas(bool sucesso) => Registros().Length == imagens.Count && Registros().All(x => (bool)x["Syncado"] && (bool)x["Sucesso"] == sucesso);
            var log = Bancada.Log("servidor").Length;
            Bancada.Enviar("servidor", "recusar");
            Assert.True(await Bancada.Esperar(() => Bancada.Log("servidor").Substring(log).Contains("recusando envios")));
            var producao = Variaveis.Producao;
            Variaveis.Producao = true;
            try
            {
                // O servidor recusa o envio: as imagens ficam registradas como falhas.
                await SyncDataService.SincronizarArquivosComServidor();
                // Uma verificação de rotina pode estar sincronizando ao mesmo tempo: o envio é dela.
                Assert.True(await Bancada.Esperar(() => Registradas(false)));
                Assert.False(File.Exists(recebido));
                // De volta, o envio seguinte leva as que falharam.
                Bancada.Enviar("servidor", "iniciar");
                await SyncDataService.SincronizarArquivosComServidor();
                Assert.True(await Bancada.Esperar(() => Registradas(true)));
            }
            finally
            {
                Variaveis.Producao = producao;
                Bancada.Enviar("servidor", "iniciar");
            }

            using (var zip = ZipFile.OpenRead(recebido))
            {
                Assert.Equal(imagens.Values.OrderBy(x => x), zip.Entries.Select(x => x.FullName).OrderBy(x => x));
                foreach (var imagem in imagens)
                    using (var r = new MemoryStream())
                    {
                        zip.GetEntry(imagem.Value).Open().CopyTo(r);
                        Assert.Equal(File.ReadAllBytes(Path.Combine(pasta, imagem.Key)), r.ToArray());
                    }
            }
        }
    }
}
