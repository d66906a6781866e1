/*
 * Edits the running operation held in Variaveis.OperacaoEmAndamento. On load, CarregarParametros
 * copies its module list and settings into the controls. The chbD_ and chbO_ handlers then keep
 * that local list in step with the checkboxes: each device checkbox is tied to its "Opcional"
 * checkbox and its "Ajustes" group by the shared name suffix, and that suffix is parsed
 * case-insensitively as a T_Code value. SalvarOperacao writes everything back, drops unused
 * modules and can also save the plan to a .opr file. Loading a .opr file replaces the operation
 * and re-runs CarregarParametros.
 */
using LanveVio.Comum;
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using LanveVio.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;


namespace LanveVio.Forms.Operacoes
{
    public partial class frmParametrizacaoOperacao : Form
    {
        /// <summary>
        /// Working copy of the module list; entries are added here and reach the operation only
        /// through SalvarOperacao.
        /// </summary>
        List<OperacaoModulosMandatoriosModel> ModulosMandatorios = new List<OperacaoModulosMandatoriosModel>();

        public frmParametrizacaoOperacao()
        {
            InitializeComponent();
        }

        private void frmParametrizacaoOperacao_Load(object sender, EventArgs e)
        {
            cmbScriptErvas.Items.Clear();
            // The script list must be filled before CarregarParametros, because the last line of
            // that method looks the saved script name up in these items; ".py" is stripped so the
            // names match.
            cmbScriptErvas.Items.AddRange(new object[] { PythonService.ScriptWeedDetector.Replace(".py", ""), PythonService.ScriptGreenDetector.Replace(".py", "") });
            CarregarParametros();
        }

        private void CarregarParametros()
        {
            // ToList makes a new list, so adding entries here leaves the operation's own list
            // unchanged until saving.
            ModulosMandatorios = Variaveis.OperacaoEmAndamento.ModulosMandatorios.ToList();

            cmbOperacao.Items.Clear();
            cmbOperacao.Items.AddRange(Enum.GetNames(typeof(ModoOperacao)));
            // This assumes the ModoOperacao values run 0, 1, 2… in the order GetNames returns
            // them, so a value can serve as the list index.
            cmbOperacao.SelectedIndex = (int)Variaveis.OperacaoEmAndamento.Modo;

            var checkBoxes = gpbModulos.Controls.OfType<CheckBox>()
                                                .Where(x => x.Name.Contains("chbD_"))
                                                .ToList();

            // Setting Checked here raises chbD_CheckedChanged and chbO_CheckedChanged whenever the
            // value actually changes, so those handlers also run during loading and can touch
            // ModulosMandatorios.
            checkBoxes.ForEach(chb =>
            {
                T_Code chbDisp = (T_Code)Enum.Parse(typeof(T_Code), chb.Name.Replace("chbD_", ""), true);
                chb.Checked = ModulosMandatorios.Any(x => x.Dispositivo == chbDisp);

                var chbort = gpbModulos.Controls.OfType<CheckBox>().FirstOrDefault(x => x.Name == chb.Name.Replace("chbD_", "chbO_"));
                chbort.Enabled = ModulosMandatorios.Any(x => x.Dispositivo == chbDisp);
                // An "Opcional" tick means the reverse of Mandatorio: a mandatory module shows
                // unticked.
                if (chbort.Enabled) chbort.Checked = !ModulosMandatorios.First(x => x.Dispositivo == chbDisp).Mandatorio;

                var gpb = gpbModulos.Controls.OfType<GroupBox>().FirstOrDefault(x => x.Name == chb.Name.Replace("chbD_", "gpbP_"));
                if (gpb != null)
                    gpb.Enabled = chb.Checked;
            });

            // Minimum and Maximum are set before Value because NumericUpDown throws
            // ArgumentOutOfRangeException for a value outside its range, and the designer's
            // default maximum is 100.
            nudVelocidadeComErvas.Minimum = 0;
            nudVelocidadeComErvas.Maximum = Convert.ToInt32(VariaveisEquipamento.RPM_Max_Roda);
            nudVelocidadeComErvas.Value = Convert.ToInt32(Variaveis.OperacaoEmAndamento.Controle.RPM_Min);

            nudVelocidadeSemErvas.Minimum = 0;
            nudVelocidadeSemErvas.Maximum = Convert.ToInt32(VariaveisEquipamento.RPM_Max_Roda);
            nudVelocidadeSemErvas.Value = Convert.ToInt32(Variaveis.OperacaoEmAndamento.Controle.RPM_Max);

            // The speed labels are also refreshed by the ValueChanged handlers. The "with weeds"
            // speed comes from RPM_Min and the "without weeds" speed comes from RPM_Max.
            lblKmhCErvas.Text = FuncoesMatematicas.CalculaVelocidadeRPM(Variaveis.OperacaoEmAndamento.Controle.RPM_Min).ToString("0.00") + " Km/h";
            lblKmhSErvas.Text = FuncoesMatematicas.CalculaVelocidadeRPM(Variaveis.OperacaoEmAndamento.Controle.RPM_Max).ToString("0.00") + " Km/h";

            nudAnguloMaximo.Value = Convert.ToInt32(Variaveis.OperacaoEmAndamento.Controle.Angulo_Max);
            nudAnguloMinimo.Value = Convert.ToInt32(Variaveis.OperacaoEmAndamento.Controle.Angulo_Min);
            nudVelocidadeMP.Value = Convert.ToInt32(Variaveis.OperacaoEmAndamento.Controle.VelocidadeMP);

            // The interval is stored in milliseconds but shown in seconds, for example 5000
            // becomes 5. The designer sets this control's minimum to 1.
            nudTemposalvarlog.Value = (decimal)Variaveis.OperacaoEmAndamento.tmrLogsInterval / 1000;

            nudQtdBicos.Value = Variaveis.OperacaoEmAndamento.DispAtu.Dados.QuantidadeBicos;
            nudQtdCameras.Value = Variaveis.OperacaoEmAndamento.QuantidadeCamerasSolo;

            nudCapacidadereservatorio.Value = (decimal)Convert.ToInt32(Variaveis.OperacaoEmAndamento.CapacidadeReservatorio);
            txtDensidadeherbicida.Text = Variaveis.OperacaoEmAndamento.DispAtu.Dados.DensidadeHerbicida.ToString("0.00");

            // The stored fraction is shown as a percent, for example 0.35 becomes 35.
            // SalvarOperacao divides by 100 again.
            nudAtuarem.Value = Convert.ToInt32(Variaveis.OperacaoEmAndamento.Controle.PercentualInicioPulverizacao * 100);

            cmbScriptErvas.SelectedIndex = cmbScriptErvas.Items.IndexOf(Variaveis.OperacaoEmAndamento.DispAtu.Dados.ScriptDeteccaoErvas.Replace(".py",""));
        }

        /// <summary>
        /// Handles every device checkbox. It enables the matching optional box and settings group,
        /// makes sure a list entry exists for the device, and records in Utilizar whether the
        /// device is ticked.
        /// </summary>
        private void chbD_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chbD = (CheckBox)sender;
            var chbort = gpbModulos.Controls.OfType<CheckBox>().FirstOrDefault(x => x.Name == chbD.Name.Replace("chbD_", "chbO_"));
            if (chbort != null)
                chbort.Enabled = chbD.Checked;

            T_Code chbDisp = (T_Code)Enum.Parse(typeof(T_Code), chbD.Name.Replace("chbD_", ""), true);
            // A new entry takes its Mandatorio flag from the current optional tick. Unticked
            // entries stay in the list and are only filtered out when saving.
            if (!ModulosMandatorios.Any(x => x.Dispositivo == chbDisp))
                ModulosMandatorios.Add(new OperacaoModulosMandatoriosModel() { Dispositivo = chbDisp, Mandatorio = !chbort.Checked });

            ModulosMandatorios.First(x => x.Dispositivo == chbDisp).Utilizar = chbD.Checked;

            var gpb = gpbModulos.Controls.OfType<GroupBox>().FirstOrDefault(x => x.Name == chbD.Name.Replace("chbD_", "gpbP_"));
            if (gpb != null)
                gpb.Enabled = chbD.Checked;
        }

        /// <summary>
        /// First throws if the device has no entry. The optional box is only enabled once
        /// chbD_CheckedChanged or loading has created that entry.
        /// </summary>
        private void chbO_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chbO = (CheckBox)sender;
            T_Code Disp = (T_Code)Enum.Parse(typeof(T_Code), chbO.Name.Replace("chbO_", ""), true);
            ModulosMandatorios.First(x => x.Dispositivo == Disp).Utilizar = true;
            ModulosMandatorios.First(x => x.Dispositivo == Disp).Mandatorio = !chbO.Checked;
        }

        private void btnSalvar_Click(object sender, EventArgs e)
        {
            SalvarOperacao();
            this.Close();
        }

        private void nudVelocidadeSemErvas_ValueChanged(object sender, EventArgs e) => lblKmhSErvas.Text = FuncoesMatematicas.CalculaVelocidadeRPM((double)nudVelocidadeSemErvas.Value).ToString("0.00") + " Km/h";
        private void nudVelocidadeComErvas_ValueChanged(object sender, EventArgs e) => lblKmhCErvas.Text = FuncoesMatematicas.CalculaVelocidadeRPM((double)nudVelocidadeComErvas.Value).ToString("0.00") + " Km/h";

        private void SalvarOperacao()
        {

            // Only entries ticked for use are kept, so devices that were unticked drop out of the
            // operation.
            Variaveis.OperacaoEmAndamento.ModulosMandatorios = ModulosMandatorios.Where(x => x.Utilizar).ToList();
            Variaveis.OperacaoEmAndamento.Controle.RPM_Max = (int)nudVelocidadeSemErvas.Value;
            Variaveis.OperacaoEmAndamento.Controle.RPM_Min = (int)nudVelocidadeComErvas.Value;
            Variaveis.OperacaoEmAndamento.Controle.Angulo_Max = (int)nudAnguloMaximo.Value;
            Variaveis.OperacaoEmAndamento.Controle.Angulo_Min = (int)nudAnguloMinimo.Value;
            Variaveis.OperacaoEmAndamento.Controle.VelocidadeMP = (int)nudVelocidadeMP.Value;
            Variaveis.OperacaoEmAndamento.tmrLogsInterval = (double)(nudTemposalvarlog.Value * 1000);
            Variaveis.OperacaoEmAndamento.DispAtu.Dados.QuantidadeBicos = (int)nudQtdBicos.Value;
            Variaveis.OperacaoEmAndamento.QuantidadeCamerasSolo = (int)nudQtdCameras.Value;
            Variaveis.OperacaoEmAndamento.CapacidadeReservatorio = (double)nudCapacidadereservatorio.Value;
            // A comma is turned into a dot before parsing with the invariant culture, so "1,1" and
            // "1.1" both give 1.1. Text that is not a number throws FormatException before the
            // later fields are written.
            Variaveis.OperacaoEmAndamento.DispAtu.Dados.DensidadeHerbicida = Convert.ToDouble(txtDensidadeherbicida.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            Variaveis.OperacaoEmAndamento.Controle.PercentualInicioPulverizacao = (double)(nudAtuarem.Value / 100);
            Variaveis.OperacaoEmAndamento.DispAtu.Dados.ScriptDeteccaoErvas = cmbScriptErvas.Text + ".py";

            // With "Personalizado" ticked the plan is also saved as a .opr file, named after the
            // operation (or its mode) and holding the live operation's map and settings.
            var op = Variaveis.OperacaoEmAndamento;
            // The two speeds are saved as whole percentages of RPM_Max_Roda. For example, 30 with
            // a maximum of 120 gives 25. Without a description, the file is named after the mode.
            if (chbSalvar.Checked)
                op.SalvarParametrizacaoOperacao(op.Descricao ?? Enum.GetName(typeof(ModoOperacao), op.Modo), op.CapacidadeReservatorio, op.Controle.PressaoLinha, op.Controle.TempoAtuacao, (int)nudAtuarem.Value, (int)nudAnguloMaximo.Value, (int)nudVelocidadeMP.Value,
                    (int)Math.Round(nudVelocidadeSemErvas.Value * 100 / VariaveisEquipamento.RPM_Max_Roda), (int)Math.Round(nudVelocidadeComErvas.Value * 100 / VariaveisEquipamento.RPM_Max_Roda),
                    op.DispSen?.Dados.ConfiguracaoSensorUltrassom, op.Controle.SonarAtivado, op.QuantidadeCamerasSolo, op.Controle.TipoControleDirecional, op.Controle.MovimentoAutomatico, op.Controle.PulverizadorAutomatico);
        }

        private void btnCarregar_Click(object sender, EventArgs e)
        {
            // Lets the user pick only .opr files, starting in the program's folder. A cancelled
            // dialog changes nothing.
            OpenFileDialog openFile = new OpenFileDialog();
            openFile.Filter = "Arquivos de Operação|*.opr";
            openFile.InitialDirectory = Application.StartupPath;
            if (openFile.ShowDialog() == DialogResult.OK)
            {
                string File = openFile.FileName;
                Variaveis.OperacaoEmAndamento.CarregarParametrizacaoOperacao(null, null, File);
                MessageBox.Show("Operação " + Enum.GetName(typeof(ModoOperacao), Variaveis.OperacaoEmAndamento.Modo) + " carregada com sucesso!", "Sucesso");
                // Loading a file replaces the operation's settings, so the controls and the local
                // module list are rebuilt from it.
                CarregarParametros();
            }
        }

        private void btnA05_Click(object sender, EventArgs e)
        {
            var dispSen = Variaveis.OperacaoEmAndamento.DispSen;
            // The ultrasound setup dialog opens modally with the current configuration. Whatever
            // it holds when closed is written back, whichever way the dialog was closed.
            var frm = new frmA05Config(dispSen.Dados.ConfiguracaoSensorUltrassom);
            frm.ShowDialog();
            dispSen.Dados.ConfiguracaoSensorUltrassom = frm.ConfiguracaoSensores;
        }


    }
}
