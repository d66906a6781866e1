using AForge.Video.DirectShow;
using LanveVio.Forms;
using LanveVio.Forms.Sensoriamento;
using LanveVio.Models;
using LanveVio.Services;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using static LanveVio.Models.Enums;

namespace LanveVio.Tests
{
    /// <summary>
    /// O teste de câmera (frmSenCamera, botão "Câmera" da janela principal): "Iniciar" roda o
    /// detector de ruas (substituto stubs/camera_caminho.py, servido como arquivo versionado) para a
    /// câmera escolhida, e a tela lista um sob o outro os objetos do último quadro que ele publica.
    /// </summary>
    public class CameraTests
    {
        [Fact]
        public async Task IniciarListaOsObjetosDoUltimoQuadroDaCameraEscolhida()
        {
            OperacaoTests.PrepararModulos();
            Assert.True(await Bancada.Esperar(() => VersionamentoService.ArquivoScript(TipoArquivoVersionado.Script_StreetDetector)?.ArquivoAtualizado == true));
            // Os objetos que o substituto põe em cada quadro.
            var arquivo = Path.Combine(Bancada.Pasta, "camera_caminho.json");
            void Objetos(params string[] descricoes) => File.WriteAllText(arquivo, JsonConvert.SerializeObject(
                descricoes.Select((d, i) => new CameraCoordenadasObjetoModel { id = i + 1, descricao = d, x = 100 * i, y = 50, altura = 30, largura = 40, confianca = 0.9 })));
            Form tela = null;
            Control leituras = null;
            void Iniciar()
            {
                tela = TelasTests.Abrir(typeof(frmSenCamera), () => TelasTests.Botao(frmInstancial.frmPrincipal, "btnTela6").PerformClick());
                leituras = tela.Controls.Find("pnlLeituras", true).Single();
                var cameras = tela.Controls.Find("cmbCameras", true).OfType<ComboBox>().Single();
                TelasTests.Botao(tela, "btnSalvar").PerformClick();
                cameras.SelectedItem = cameras.Items.Cast<string>().Single(x => x.EndsWith(" - Câmera de teste"));
                TelasTests.Botao(tela, "btnSalvar").PerformClick();
                TelasTests.Botao(tela, "btnIniciar").PerformClick();
            }
            // Os objetos listados, de cima para baixo, cada um numa altura.
            bool Lista(params string[] descricoes)
            {
                var itens = leituras.Controls.Cast<Control>().OrderBy(c => c.Top).ToList();
                return itens.Count == descricoes.Length && itens.Select(c => c.Top).Distinct().Count() == itens.Count
                    && itens.Zip(descricoes, (c, d) => c.Text.Contains(" - " + d + ":")).All(x => x);
            }

            FilterInfoCollection.AttachDevice("Câmera de teste", "/dev/video-teste");
            try
            {
                TelasTests.NaUI(() =>
                {
                    Objetos("rua", "planta");
                    Iniciar();
                    Assert.True(TelasTests.Ate(() => Lista("rua", "planta")));
                    Objetos("erva");
                    Assert.True(TelasTests.Ate(() => Lista("erva")));
                    TelasTests.Fechar(tela);

                    // De novo, sem objetos: o quadro com a erva, recebido antes deste início, não aparece.
                    File.Delete(arquivo);
                    Iniciar();
                    for (var fim = DateTime.Now.AddSeconds(1); DateTime.Now < fim; TelasTests.Rodar(50))
                        Assert.Empty(leituras.Controls);
                    Objetos("planta");
                    Assert.True(TelasTests.Ate(() => Lista("planta")));
                    TelasTests.Fechar(tela);
                });
            }
            finally
            {
                FilterInfoCollection.DetachDevice("/dev/video-teste");
                File.Delete(arquivo);
            }
        }
    }
}
