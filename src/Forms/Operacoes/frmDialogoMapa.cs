using LanveVio.Models;
using LanveVio.Services;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace LanveVio.Forms.Operacoes
{
    /// <summary>
    /// Pré-visualização do mapa da operação escolhida em frmInicioOperacao. O mapa é carregado em
    /// pnlMapa por OperacaoModel.CarregarParametrizacaoOperacao; daqui a operação também é iniciada.
    /// </summary>
    public class frmDialogoMapa : Form
    {
        public Panel pnlMapa;
        public Label lblMapaCarregado;

        public frmDialogoMapa()
        {
            this.Text = "Mapa da Operação";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Size = new Size(900, 650);

            pnlMapa = new Panel { Name = "pnlMapa", Dock = DockStyle.Fill };
            lblMapaCarregado = new Label { Name = "lblMapaCarregado", Dock = DockStyle.Top, Height = 24, Text = "Carregando mapa...", TextAlign = ContentAlignment.MiddleLeft };

            this.Controls.Add(pnlMapa);
            this.Controls.Add(lblMapaCarregado);
        }

        /// <summary>
        /// Espera o mapa terminar de carregar no painel e então envia a ele as ruas a percorrer.
        /// </summary>
        public async Task AtualizarRuasSelecionadas(List<string> ruasSelecionadas)
        {
            await FuncoesGlobais.AguardarCondicaoAsync(() => Variaveis.OperacaoEmAndamento.Mapa.mapaService.Carregado, 60000, 500);
            GPSService.AtualizarRuasSelecionadas(ruasSelecionadas);
        }

        /// <summary>
        /// Abre a tela da operação já carregada em Variaveis.OperacaoEmAndamento e a inicia (a
        /// calibragem inicial roda fora da thread da tela).
        /// </summary>
        public void IniciarOperacao()
        {
            Variaveis.OperacaoEmAndamento.AbrirForm();
            Task.Run(async () => await Variaveis.OperacaoEmAndamento.IniciarOperacao());
        }
    }
}
