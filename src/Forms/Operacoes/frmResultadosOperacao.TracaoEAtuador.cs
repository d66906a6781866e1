/*
 * Refreshes the motor-movement and actuator panels of the results form for the moment that is
 * currently selected. AtulizarDadosMotorMovimentacao takes one module's first movement log and the
 * sensing log at MomentoAtual. It writes status flags and direction into controls whose names end
 * in that module's ID, then fills the temperature and power boxes from chart series cut off at
 * idxMomentoAtual. AtualizarInformacoesAtuador moves the actuator charts to the same index and
 * shows that moment's Wi-Fi and loop figures. Both methods depend on MomentoAtual and
 * idxMomentoAtual being set before they run.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;

namespace LanveVio.Forms.Operacoes
{
    public partial class frmResultadosOperacao : Form
    {
        //========================================================================================
        private void AtulizarDadosMotorMovimentacao(string ID)
        {
            // The module's first movement log and the sensing log of the current moment; without
            // that sensing log every servo angle below reads 0.
            var logs = LogsMovimentacao.FirstOrDefault(x => x.Modulo_ID == ID);
            var sensores = LogsSensoriamento.FirstOrDefault(x => x.Momento == MomentoAtual);

            // Each value is the current angle reading of the first servo whose ID contains the
            // given code. A missing sensing log, servo or reading gives 0.
            double _val1 = Convert.ToDouble(sensores?.Servos?.FirstOrDefault(x => x.ID.Contains("ET"))?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.ServoAnguloLeitura)?.atual?.valor ?? 0);
            double _val2 = Convert.ToDouble(sensores?.Servos?.FirstOrDefault(x => x.ID.Contains("DT"))?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.ServoAnguloLeitura)?.atual?.valor ?? 0);
            double _val3 = Convert.ToDouble(sensores?.Servos?.FirstOrDefault(x => x.ID.Contains("EF"))?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.ServoAnguloLeitura)?.atual?.valor ?? 0);
            double _val4 = Convert.ToDouble(sensores?.Servos?.FirstOrDefault(x => x.ID.Contains("DF"))?.ValoresLeituras?.FirstOrDefault(x => x.funcao == FuncoesPinout.ServoAnguloLeitura)?.atual?.valor ?? 0);

            // True when the module ID contains a code and that servo's angle lies strictly between
            // 0 and 180. For example, an ID containing "DT" with _val2 = 90 gives true, while 0 or
            // 180 gives false.
            bool enBrk =
                (ID.Contains("ET") && _val1 > 0 && _val1 < 180) ||
                (ID.Contains("DT") && _val2 > 0 && _val2 < 180) ||
                (ID.Contains("EF") && _val3 > 0 && _val3 < 180) ||
                (ID.Contains("DF") && _val4 > 0 && _val4 < 180);

            var gbx = tabMovGreal.FindControlRecursive<GroupBox>("gpbMOV_Geral_" + ID);

            // The group's text turns red while the module's log is not initialized.
            gbx.ForeColor = logs.Inicializado ? Color.Black : Color.Red;

            var chbA = gbx.FindControlRecursive<CheckBox>("chbMOV_Alm_" + ID);
            // Any alarm code above zero ticks the box, and the code itself is shown in the
            // caption.
            chbA.Checked = (int)logs.CodAlarme > 0;
            chbA.Text = string.Format("Alarme ({0})", logs.CodAlarme);

            var chbEn = gbx.FindControlRecursive<CheckBox>("chbMOV_En_" + ID);
            chbEn.Checked = logs.Ativado;

            var chbBrk = gbx.FindControlRecursive<CheckBox>("chbMOV_Brk_" + ID);
            chbBrk.Checked = logs.EmFreio;

            var txtDirecaoSp = gbx.FindControlRecursive<TextBox>("txtMOV_SentidoSP_" + ID);
            // The set-point direction shows EmFreio when the servo-angle test above passes. The
            // actual direction below uses the log's own EmFreio flag instead.
            txtDirecaoSp.Text = enBrk ? Direcao.EmFreio.ToString() : logs.Sentido_SP.ToString();

            var txtDirecao = gbx.FindControlRecursive<TextBox>("txtMOV_Sentido_" + ID);
            txtDirecao.Text = logs.EmFreio ? Direcao.EmFreio.ToString() : logs.Sentido.ToString();

            if (cmbMOV_Temperatura_Componente.SelectedIndex > -1)
            {
                // SelectedIndex / 4 picks the component: indexes 0 to 3 pick the " Motor" series
                // and higher ones the " Driver" series, so index 5 gives ID + " Driver". Take
                // keeps idxMomentoAtual + 1 values, so min and max cover only the history up to
                // now.
                var la = graficoMovTemperatura.Series.FirstOrDefault(x => x.Titulo == ID + (cmbMOV_Temperatura_Componente.SelectedIndex / 4 == 0 ? " Motor" : " Driver")).Valores.Take(idxMomentoAtual + 1).ToList();

                var gbxTp = tabMovTemperatura.FindControlRecursive<GroupBox>("gpbMOV_Temperatura_" + ID);

                var txtTpAt = gbxTp.FindControlRecursive<TextBox>("txtMOV_TemperaturaAt_" + ID);
                // After the Take, la[idxMomentoAtual] is the last element, so the series needs at
                // least idxMomentoAtual + 1 values.
                txtTpAt.Text = la[idxMomentoAtual].ToString("0.00");

                var txtTpMn = gbxTp.FindControlRecursive<TextBox>("txtMOV_TemperaturaMn_" + ID);
                txtTpMn.Text = la.Min().ToString("0.00");

                var txtTpMx = gbxTp.FindControlRecursive<TextBox>("txtMOV_TemperaturaMx_" + ID);
                txtTpMx.Text = la.Max().ToString("0.00");

                // medias....
                int _sl = cmbMOV_Temperatura_Componente.SelectedIndex / 4;

                // Mean, median and mode span every log of the module, not just up to the current
                // moment as min and max do.
                txtMOV_Temperatura_Media.Text = LogsMovimentacao
                    .Where(x => x.Modulo_ID == ID)
                    .DefaultIfEmpty()
                    .Average(x => (_sl == 0 ? x.Temperatura : x.TemperaturaDriver)).ToString("0.00");

                // The median and mode come from FuncoesMatematicas and use the same per-log values
                // as the mean above.
                txtMOV_Temperatura_Mediana.Text = FuncoesMatematicas.CalcularMediana(LogsMovimentacao.Where(x => x.Modulo_ID == ID)
                    .DefaultIfEmpty()
                    .Select(x => (_sl == 0 ? x.Temperatura : x.TemperaturaDriver))
                    .ToList())
                    .ToString("0.00");

                txtMOV_Temperatura_Moda.Text = FuncoesMatematicas.CalcularModa(LogsMovimentacao.Where(x => x.Modulo_ID == ID)
                    .DefaultIfEmpty()
                    .Select(x => (_sl == 0 ? x.Temperatura : x.TemperaturaDriver))
                    .ToList())
                    .ToString("0.00");
            }

            if (cmbMOV_AlImentacao_Componente.SelectedIndex > -1)
            {
                // The title is one of five prefixes, then a space, then the ID, with the prefix
                // chosen by SelectedIndex / 4. For example, index 9 gives 2 and so "AB " + ID.
                var la = graficoMovAlimentacao.Series.FirstOrDefault(x => x.Titulo == new[] { "V", "AM", "AB", "W", "%" }[cmbMOV_AlImentacao_Componente.SelectedIndex / 4] + " " + ID).Valores.Take(idxMomentoAtual + 1).ToList();

                var gbxTp = tabMovAlimentacao.FindControlRecursive<GroupBox>("gpbMOV_Alimentacao_" + ID);

                var txtTpAt = gbxTp.FindControlRecursive<TextBox>("txtMOV_AlimentacaoAt_" + ID);
                txtTpAt.Text = la[idxMomentoAtual].ToString("0.00");

                var txtTpMn = gbxTp.FindControlRecursive<TextBox>("txtMOV_AlimentacaoMn_" + ID);
                txtTpMn.Text = la.Min().ToString("0.00");

                var txtTpMx = gbxTp.FindControlRecursive<TextBox>("txtMOV_AlimentacaoMx_" + ID);
                txtTpMx.Text = la.Max().ToString("0.00");

                // medias....
                int _sl = cmbMOV_AlImentacao_Componente.SelectedIndex / 4;

                // _sl indexes the log fields in the same order as the title prefixes: "V" goes
                // with Tensao, "AM" with Corrente_Motor, "AB" with Corrente_Barramento, "W" with
                // Potencia and "%" with CicloTrabalho.
                txtMOV_Alimentacao_Media.Text = LogsMovimentacao
                    .Where(x => x.Modulo_ID == ID)
                    .DefaultIfEmpty()
                    .Average(x => new[] { x.Tensao, x.Corrente_Motor, x.Corrente_Barramento, x.Potencia, x.CicloTrabalho }[_sl]).ToString("0.00");

                txtMOV_Alimentacao_Mediana.Text = FuncoesMatematicas.CalcularMediana(LogsMovimentacao.Where(x => x.Modulo_ID == ID)
                    .DefaultIfEmpty()
                    .Select(x => new[] { x.Tensao, x.Corrente_Motor, x.Corrente_Barramento, x.Potencia, x.CicloTrabalho }[_sl])
                    .ToList())
                    .ToString("0.00");

                txtMOV_Alimentacao_Moda.Text = FuncoesMatematicas.CalcularModa(LogsMovimentacao.Where(x => x.Modulo_ID == ID)
                    .DefaultIfEmpty()
                    .Select(x => new[] { x.Tensao, x.Corrente_Motor, x.Corrente_Barramento, x.Potencia, x.CicloTrabalho }[_sl])
                    .ToList())
                    .ToString("0.00");
            }
        }

        /// <summary>
        /// Syncs the actuator charts and panel to the current moment, then shows that moment's link
        /// quality and loop latency.
        /// </summary>
        private void AtualizarInformacoesAtuador()
        {
            // The null-conditional calls skip any chart that was never created. Invalidate makes
            // the actuator panel repaint.
            graficoAtu?.AtualizarDados(idxMomentoAtual);
            graficoErvas?.AtualizarDados(idxMomentoAtual);
            pnlAtuadores.Invalidate();

            var log = LogsAtuador.FirstOrDefault(x => x.Momento == MomentoAtual);
            // When no actuator log exists for this moment, both labels keep their earlier text.
            if (log is null)
                return;

            lblATU_QualidadeWifi.Text = $"Qualidade Wi-Fi: {log.QualidadeWifi} dBm";
            lblATU_LatenciaLoop.Text = $"Latencia de Loop: {log.LatenciaLoop} ms";
        }
    }
}
