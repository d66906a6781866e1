/*
 * Shows the running operation's fault codes in a tree view. The load handler calls the refresh
 * button's handler directly, so the tree is filled when the form opens and again on each click.
 */
using LanveVio.Models;
using LanveVio.Models.Modules;
using System;
using System.Windows.Forms;

namespace LanveVio.Forms
{
    public partial class frmMovDiagnosticos : Form
    {
        public frmMovDiagnosticos()
        {
            InitializeComponent();
        }

        private void frmDiagnosticos_Load(object sender, EventArgs e)
        {
            btnAtualizar_Click(sender, e);
        }

        private void btnAtualizar_Click(object sender, EventArgs e)
        {
            OperacaoModel.PopularTreeView(tvwFalhas, Variaveis.OperacaoEmAndamento.RetornaCodigoFalha());
        }
    }
}
