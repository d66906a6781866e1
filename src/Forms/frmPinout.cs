/*
 * Edits a module's pin map. The constructor loads a PinoutDataModel, the top bar shows its
 * expander flags and GPIO address, and the grid edits its pin list in place. Save copies the top
 * bar into the same object, writes it to the module's versioned pinout file when one exists, and
 * assigns it as the in-memory pinout of the matching model. For Mvd with a pinout already in
 * memory, the form works on a JSON round-trip copy, so edits reach ModuloMvdModel only on Save.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using LanveVio.Services;
using Newtonsoft.Json;

namespace LanveVio.Forms
{
    /// <summary>
    /// Mapa de pinos de um módulo: função, barramento e componente de cada pino, e os expansores.
    /// Salvar grava o arquivo de pinout do módulo e passa a valer para os próximos envios de configuração.
    /// </summary>
    public class frmPinout : Form
    {
        /// <summary>
        /// Selects the pinout file and the model that receive the map on Save.
        /// </summary>
        private readonly T_Code Dispositivo;
        private readonly PinoutDataModel Pinout;
        private CheckBox chbExpansorGPIO;
        private CheckBox chbExpansorADS;
        private TextBox txtEnderecoGPIO;
        private DataGridView dgvPinos;

        public frmPinout(T_Code dispositivo)
        {
            Dispositivo = dispositivo;
            // O Mvd não tem arquivo de pinout versionado: a tela edita uma cópia do mapa que o módulo tem em memória.
            Pinout = dispositivo == T_Code.Mvd && ModuloMvdModel.Pinout != null ? JsonConvert.DeserializeObject<PinoutDataModel>(JsonConvert.SerializeObject(ModuloMvdModel.Pinout)) : PinoutModel.CarregarPinout(dispositivo);

            this.Text = "Pinout " + dispositivo;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Size = new Size(760, 600);

            FlowLayoutPanel pnlTopo = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34 };
            chbExpansorGPIO = new CheckBox { Text = "Expansor GPIO", AutoSize = true, Checked = Pinout.ExpansorGPIO };
            chbExpansorADS = new CheckBox { Text = "Expansor ADS", AutoSize = true, Checked = Pinout.ExpansorADS };
            Label lblEnderecoGPIO = new Label { Text = "Endereço GPIO", AutoSize = true, Margin = new Padding(10, 6, 0, 0) };
            txtEnderecoGPIO = new TextBox { Width = 80, Text = Pinout.EnderecoGPIO };
            Button btnSalvar = new Button { Text = "Salvar", AutoSize = true };
            btnSalvar.Click += btnSalvar_Click;
            pnlTopo.Controls.AddRange(new Control[] { chbExpansorGPIO, chbExpansorADS, lblEnderecoGPIO, txtEnderecoGPIO, btnSalvar });

            dgvPinos = new DataGridView
            {
                Dock = DockStyle.Fill,
                AutoGenerateColumns = false,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            dgvPinos.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = nameof(PinoutModel.Pino), HeaderText = "Pino", ReadOnly = true });
            dgvPinos.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = nameof(PinoutModel.Descricao), HeaderText = "Descrição", ReadOnly = true });
            // The enum types are the DataSource and ValueType, so Funcao and Barramento receive
            // enum values.
            dgvPinos.Columns.Add(new DataGridViewComboBoxColumn { DataPropertyName = nameof(PinoutModel.Funcao), HeaderText = "Função", DataSource = Enum.GetValues(typeof(FuncoesPinout)), ValueType = typeof(FuncoesPinout) });
            dgvPinos.Columns.Add(new DataGridViewComboBoxColumn { DataPropertyName = nameof(PinoutModel.Barramento), HeaderText = "Barramento", DataSource = Enum.GetValues(typeof(TiposBarramentos)), ValueType = typeof(TiposBarramentos) });
            dgvPinos.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = nameof(PinoutModel.ComponenteID), HeaderText = "Componente" });
            dgvPinos.Columns.Add(new DataGridViewCheckBoxColumn { DataPropertyName = nameof(PinoutModel.Habilitado), HeaderText = "Habilitado" });

            // The top panel, added last, is docked first; the grid then fills the rest.
            this.Controls.Add(dgvPinos);
            this.Controls.Add(pnlTopo);
            // Binding on Load puts the grid directly on Pinout.Pinos, so cell edits change that
            // list in place.
            this.Load += (s, e) => dgvPinos.DataSource = Pinout.Pinos;
        }

        private void btnSalvar_Click(object sender, EventArgs e)
        {
            // Commits the cell still being edited, so a value typed but not yet left is included
            // in what is saved.
            dgvPinos.EndEdit();
            Pinout.ExpansorGPIO = chbExpansorGPIO.Checked;
            Pinout.ExpansorADS = chbExpansorADS.Checked;
            // The address is stored as typed; this form does no parsing or checks on it.
            Pinout.EnderecoGPIO = txtEnderecoGPIO.Text;

            // Sem arquivo versionado o pinout vale só em memória, como em PinoutModel.CarregarPinout.
            var arquivo = VersionamentoService.ArquivoPinout(Dispositivo);
            if (arquivo != null)
            {
                // Only the file named by the versioning service is written.
                PinoutModel.SalvarPinout(Pinout, arquivo.CaminhoCompleto);
            }

            // The model now holds this form's own object, so from here on further grid edits
            // change the module's pinout at once, even before the next Save. Codes other than
            // these three are only written to file.
            switch (Dispositivo)
            {
                case T_Code.Sen:
                    SensoriamentoModel.Pinout = Pinout;
                    break;
                case T_Code.Atu:
                    AtuadorModel.Pinout = Pinout;
                    break;
                case T_Code.Mvd:
                    ModuloMvdModel.Pinout = Pinout;
                    break;
            }
        }
    }
}
