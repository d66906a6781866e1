/*
 * Refreshes the movement, actuator and steering displays of the results form for the selected
 * moment. It reads the form's log lists filtered by MomentoAtual and advances the charts to
 * idxMomentoAtual. AtualizarInformacoesMovimentacao updates three movement charts, then fills one
 * group of controls per wheel module (DF, DT, EF, ET). Controls are looked up by a fixed name
 * prefix joined to the module ID and used directly, so each named control must exist on the form.
 * When a moment has no log, the displays fall back to zeros, false flags and the no-direction or
 * stopped values.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LanveVio.Models;
using LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using LanveVio.Services;

namespace LanveVio.Forms.Operacoes
{
    public partial class frmResultadosOperacao : Form
    {
        /// <summary>
        /// The charts are updated first; the per-module pass then reads the temperature and power
        /// chart series up to the current index.
        /// </summary>
        private void AtualizarInformacoesMovimentacao()
        {
            var dados = LogsMovimentacao.Where(x => x.Momento == MomentoAtual).ToList();
            graficoMovGeral.AtualizarDados(idxMomentoAtual);
            graficoMovTemperatura.AtualizarDados(idxMomentoAtual);
            graficoMovAlimentacao.AtualizarDados(idxMomentoAtual);

            // One call per wheel module; the ID selects both the log record and the controls whose
            // names end in that ID.
            AtulizarDadosMotorMovimentacao("DF");
            AtulizarDadosMotorMovimentacao("DT");
            AtulizarDadosMotorMovimentacao("EF");
            AtulizarDadosMotorMovimentacao("ET");
        }
        /// <summary>
        /// Fills the general, temperature and power controls of one movement module. ID must equal
        /// Modulo_ID exactly, but it only needs to be contained in servo IDs and chart series
        /// names.
        /// </summary>
        private void AtulizarDadosMotorMovimentacao(string ID)
        {
            var dado = LogsMovimentacao.FirstOrDefault(x => x.Momento == MomentoAtual && x.Modulo_ID.Equals(ID));
            var dadoLine = LogsSensoriamento.FirstOrDefault(x => x.Momento == MomentoAtual);

            // Angle reading of each wheel's servo at this moment, or 0 when the sensing log, the
            // servo or its angle reading is missing.
            double AGTual10 = dadoLine?.Servos?.FirstOrDefault(x => x.ID.Contains("ET"))?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.ServoAnguloLeitura)?.atual?.valor ?? 0;
            double AGTual20 = dadoLine?.Servos?.FirstOrDefault(x => x.ID.Contains("DT"))?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.ServoAnguloLeitura)?.atual?.valor ?? 0;
            double AGTual30 = dadoLine?.Servos?.FirstOrDefault(x => x.ID.Contains("EF"))?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.ServoAnguloLeitura)?.atual?.valor ?? 0;
            double AGTual40 = dadoLine?.Servos?.FirstOrDefault(x => x.ID.Contains("DF"))?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.ServoAnguloLeitura)?.atual?.valor ?? 0;

            // A servo angle strictly between 0 and 180 marks this module's pole as engaged: ET at
            // 90 gives true, while 0 or 180 give false.
            bool poleAcionada = (ID.Contains("ET") && AGTual10 > 0 && AGTual10 < 180)
                             || (ID.Contains("DT") && AGTual20 > 0 && AGTual20 < 180)
                             || (ID.Contains("EF") && AGTual30 > 0 && AGTual30 < 180)
                             || (ID.Contains("DF") && AGTual40 > 0 && AGTual40 < 180);

            var grp = FuncoesGlobais.FindControlRecursive<GroupBox>(this.tabMovGreal, "gpbMOV_Geral_" + ID);
            // Black title when the module reports initialized; red otherwise, including when there
            // is no log.
            grp.ForeColor = (dado?.Inicializado ?? false) ? Color.Black : Color.Red;

            var chbAlm = FuncoesGlobais.FindControlRecursive<CheckBox>(grp, "chbMOV_Alm_" + ID);
            // The alarm box is ticked for any nonzero alarm code, and the caption shows the code,
            // which is 0 without a log.
            chbAlm.Checked = (byte)(dado?.CodAlarme ?? 0) > 0;
            chbAlm.Text = string.Format("Alarme ({0})", dado?.CodAlarme ?? 0);

            var chbEn = FuncoesGlobais.FindControlRecursive<CheckBox>(grp, "chbMOV_En_" + ID);
            chbEn.Checked = dado?.Ativado ?? false;

            var chbBrk = FuncoesGlobais.FindControlRecursive<CheckBox>(grp, "chbMOV_Brk_" + ID);
            chbBrk.Checked = dado?.EmFreio ?? false;

            var txtSentidoSP = FuncoesGlobais.FindControlRecursive<TextBox>(grp, "txtMOV_SentidoSP_" + ID);
            // An engaged pole overrides the setpoint direction with EmFreio, whatever Sentido_SP
            // holds.
            txtSentidoSP.Text = poleAcionada ? Direcao.EmFreio.ToString() : (dado?.Sentido_SP ?? Direcao.SemDirecao).ToString();

            var txtSentido = FuncoesGlobais.FindControlRecursive<TextBox>(grp, "txtMOV_Sentido_" + ID);
            // The actual direction shows EmFreio when the brake flag is set, independent of the
            // pole check above.
            txtSentido.Text = ((dado?.EmFreio ?? false) ? Direcao.EmFreio : dado?.Sentido ?? Direcao.SemDirecao).ToString();

            // Temperature figures are filled only once a component is chosen in the combo.
            if (cmbMOV_Temperatura_Componente.SelectedIndex > -1)
            {
                // The series whose name contains the ID, cut to the first idxMomentoAtual + 1
                // points, so min and max cover only history up to now; index 4 keeps five points.
                var valores = graficoMovTemperatura.Series.FirstOrDefault(x => x.Nome.Contains(ID)).Valores.Take(idxMomentoAtual + 1).ToList();

                var grpTemp = FuncoesGlobais.FindControlRecursive<GroupBox>(this.tabMovTemperatura, "gpbMOV_Temperatura_" + ID);

                var txtTemperaturaAt = FuncoesGlobais.FindControlRecursive<TextBox>(grpTemp, "txtMOV_TemperaturaAt_" + ID);
                txtTemperaturaAt.Text = valores[idxMomentoAtual].ToString("0.00");

                var txtTemperaturaMn = FuncoesGlobais.FindControlRecursive<TextBox>(grpTemp, "txtMOV_TemperaturaMn_" + ID);
                txtTemperaturaMn.Text = valores.Min().ToString("0.00");

                var txtTemperaturaMx = FuncoesGlobais.FindControlRecursive<TextBox>(grpTemp, "txtMOV_TemperaturaMx_" + ID);
                txtTemperaturaMx.Text = valores.Max().ToString("0.00");

                // Integer division groups the combo entries by four: indices 0 to 3 give 0 and
                // select Temperatura, and any higher index selects Umidade.
                int dadoS = cmbMOV_Temperatura_Componente.SelectedIndex / 4;
                double val_min = 0;

                // Mean, median and mode span every module logged at this moment, not just ID, so
                // all four calls write the same values. DefaultIfEmpty turns an empty moment into
                // a single 0, so all three show 0.00.
                txtMOV_Temperatura_Media.Text = LogsMovimentacao.Where(x => x.Momento == this.MomentoAtual).DefaultIfEmpty().Average(o => o != null ? dadoS == 0 ? o.Temperatura : o.Umidade : val_min).ToString("0.00");
                txtMOV_Temperatura_Mediana.Text = FuncoesMatematicas.CalcularMediana(LogsMovimentacao.Where(x => x.Momento == this.MomentoAtual).DefaultIfEmpty().Select(o => o != null ? dadoS == 0 ? o.Temperatura : o.Umidade : val_min).ToList()).ToString("0.00");
                txtMOV_Temperatura_Moda.Text = FuncoesMatematicas.CalcularModa(LogsMovimentacao.Where(x => x.Momento == this.MomentoAtual).DefaultIfEmpty().Select(o => o != null ? dadoS == 0 ? o.Temperatura : o.Umidade : val_min).ToList()).ToString("0.00");
            }
            // Same steps as the temperature block, applied to the power chart and its controls.
            if (cmbMOV_AlImentacao_Componente.SelectedIndex > -1)
            {
                var valores = graficoMovAlimentacao.Series.FirstOrDefault(x => x.Nome.Contains(ID)).Valores.Take(idxMomentoAtual + 1).ToList();

                var grpTemp = FuncoesGlobais.FindControlRecursive<GroupBox>(this.tabMovAlimentacao, "gpbMOV_Alimentacao_" + ID);

                var txtMOV_AlimentacaoAt = FuncoesGlobais.FindControlRecursive<TextBox>(grpTemp, "txtMOV_AlimentacaoAt_" + ID);
                txtMOV_AlimentacaoAt.Text = valores[idxMomentoAtual].ToString("0.00");

                var txtMOV_AlimentacaoMn = FuncoesGlobais.FindControlRecursive<TextBox>(grpTemp, "txtMOV_AlimentacaoMn_" + ID);
                txtMOV_AlimentacaoMn.Text = valores.Min().ToString("0.00");

                var txtMOV_AlimentacaoMx = FuncoesGlobais.FindControlRecursive<TextBox>(grpTemp, "txtMOV_AlimentacaoMx_" + ID);
                txtMOV_AlimentacaoMx.Text = valores.Max().ToString("0.00");

                // Indices 0 to 3 select Corrente; higher indices select Tensao.
                int dadoSl = cmbMOV_AlImentacao_Componente.SelectedIndex / 4;
                double val_min = 0;

                txtMOV_Alimentacao_Media.Text = LogsMovimentacao.Where(x => x.Momento == this.MomentoAtual).DefaultIfEmpty().Average(o => o != null ? dadoSl == 0 ? o.Corrente : o.Tensao : val_min).ToString("0.00");
                txtMOV_Alimentacao_Mediana.Text = FuncoesMatematicas.CalcularMediana(LogsMovimentacao.Where(x => x.Momento == this.MomentoAtual).DefaultIfEmpty().Select(o => o != null ? dadoSl == 0 ? o.Corrente : o.Tensao : val_min).ToList()).ToString("0.00");
                txtMOV_Alimentacao_Moda.Text = FuncoesMatematicas.CalcularModa(LogsMovimentacao.Where(x => x.Momento == this.MomentoAtual).DefaultIfEmpty().Select(o => o != null ? dadoSl == 0 ? o.Corrente : o.Tensao : val_min).ToList()).ToString("0.00");
            }
        }

        /// <summary>
        /// Advances the actuator and herb charts and asks pnlAtuadores to repaint. It then shows
        /// the Wi-Fi quality and loop latency from the actuator log at the current moment.
        /// </summary>
        private void AtualizarInformacoesAtuador()
        {
            graficoAtu.AtualizarDados(idxMomentoAtual);
            graficoErvas.AtualizarDados(idxMomentoAtual);

            pnlAtuadores.Invalidate();

            var dado = LogsAtuador.FirstOrDefault(x => x.Momento == MomentoAtual);

            // Without a log for this moment, the two labels keep their previous text.
            if (dado == null)
                return;
            lblATU_QualidadeWifi.Text = string.Format("Qualidade Wi-Fi: {0} dBm", dado.QualidadeWifi);
            lblATU_LatenciaLoop.Text = string.Format("Latencia de Loop: {0} ms", dado.LatenciaLoop);
        }

        /// <summary>
        /// Shows one steering module: a wheel picture rotated by its angle, plus text boxes for
        /// setpoint and actual angle, direction, speed, control flag and real direction.
        /// </summary>
        private void AtualizarInformacoesMotorDirecional(string ID)
        {
            var dado = LogsDirecional.Where(x => x.Modulo_ID == ID).FirstOrDefault(x => x.Momento == MomentoAtual);
            var dadoLine = LogsSensoriamento.FirstOrDefault(x => x.Momento == MomentoAtual);

            double dgr = dado?.Angulo ?? 0;
            double inv = -1;
            var image = Properties.Resources.roda_superior;
            // Left-side modules, whose IDs start with E, use the mirrored wheel picture.
            if (ID.StartsWith("E"))
            {
                image = FuncoesGlobais.EspelharImagemHorizontalmente(image);
            }
            // EF and DT rotate by the angle as read, while DF and ET rotate by its negation: an
            // angle of 30 turns EF by 30 and DF by -30.
            if(ID == "EF" || ID == "DT") { inv = 1; };
            var pic = FuncoesGlobais.FindControlRecursive<PictureBox>(this.tabDirecional, "picDIR_" + ID);
            pic.Image = FuncoesGlobais.RotacionarImagem(image, dgr * inv, true);
            var lbl = FuncoesGlobais.FindControlRecursive<Label>(this.tabDirecional, "lblDIR_" + ID);
            // Green label when the module reports initialized; red otherwise or without a log.
            lbl.ForeColor = (dado?.Inicializado ?? false) ? System.Drawing.Color.Green : System.Drawing.Color.Red;
            var txtDIR_AnguloSP = FuncoesGlobais.FindControlRecursive<TextBox>(this.tabDirecional, "txtDIR_AnguloSP_" + ID);
            txtDIR_AnguloSP.Text = (dado?.Angulo_SP ?? 0).ToString();
            var txtDIR_Angulo = FuncoesGlobais.FindControlRecursive<TextBox>(this.tabDirecional, "txtDIR_Angulo_" + ID);
            txtDIR_Angulo.Text = (dado?.Angulo ?? 0).ToString();
            var txtDIR_SentidoSP = FuncoesGlobais.FindControlRecursive<TextBox>(this.tabDirecional, "txtDIR_SentidoSP_" + ID);
            txtDIR_SentidoSP.Text = (dado?.Sentido_SP ?? Models.Enums.Sentido.Parado).ToString();
            var txtDIR_Sentido = FuncoesGlobais.FindControlRecursive<TextBox>(this.tabDirecional, "txtDIR_Sentido_" + ID);
            txtDIR_Sentido.Text = (dado?.Sentido ?? Models.Enums.Sentido.Parado).ToString();
            var txtDIR_Velocidade = FuncoesGlobais.FindControlRecursive<TextBox>(this.tabDirecional, "txtDIR_Velocidade_" + ID);
            txtDIR_Velocidade.Text = (dado?.Velocidade ?? 0).ToString();
            var txtDIR_Controlar = FuncoesGlobais.FindControlRecursive<TextBox>(this.tabDirecional, "txtDIR_Controlar_" + ID);
            // Controlar is shown as Sim or Não; a missing log reads Não.
            txtDIR_Controlar.Text = (dado?.Controlar ?? false) ? "Sim" : "Não";
            var txtDIR_Status = FuncoesGlobais.FindControlRecursive<TextBox>(this.tabDirecional, "txtDIR_Status_" + ID);
            // The status box shows SentidoReal, which is a separate value from the Sentido shown
            // above.
            txtDIR_Status.Text = (dado?.SentidoReal ?? Models.Enums.Sentido.Parado).ToString();
        }
    }
}
