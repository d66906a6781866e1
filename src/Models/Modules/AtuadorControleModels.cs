using System;
using System.Collections.Generic;
using static LanveVio.Models.Enums;
using System.Windows.Forms;
using System.Linq;
using System.Drawing;

namespace LanveVio.Models.Modules
{


	/// <summary>
	/// CALIBRAMENTO
	/// </summary>
    public class CalibragemVazao
	{
		public DateTime IniciadoEm { get; set; }
        public double VolumeComputado { get; set; } = 0;
        public List<double> PressoesAferidas { get; set; } = new List<double>();
		/// <summary>
		/// Average throws InvalidOperationException when no pressures have been recorded yet.
		/// </summary>
		public double PressaoMedia { get { return PressoesAferidas.Average(); } }
		public double MassaInicial { get; set; } = 0;
		public double MassaFinal { get; set; } = 0;
		/// <summary>
		/// Scales the mass difference by 1000. For example, 1.250 - 1.100 = 0.150 becomes 150.
		/// </summary>
		public double MassaPerdida { get { return ((MassaInicial - MassaFinal) * 1000); } }
		public int QtdPulsos { get; set; } = 0;
		public bool Calibrando { get; set; } = false;
		public double Periodo { get; set; } = 0;
		/// <summary>
		/// 10 * 1000 = 10000, in the same milliseconds-style units as the other time values.
		/// </summary>
		public double TempoCalibragem { get; set; } = 10 * 1000;
		public double VolumeCalculado { get; set; } = 0;
		/// <summary>
		/// Division is in double, so a zero Periodo yields Infinity or NaN rather than an
		/// exception.
		/// </summary>
		public double Q { get { return VolumeComputado / Periodo; } }
		public double d { get { return MassaPerdida / VolumeComputado; } }
		public double x { get { return VolumeComputado / QtdPulsos; } }
		/// <summary>
		/// Whenever QtdPulsos is nonzero this multiplies back to VolumeComputado. With zero pulses
		/// it is NaN.
		/// </summary>
		public double Q2 { get { return x * QtdPulsos; } }
    }
    public class AtuadorFuncoesGerais
    {
        public static void DesenharAtuadores(object sender, System.Windows.Forms.PaintEventArgs e, List<AtuBicoSensoriamentoLogModel> Bicos, bool BombaLigada,double PressaoLinha,double TempoBombaAtuada)
        {
            // Obtém o painel que acionou o evento de pintura
            var panel = (Panel)sender;
            panel.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.SetValue(panel, true, null);

			// Obtém o objeto Graphics do painel para poder desenhar no seu contexto gráfico
			var graphics = e.Graphics;



			// Número de atuadores, que corresponde ao número de bicos
			int numAtuadores = Bicos.Count;

            // Largura total do painel, usada para calcular a posição dos atuadores
            int panelWidth = panel.Width;

            // Diâmetro dos círculos que representam os atuadores
            int diametro = 40;

            int diametroIndicador = (diametro / 2);

            // Espaçamento entre os atuadores para distribuí-los uniformemente no painel
            int espacoEntreAtuadores = (panelWidth - (diametro * numAtuadores)) / (numAtuadores + 1);

            // Posição vertical fixa onde os atuadores serão desenhados, a um terço da altura livre do painel
            int posicaoYAtuador = (panel.Height - diametro) / 3;

            // Loop para desenhar cada atuador (círculo)
            for (int i = 0; i < numAtuadores; i++)
            {
                // Calcula a posição X do círculo
                // Começa com um espaço à esquerda para ajustar o primeiro atuador
                // e faz o espaçamento dinâmico entre os círculos para distribuí-los horizontalmente
                int posicaoXAtuador = espacoEntreAtuadores + i * (diametro + espacoEntreAtuadores);

                // Desenha o contorno do círculo e o preenche se o bico estiver atuado
                graphics.DrawEllipse(System.Drawing.Pens.Red, posicaoXAtuador, posicaoYAtuador, diametro, diametro);
                if (Bicos[i].Atuado)
                {
                    graphics.FillEllipse(System.Drawing.Brushes.Red, posicaoXAtuador, posicaoYAtuador, diametro, diametro);
                }

                // Texto a ser exibido no centro do círculo
                string text = Bicos[i].ID;
                // Define a fonte do texto
                System.Drawing.Font font = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Bold);
                // Mede o tamanho do texto
                System.Drawing.SizeF textSize = graphics.MeasureString(text, font);

                // Calcula as coordenadas X e Y para centralizar o texto no círculo
                float textX = posicaoXAtuador + (diametro - textSize.Width) / 2; // Centralizar horizontalmente
                float textY = posicaoYAtuador + (diametro - textSize.Height) / 2; // Centralizar verticalmente

                // Desenha o texto centralizado dentro do círculo
                graphics.DrawString(text, font, System.Drawing.Brushes.Black, textX, textY);




				// média de vazão
		        string textoVazao = $"{Bicos[i].MediaNivelFluxo:0.0} mL/s";
                System.Drawing.Font fonteVazao = new System.Drawing.Font("Arial", 6, System.Drawing.FontStyle.Regular);
               	System.Drawing.SizeF tamanhoVazao = graphics.MeasureString(textoVazao, fonteVazao);
                float vazaoX = posicaoXAtuador + diametro + 3;
                float vazaoY = textY + 3;

				// Desenha o texto da vazão à direita do círculo, um pouco abaixo do nome
				graphics.DrawString(textoVazao, fonteVazao, System.Drawing.Brushes.Gray, vazaoX, vazaoY);



				// Texto a ser exibido abaixo do círculo
                string textAtu = $"{Bicos[i].Atuacoes:000}";

                // Define a fonte para o texto
                System.Drawing.Font fontAtu = new System.Drawing.Font("Arial", 8, System.Drawing.FontStyle.Bold);

                // Mede o tamanho do texto para ajustar a posição
                System.Drawing.SizeF textSizeAtu = graphics.MeasureString(textAtu, fontAtu);

                // Calcula as coordenadas X e Y para centralizar o texto abaixo do círculo
                float textXAtu = posicaoXAtuador + (diametro - textSizeAtu.Width) / 2; // Centralizar horizontalmente
                float textYAtu = diametro + posicaoYAtuador + 5; // 5 pixels abaixo do círculo

                // Desenha o texto centralizado abaixo do círculo
                graphics.DrawString(textAtu, fontAtu, System.Drawing.Brushes.Black, textXAtu, textYAtu);


				// tempo atuado
				string textTempoAtuado = $"{(Bicos[i].TempoAtuado/1000):0.0}s";

                System.Drawing.Font fontTempoAtuado = new System.Drawing.Font("Arial", 7, System.Drawing.FontStyle.Regular);

                System.Drawing.SizeF textSizeTempoAtuado = graphics.MeasureString(textTempoAtuado, fontTempoAtuado);

                float textXTempoAtuado = posicaoXAtuador + (diametro - textSizeTempoAtuado.Width) / 2; // Centralizar horizontalmente
                float textYTempoAtuado = posicaoYAtuador - textSizeTempoAtuado.Height - 3; // 3 pixels acima do círculo

                graphics.DrawString(textTempoAtuado, fontTempoAtuado, System.Drawing.Brushes.Gray, textXTempoAtuado, textYTempoAtuado);




				// Desenhar o indicador de status do bico no canto inferior direito do círculo

				int posX = (Convert.ToInt32((posicaoXAtuador + (diametro )) - (diametroIndicador/1.3)));
                int posY = (Convert.ToInt32((posicaoYAtuador + diametro) - (diametroIndicador / 1.3)));

				System.Drawing.Pen pen = System.Drawing.Pens.Blue; // Cor do círculo (borda)
				System.Drawing.Brush brush = Bicos[i].StatusBico? System.Drawing.Brushes.Blue : System.Drawing.Brushes.Transparent; // Cor do preenchimento

                // Desenhar o círculo
                graphics.DrawEllipse(pen, posX, posY, diametroIndicador, diametroIndicador);

                graphics.FillEllipse(brush, posX, posY, diametroIndicador, diametroIndicador);
            }


			int tamCirculo = 20;
			// The pump sits 20 px in from the lower right corner regardless of how many nozzles
			// there are.
			int posXBomba = panel.Width - tamCirculo - 20;
            int posYBomba = panel.Height - tamCirculo - 20;

            // Desenha o contorno do círculo
            graphics.DrawEllipse(System.Drawing.Pens.Black, posXBomba, posYBomba, tamCirculo, tamCirculo);

            // Preenche o círculo com a cor correspondente
            graphics.FillEllipse(BombaLigada ? System.Drawing.Brushes.Green : System.Drawing.Brushes.Gray, posXBomba, posYBomba, tamCirculo, tamCirculo);


			// Coordenadas do centro do círculo
			int centerX = posXBomba + tamCirculo / 2;
			int centerY = posYBomba + tamCirculo / 2;
			int diametroArcos = tamCirculo - 6;

			// Desenhar os arcos dentro do círculo
			System.Drawing.Pen pen2 = new System.Drawing.Pen(System.Drawing.Color.Black, 1);

			// The two 180° arcs, from 45° and from 225°, together trace a full inner ring 14 px
			// wide inside the 20 px pump circle.
			graphics.DrawArc(pen2, centerX - diametroArcos / 2, centerY - diametroArcos / 2, diametroArcos, diametroArcos, 45, 180);
            graphics.DrawArc(pen2, centerX - diametroArcos / 2, centerY - diametroArcos / 2, diametroArcos, diametroArcos, 225, 180);


			// Definir as dimensões do retângulo 
			int larguraRetangulo = 5; // Largura do retângulo 
			int alturaRetangulo = 15; // Altura do retângulo 

			// Calcular a posição do retângulo para que fique centralizado e acima do círculo
			int posXRetangulo = posXBomba + tamCirculo / 2 - larguraRetangulo / 2;
            int posYRetangulo = posYBomba - alturaRetangulo; // Posiciona o retângulo acima do círculo

            // Desenhar o retângulo
            graphics.FillRectangle(System.Drawing.Brushes.Black, posXRetangulo, posYRetangulo, larguraRetangulo, alturaRetangulo);

			// tempo atuado da bomba
			string textTempoBombaAtuado = $"{(TempoBombaAtuada / 1000):0.0}s";

			System.Drawing.Font fontTempoBombaAtuado = new System.Drawing.Font("Arial", 6, System.Drawing.FontStyle.Regular);

			System.Drawing.SizeF textSizeTempoBombaAtuado = graphics.MeasureString(textTempoBombaAtuado, fontTempoBombaAtuado);

			float textXTempoBombaAtuado = posXBomba + tamCirculo / 2 - textSizeTempoBombaAtuado.Width / 2; // Centralizar horizontalmente
			// Placed 16 px above the circle so the text clears the 15 px bar drawn directly above
			// it.
			float textYTempoBombaAtuado = posYBomba - textSizeTempoBombaAtuado.Height - 16; // 16 pixels acima do círculo

			graphics.DrawString(textTempoBombaAtuado, fontTempoBombaAtuado, System.Drawing.Brushes.Gray, textXTempoBombaAtuado, textYTempoBombaAtuado);



			string textPressao = $"{PressaoLinha:0.0} psi";

			System.Drawing.Font fontPressao = new System.Drawing.Font("Arial", 6, System.Drawing.FontStyle.Regular);

			System.Drawing.SizeF textSizePressao = graphics.MeasureString(textPressao, fontPressao);

			float textXPressao = posXBomba + tamCirculo / 2 - textSizePressao.Width / 2; // Centralizar horizontalmente
			float textYPressao = posYBomba + tamCirculo + 2; // 2 pixels abaixo do círculo

			graphics.DrawString(textPressao, fontPressao, System.Drawing.Brushes.Black, textXPressao, textYPressao);
		}
	}
}
