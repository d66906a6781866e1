/*
 * Edits a set of A05 ultrasonic sensor settings. The constructor takes the given set, or the
 * default set for NaoUtilizado when it is null, and builds a model combo box, a description label
 * and a grid bound to the set's sensor list. Edits in the grid go straight into the bound sensor
 * objects. Choosing another model replaces the whole set with that model's defaults and rebinds
 * the grid, so earlier grid edits are dropped. Save only closes the form with DialogResult.OK; the
 * caller then reads ConfiguracaoSensores.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LanveVio.Models;

namespace LanveVio.Forms.Operacoes
{
    /// <summary>
    /// Configuração dos sensores ultrassônicos A05: escolher um modelo de configuração carrega seus
    /// sensores padrão, que podem então ser ajustados um a um na grade.
    /// </summary>
    public class frmA05Config : Form
    {
        /// <summary>
        /// Replaced as a whole when the model changes, so a caller holding the earlier reference
        /// keeps the old set; read this property after the form closes.
        /// </summary>
        public UltrasonicA05Configuracoes ConfiguracaoSensores { get; private set; }
        private ComboBox cmbConfiguracao;
        private Label lblDescricao;
        private DataGridView dgvSensores;

        public frmA05Config(UltrasonicA05Configuracoes configuracao)
        {
            ConfiguracaoSensores = configuracao ?? UltrasonicA05Helper.CarregarConfiguracaoPadrao(ConfiguracaoSensorUltrassonico.NaoUtilizado);

            this.Text = "Configuração Sensores Ultrassônicos";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Size = new Size(900, 420);

            cmbConfiguracao = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
            // Items are the enum's names as strings, so the current model below is selected by its
            // name.
            cmbConfiguracao.Items.AddRange(Enum.GetNames(typeof(ConfiguracaoSensorUltrassonico)));
            cmbConfiguracao.SelectedItem = ConfiguracaoSensores.Configuracao.ToString();
            // Attached only after the initial selection, so opening the form does not overwrite
            // the given set with the model's defaults.
            cmbConfiguracao.SelectedIndexChanged += cmbConfiguracao_SelectedIndexChanged;
            lblDescricao = new Label { Dock = DockStyle.Top, Height = 40 };

            // Only the columns added below appear. Each is bound through DataPropertyName built
            // with nameof, so renaming a model property breaks the build instead of silently
            // unbinding a column.
            dgvSensores = new DataGridView
            {
                Dock = DockStyle.Fill,
                AutoGenerateColumns = false,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            dgvSensores.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = nameof(UltrasonicA05ConfiguracoesSensor.ID), HeaderText = "ID", ReadOnly = true });
            // DataSource and ValueType are the enum itself, so the cell value written back to
            // Posicao is a PosicaoSensorUltrassonico, not an int or a string.
            dgvSensores.Columns.Add(new DataGridViewComboBoxColumn { DataPropertyName = nameof(UltrasonicA05ConfiguracoesSensor.Posicao), HeaderText = "Posição", DataSource = Enum.GetValues(typeof(PosicaoSensorUltrassonico)), ValueType = typeof(PosicaoSensorUltrassonico), FillWeight = 250 });
            dgvSensores.Columns.Add(new DataGridViewCheckBoxColumn { DataPropertyName = nameof(UltrasonicA05ConfiguracoesSensor.LimiteMinimo), HeaderText = "Lim. Mín." });
            dgvSensores.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = nameof(UltrasonicA05ConfiguracoesSensor.LimiteMinimoVal), HeaderText = "Mín. (cm)" });
            dgvSensores.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = nameof(UltrasonicA05ConfiguracoesSensor.MargemMinimo), HeaderText = "Margem Mín." });
            dgvSensores.Columns.Add(new DataGridViewCheckBoxColumn { DataPropertyName = nameof(UltrasonicA05ConfiguracoesSensor.LimiteMaximo), HeaderText = "Lim. Máx." });
            dgvSensores.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = nameof(UltrasonicA05ConfiguracoesSensor.LimiteMaximoVal), HeaderText = "Máx. (cm)" });
            dgvSensores.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = nameof(UltrasonicA05ConfiguracoesSensor.MargemMaximo), HeaderText = "Margem Máx." });
            dgvSensores.Columns.Add(new DataGridViewCheckBoxColumn { DataPropertyName = nameof(UltrasonicA05ConfiguracoesSensor.Desvio), HeaderText = "Desvio" });
            dgvSensores.Columns.Add(new DataGridViewCheckBoxColumn { DataPropertyName = nameof(UltrasonicA05ConfiguracoesSensor.Parada), HeaderText = "Parada" });

            Button btnSalvar = new Button { Text = "Salvar", Dock = DockStyle.Bottom, Height = 36, DialogResult = DialogResult.OK };

            // Docked controls are laid out in reverse order of adding. The button takes the
            // bottom, the combo box the top and the label the strip below it, and the grid, added
            // first, fills what is left.
            this.Controls.Add(dgvSensores);
            this.Controls.Add(lblDescricao);
            this.Controls.Add(cmbConfiguracao);
            this.Controls.Add(btnSalvar);
            // The grid is bound on Load, after its handle exists.
            this.Load += (s, e) => MostrarConfiguracao();
        }

        private void cmbConfiguracao_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo box only holds enum names, so Parse gets a valid name.
            ConfiguracaoSensores = UltrasonicA05Helper.CarregarConfiguracaoPadrao((ConfiguracaoSensorUltrassonico)Enum.Parse(typeof(ConfiguracaoSensorUltrassonico), cmbConfiguracao.Text));
            MostrarConfiguracao();
        }

        private void MostrarConfiguracao()
        {
            // A model with no entry in DescricaoConfiguracoes gets an empty label.
            lblDescricao.Text = UltrasonicA05Helper.DescricaoConfiguracoes.TryGetValue(ConfiguracaoSensores.Configuracao, out string descricao) ? descricao : "";
            dgvSensores.DataSource = ConfiguracaoSensores.Sensores;
        }
    }
}
