/*
 * Refreshes the replay form's GPS, steering and movement panels for the log moment held in
 * MomentoAtual. Each routine looks up the log entries whose Momento equals MomentoAtual and fills
 * text boxes with their values, or with defaults where a value is null. It then repaints a panel,
 * or passes the data to the map or the charts. The GPS routine also sends the vehicle and base
 * positions to the map and builds the travelled path up to the current entry. The steering routine
 * repeats the same work for the four modules DF, DT, EF and ET.
 */
namespace LanveVio.Forms.Operacoes
{
    using LanveVio.Models;
    using static LanveVio.Models.Enums;
    using LanveVio.Models.Modules;
    using LanveVio.Models.Operadores;
    using LanveVio.Properties;
    using LanveVio.Services;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    public partial class frmResultadosOperacao : Form
    {
        private void AtualizarInformacoesGPS()
        {
            // The null-conditional defaults below cover an entry whose Gps is null.
            GPSModel sensoriamento_GPS = LogsOperacao.FirstOrDefault(x => x.Momento == MomentoAtual).Gps;

            txtGPS_Altitude.Text = (sensoriamento_GPS?.Altitude ?? 0).ToString();
            txtGPS_Data.Text = (sensoriamento_GPS?.DataHora ?? MomentoAtual).ToString("dd/MM HH:mm:ss");
            txtGPS_Latitude.Text = (sensoriamento_GPS?.Latitude ?? 0).ToString();
            txtGPS_Longitude.Text = (sensoriamento_GPS?.Longitude ?? 0).ToString();
            // The text is "N " when NTRIP is enabled, otherwise "B ", then the correction age (-1
            // if absent) and the fix quality. For example, NTRIP on with age 2 gives "N 2: "
            // followed by the quality name.
            txtGPS_Correcao.Text = ((sensoriamento_GPS?.Ntrip_ativado == true ? "N " : "B ") + (sensoriamento_GPS?.IdadeCorrecao ?? -1) + ": " + (sensoriamento_GPS?.QualidadeFix ?? TiposCorrecaoGPS.SemCorrecao));
            txtGPS_Precisao.Text = (sensoriamento_GPS?.PrecisaoCm ?? 0).ToString("0.00") + " cm";
            txtGPS_Satelites.Text = (sensoriamento_GPS?.NumeroSatelites?.valor ?? 0).ToString();

            LraSensoriamentoLogModel LoRa = LogsOperacao.FirstOrDefault(x => x.Momento == MomentoAtual).DadosLoRa;

            // Shows 0 when the base latitude or longitude equals 0. Otherwise it shows the
            // GPSUtils.DistanciaEntrePontos result from base to vehicle, with two decimals, in
            // metres.
            txtGPS_DistanciaBase.Text = (LoRa?.PosicaoBase?.Latitude == 0 || LoRa?.PosicaoBase?.Longitude == 0 ? 0 : GPSUtils.DistanciaEntrePontos(LoRa?.PosicaoBase ?? new GPSModel(), sensoriamento_GPS ?? new GPSModel())).ToString("0.00") + " m";

            // The vehicle marker is sent with the flag true and its LoRa address (0 if absent).
            // The base marker below uses false, and its address defaults to 1.
            GPSService.EnviarCoordenadasParaMapa((sensoriamento_GPS?.Latitude ?? 0), (sensoriamento_GPS?.Longitude ?? 0), (sensoriamento_GPS?.AnguloCarroDefinido ?? 0), true, LoRa?.EnderecoCarro ?? 0);
            GPSService.EnviarCoordenadasParaMapa(LoRa?.PosicaoBase?.Latitude ?? 0, LoRa?.PosicaoBase?.Longitude ?? 0, LoRa?.PosicaoBase?.AnguloCarroDefinido ?? 0, false, LoRa?.EnderecoBase ?? 1);

            // A log entry without Gps is shown as not initialized.
            lblGPS.ForeColor = (sensoriamento_GPS?.Inicializado != true ? Color.Red : Color.Black);

            // Invalidate queues a repaint, so the orientation panel redraws for the new moment.
            pnlOrientacaoGPS.Invalidate();

            //** ATUALIZA TRAJETÓRIA PERCORRIDA **


            var PontosTrajetoria = LogsOperacao.Select(x => new PontoTrajetoriaModel(TipoPontoRua.Indefinido) { Posicao = x.Gps }).ToList();

            //Busca o Operador Visual
            OperacaoSensoriamentoLogModel OP = LogsOperacao.FirstOrDefault(x => x.Momento == MomentoAtual);
            // OP is the same entry whose Gps was read above.
            VisualWorkerModel OperadorVisual = OP.OperadorVisual;

            //** ATUALIZA MAPA DE USO **
            var _lstPosicoesAtuadores = LogsOperacao.Select(x => x.Gps).ToList();

            // Atualiza... Filtrando pelo momento atual.... Necessário
            List<GPSModel> lstPosicoesAtuadores = _lstPosicoesAtuadores.Take(_lstPosicoesAtuadores.IndexOf(sensoriamento_GPS) + 1).ToList();
            // lstPosicoesAtuadores takes the positions up to and including the current entry's
            // Gps. If that Gps sits at index 4, the first 5 are kept. IndexOf returns -1 when it
            // is not found, so Take(0) yields an empty list.
            MapaDinamico.AtualizarDados(null, (float)OP.Trajetoria.AnguloCaminho, (float)(OP.Gps?.AnguloCarroDefinido ?? 0), sensoriamento_GPS, PontosTrajetoria, Models.Variaveis.OperacaoEmAndamento.Trajetoria?._TrajetoriaFixa, lstPosicoesAtuadores, Models.Variaveis.OperacaoEmAndamento.Mapa.TrajetoriaMapa, OP.Controle.SimulacaoMPC);
        }

        private void AtualizarInformacoesDirecional()
        {
            // Each call looks up the log entry for one module ID and fills the controls whose
            // names end with that ID.
            AtualizarInformacoesMotorDirecional("DF");
            AtualizarInformacoesMotorDirecional("DT");
            AtualizarInformacoesMotorDirecional("EF");
            AtualizarInformacoesMotorDirecional("ET");

            // Invalidate triggers a repaint of the orientation panel after all four modules are
            // refreshed.
            pnlOrientacaoDirecional.Invalidate();
        }

        private void AtualizarInformacoesMotorDirecional(string ID)
        {
            // The entry is filtered by module first, then by moment. It is null when this module
            // has no entry at MomentoAtual, and every field below then shows its default.
            DirSensoriamentoLogModel sensoriamento_direcional = LogsDirecional.Where(x => x.Modulo_ID == ID).FirstOrDefault(x => x.Momento == MomentoAtual);
            SensoriamentoMensagemJsonModel sensoriamento = LogsSensoriamento.FirstOrDefault(x => x.Momento == MomentoAtual);

            //Vai usar a leitura direta sem a filtragem por que esse formulário é só informativo, não é usado para o controle em si.
            double AnguloReal = sensoriamento_direcional?.AnguloLeitura ?? 0;
            // The rotation sign is -1, or +1 for EF and DT. An angle of 10 turns the DF image by
            // -10 and the EF image by +10.
            double rotacao = -1;
            Image ImagemRodaUsar = Resources.roda_superior;
            // Modules whose ID starts with "E" use a horizontally mirrored wheel image.
            if (ID.StartsWith("E")) { ImagemRodaUsar = FuncoesGlobais.EspelharImagemHorizontalmente(ImagemRodaUsar); }
            if (ID == "EF" || ID == "DT") { rotacao = 1; }
            // Controls are found inside tabDirecional by their prefix plus ID, for example
            // "picDIR_DF".
            TrocarImagem(FuncoesGlobais.FindControlRecursive<PictureBox>(tabDirecional, "picDIR_" + ID), FuncoesGlobais.RotacionarImagem(ImagemRodaUsar, (AnguloReal * rotacao)));
            // The label is green only when Inicializado is true. It is red when the value is false
            // or the entry is missing.
            FuncoesGlobais.FindControlRecursive<Label>(tabDirecional, "lblDIR_" + ID).ForeColor = sensoriamento_direcional?.Inicializado == true ? Color.Green : Color.Red;

            FuncoesGlobais.FindControlRecursive<TextBox>(tabDirecional, "txtDIR_AnguloSP_" + ID).Text = (sensoriamento_direcional?.Angulo_SP ?? 0).ToString();
            FuncoesGlobais.FindControlRecursive<TextBox>(tabDirecional, "txtDIR_Angulo_" + ID).Text = (sensoriamento_direcional?.AnguloLeitura ?? 0).ToString();
            FuncoesGlobais.FindControlRecursive<TextBox>(tabDirecional, "txtDIR_SentidoSP_" + ID).Text = (sensoriamento_direcional?.Sentido_SP ?? Sentido.Parado).ToString();
            FuncoesGlobais.FindControlRecursive<TextBox>(tabDirecional, "txtDIR_Sentido_" + ID).Text = (sensoriamento_direcional?.Sentido ?? Sentido.Parado).ToString();
            FuncoesGlobais.FindControlRecursive<TextBox>(tabDirecional, "txtDIR_Velocidade_" + ID).Text = (sensoriamento_direcional?.Velocidade ?? 0).ToString();
            FuncoesGlobais.FindControlRecursive<TextBox>(tabDirecional, "txtDIR_Folga_" + ID).Text = (sensoriamento_direcional?.FolgaMecanica ?? 0).ToString();
            // Controlar is shown as "Sim" only when true, and as "Não" when false or missing.
            FuncoesGlobais.FindControlRecursive<TextBox>(tabDirecional, "txtDIR_Controlar_" + ID).Text = (sensoriamento_direcional?.Controlar == true ? "Sim" : "Não");
            FuncoesGlobais.FindControlRecursive<TextBox>(tabDirecional, "txtDIR_Status_" + ID).Text = (sensoriamento_direcional?.SentidoReal ?? Sentido.Parado).ToString();
        }

        private void AtualizarInformacoesMovimentacao()
        {
            var LogsMovimentacaoFiltrado = LogsMovimentacao.Where(x => x.Momento == MomentoAtual).ToList();

            // The charts receive the index idxMomentoAtual rather than the moment value.
            graficoMovGeral.AtualizarDados(idxMomentoAtual);
            graficoMovTemperatura.AtualizarDados(idxMomentoAtual);
            graficoMovAlimentacao.AtualizarDados(idxMomentoAtual);

            // The four movement motors are refreshed with the same IDs used for steering.
            AtulizarDadosMotorMovimentacao("DF");
            AtulizarDadosMotorMovimentacao("DT");
            AtulizarDadosMotorMovimentacao("EF");
            AtulizarDadosMotorMovimentacao("ET");
        }
    }
}
