/*
 * Fills the MPC debug tree and paints the form's gauge and overlay panels for the currently
 * selected moment. The tree is built from the controller's per-candidate cost metrics. The panels
 * show orientation dials, actuators, a tilt chart and a corridor overlay on the camera image. Data
 * is looked up either by indexing LogsOperacao with idxMomentoAtual or by matching Momento against
 * MomentoAtual in LogsOperacao or LogsAtuador, so both must point at the same moment. Orientation
 * panels hand their angles to DesenharInclinacao with a fixed 90, and the actuator panel hands its
 * values to AtuadorFuncoesGerais.DesenharAtuadores.
 */
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using LanveVio.Models.Operadores;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using static LanveVio.Models.FuncoesGlobais;

namespace LanveVio.Forms.Operacoes
{
	public partial class frmResultadosOperacao : Form
	{
		/// <summary>
		/// Clears and rebuilds tvwMPC for the log at idxMomentoAtual. Ranks are computed over every
		/// candidate before grouping, so a candidate's rank is the same whichever group it lands
		/// in.
		/// </summary>
		private void AtualizarInformacoesMPC()
		{
			// Painel de debugs MPC: cada nó principal (pai) representa um grupo de candidatos
			// com o mesmo TipoMovimentoDirecional (Dir/Esq/Frente/Tras). Dentro do grupo, os nós-filha
			// são apenas strings que representam o candidato (ex.: "ang 6.831°"). Ao expandir um
			// filho, aparecem todos os detalhes daquele candidato.
			//
			// Além disso, o rank dos candidatos (#1, #2, ...) é calculado no universo
			// completo ordenado pelo custo selecionado, para que a gente não mude o comportamento do Manager,
			// apenas a visualização.

			bool ordenarPorCustoTotal = true;
			// Maps candidate key strings to metric records; every key is later parsed with
			// CandMpcKey.ParseKey for its movement type and angle.
			var met = LogsOperacao[idxMomentoAtual].Controle.DebugCustoMpc;

			var tv = tvwMPC;
			// Suspends redrawing while nodes are added; it must stay paired with EndUpdate at the
			// end of the method.
			tv.BeginUpdate();
			tv.Nodes.Clear();

			// Ordenação global pelo custo selecionado
			var ordenadosGlobais = met
				.Select(kv => new { Key = kv.Key, Cost = ordenarPorCustoTotal ? kv.Value.custo_total : kv.Value.custo_map })
				.OrderBy(x => x.Cost)
				.ToList();

			// Mapa de Key -> (rank, custo, delta) calculado no universo completo
			var rankPorChave = new Dictionary<string, (int rank, double cost, double delta)>();
			// Ranks are 1-based in ascending cost, and delta is the gap to the next more expensive
			// candidate, with 0 for the last one. For costs 1.2, 1.5 and 2.0 this gives ranks 1,
			// 2, 3 with deltas 0.3, 0.5, 0.0. OrderBy is stable, so equal costs keep met's
			// enumeration order.
			for (int i = 0; i < ordenadosGlobais.Count; i++)
			{
				double delta = i < ordenadosGlobais.Count - 1 ? ordenadosGlobais[i + 1].Cost - ordenadosGlobais[i].Cost : 0.0;
				rankPorChave[ordenadosGlobais[i].Key] = (i + 1, ordenadosGlobais[i].Cost, delta);
			}

			// Agrupa por TipoMovimentoDirecional (Dir/Esq/Frente/Tras) e ordena os grupos
			var gruposPorTipoMovimento = met
				.GroupBy(kv => CandMpcKey.ParseKey(kv.Key).Tipo)
				.OrderBy(gr => gr.Key.ToString());

			// Groups are ordered by the enum name as text, so the order is alphabetical rather
			// than by enum value.
			foreach (var diretrizGrupo in gruposPorTipoMovimento)
			{
				// Nó PAI: o tipo de movimento (Dir, Esq, Frente, Tras)
				var nodeDir = tv.Nodes.Add(diretrizGrupo.Key.ToString());

				// Candidatos deste grupo, ordenados pelo ângulo (menor -> maior)
				foreach (var kv in diretrizGrupo.OrderBy(kv => CandMpcKey.ParseKey(kv.Key).AngDeg))
				{
					// The key is parsed again here, after the parses used for grouping and
					// sorting.
					var k = CandMpcKey.ParseKey(kv.Key);
					var v = kv.Value;
					// This lookup cannot miss, since rankPorChave was filled from the same met
					// entries.
					var rinfo = rankPorChave[kv.Key];

					// Nó FILHA: o candidato em si (só com "ang X° #... Δ ... ctot=...")
					var angSign = k.AngDeg.ToString("+0.00;-0.00;0.00", CultureInfo.InvariantCulture);
					var lbl = ordenarPorCustoTotal ? "ctot" : "cmap";
					var labelCusto = ordenarPorCustoTotal ? v.custo_total : v.custo_map;

					// Produces labels like "ang +6.83°  #1  Δ=0.300  ctot=1.2000".
					var nodeCandidato = nodeDir.Nodes.Add(
						$"ang {angSign}°  #{rinfo.rank}  Δ={rinfo.delta:0.000}  {lbl}={labelCusto:0.0000}"
					);
					// Keeps the raw key string on the node so it can be matched back to its entry
					// in met.
					nodeCandidato.Tag = kv.Key;

					// Rank 1 is shown bold green and rank 2 orange; other ranks keep the tree's
					// default style.
					if (rinfo.rank == 1)
					{
						nodeCandidato.NodeFont = new Font(tv.Font, FontStyle.Bold);
						nodeCandidato.ForeColor = Color.ForestGreen;
					}
					else if (rinfo.rank == 2)
					{
						nodeCandidato.ForeColor = Color.DarkOrange;
					}

					// Runs after the rank styling, so a candidate flagged melhor is always bold
					// dark blue, even when it is also rank 1. A blue node without rank 1 therefore
					// marks a flagged candidate that is not the cheapest by the selected cost.
					if (v.melhor)
					{
						nodeCandidato.NodeFont = new Font(tv.Font, FontStyle.Bold);
						nodeCandidato.ForeColor = Color.DarkBlue;
					}

					// ====== Dentro do candidato: grupos de info pose/erros/custos/pesos ======

					// Pose / Alvo
					var nPose = nodeCandidato.Nodes.Add("Pose/Alvo");
					nPose.Nodes.Add($"Rover: X={v.x_sim:0.00000}  Y={v.y_sim:0.00000}  θ={v.theta_sim:0.00}");
					nPose.Nodes.Add($"Alvo: X={v.x_alvo:0.00000}  Y={v.y_alvo:0.00000}");

					// Erros
					var nErros = nodeCandidato.Nodes.Add("Erros");
					nErros.Nodes.Add($"Posição={v.erro_posicao:0.00000}  Normalizado={v.erro_posicao_n:0.00000}");
					nErros.Nodes.Add($"Orientação={v.erro_orientacao:0.00000}  Normalizado={v.erro_orientacao_n:0.00000}");
					nErros.Nodes.Add($"Suavização={v.erro_suavizacao:0.00000}");
					nErros.Nodes.Add($"Ré={v.erro_re:0.00000}");
					nErros.Nodes.Add($"Lateral={v.erro_lateral:0.00000}  Normalizado={v.erro_lateral_n:0.00000}");

					// Custos
					var nCustos = nodeCandidato.Nodes.Add("Custos");
					nCustos.Nodes.Add($"Posição={v.custo_posicao:0.00000}");
					nCustos.Nodes.Add($"Orientação={v.custo_orientacao:0.00000}");
					nCustos.Nodes.Add($"Suavização={v.custo_suavizacao:0.00000}");
					nCustos.Nodes.Add($"Ré={v.custo_re:0.00000}");
					nCustos.Nodes.Add($"Ideal={v.custo_visual_worker:0.00000}");
					nCustos.Nodes.Add($"Lateral={v.custo_lateral:0.00000}");
					nCustos.Nodes.Add($"Lateral Derivado={v.custo_lateral_d:0.00000}");
					nCustos.Nodes.Add($"Lateral Flip={v.custo_flip:0.00000}");
					nCustos.Nodes.Add($"Somatória={v.custo_map:0.00000}");
					nCustos.Nodes.Add($"Total={v.custo_total:0.00000}");

					// Pesos
					var nPesos = nodeCandidato.Nodes.Add("Pesos");
					nPesos.Nodes.Add($"Posição={v.peso_posicao:0.00}");
					nPesos.Nodes.Add($"Orientação={v.peso_orientacao:0.00}");
					nPesos.Nodes.Add($"Suavização={v.peso_suavizacao:0.00}");
					nPesos.Nodes.Add($"Ré={v.peso_re:0.00}");
					nPesos.Nodes.Add($"Ideal={v.peso_ideal:0.00}");
					nPesos.Nodes.Add($"Lateral={v.peso_lateral:0.00}");

					// The per-movement-type weights are optional, so their sub-node is only added
					// when the dictionary is present.
					if (v.peso_tipo_movimento != null)
					{
						var nTipoMov = nPesos.Nodes.Add("Tipo de Movimento");
						foreach (var kvPeso in v.peso_tipo_movimento)
							nTipoMov.Nodes.Add($"{kvPeso.Key}: {kvPeso.Value:0.00}");
					}
				}
			}

			// Expands every level, including each candidate's detail groups.
			tv.ExpandAll();
			tv.EndUpdate();
		}

		private void pnlOrientacaoDirecional_Paint(object sender, PaintEventArgs e)
		{
			// If no log matches the current moment, or it has no Controle, the dial shows 0.
			var log = LogsOperacao.FirstOrDefault(x => x.Momento == MomentoAtual);
			var orientacao = log?.Controle?.Angulo ?? 0.0;
			var orientacao2 = log?.Controle?.TiposControle?.FirstOrDefault(x => x.Tipo == T_Code.Dir)?.UltimaDirecao ?? default(Direcao);

			DesenharInclinacao((Panel)sender, e, (float)orientacao, 90, null);
		}
		/// <summary>
		/// Draws the GPS real orientation as the main angle and the movement orientation as the
		/// second one, with 0 for any missing value.
		/// </summary>
		private void pnlOrientacaoGPS_Paint(object sender, PaintEventArgs e)
		{
			var log = LogsOperacao.FirstOrDefault(x => x.Momento == MomentoAtual);
			var gps = log?.Gps;
			var orientacao1 = gps?.OrientacaoReal ?? 0.0;
			var orientacao2 = gps?.OrientacaoMovimento ?? 0.0;

			DesenharInclinacao((Panel)sender, e, (float)orientacao1, 90, (float)orientacao2);
		}
		private void pnlOrientacaoMagnetometro_Paint(object sender, PaintEventArgs e)
		{
		}
		private void pnlOrientacaoCaminho_Paint(object sender, PaintEventArgs e)
		{
			var log = LogsOperacao.FirstOrDefault(x => x.Momento == MomentoAtual);
			// Uses the next trajectory point's orientation as the main angle and the path angle as
			// the second.
			var orientacao1 = log?.Trajetoria.ProximoPonto.Orientacao ?? 0.0;
			var orientacao2 = log?.Trajetoria.AnguloCaminho ?? 0.0;

			DesenharInclinacao((Panel)sender, e, (float)orientacao1, 90, (float)orientacao2);
		}

		private void pnlOrientacaoDif_Paint(object sender, PaintEventArgs e)
		{
			// Averages the orientation error over every log at this moment, falling back to 0 when
			// there are none.
			var logs = LogsOperacao.Where(x => x.Momento == MomentoAtual).ToList();
			var orientacao1 = logs.Any() ? logs.Average(x => x.Trajetoria.ErroOrientacaoAngularProximoPonto) : 0.0;

			DesenharInclinacao((Panel)sender, e, (float)orientacao1, 90, null);
		}

		private void pnlAtuadores_Paint(object sender, PaintEventArgs e)
		{
			var log = LogsAtuador.FirstOrDefault(x => x.Momento == MomentoAtual);
			// Nothing is drawn when no actuator log exists for the current moment.
			if (log == null)
				return;
			var bicosPosicoes = log.Bicos;
			// The sprayer counts as spraying whenever pump power is above zero.
			var pulverizando = log.PotenciaBomba > 0;
			var pressaoLinha = log.PressaoLinha;
			var tempoAatuado = log.TempoPulverizadorAtuado;
			AtuadorFuncoesGerais.DesenharAtuadores(pnlAtuadores, e, bicosPosicoes, pulverizando, pressaoLinha, tempoAatuado);
		}

		/// <summary>
		/// Draws a two-axis tilt chart with a ±90 grid and a red dot at the IMU's lateral and
		/// frontal inclination.
		/// </summary>
		private void pnlInclinacao_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			int centroX = pnlInclinacao.Width / 2;
			int centroY = pnlInclinacao.Height / 2;
			int pontoSize = 10;

			// Desenha o retângulo arredondado
			GraphicsPath path = new GraphicsPath();
			int h = 20;
			// Four arcs of diameter h at the corners, joined by CloseAllFigures, give a rounded
			// rectangle with a 10 px corner radius.
			path.AddArc(0, 0, h, h, 180, 90);
			path.AddArc(pnlInclinacao.Width - h, 0, h, h, 270, 90);
			path.AddArc(pnlInclinacao.Width - h, pnlInclinacao.Height - h, h, h, 0, 90);
			path.AddArc(0, pnlInclinacao.Height - h, h, h, 90, 90);
			path.CloseAllFigures();

			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.FillPath(new SolidBrush(Color.LightBlue), path);
			g.DrawPath(new Pen(Color.DarkBlue, 2), path);

			// Desenha linhas de grade
			Pen gridPen = new Pen(Color.Gray, 1);
			g.DrawLine(gridPen, centroX, 0, centroX, pnlInclinacao.Height);
			g.DrawLine(gridPen, 0, centroY, pnlInclinacao.Width, centroY);

			// Desenha as linhas de indicação
			for (int angulo = -90; angulo <= 90; angulo += 15)
			{
				// Posições horizontal e vertical
				int posX = centroX + (angulo * (pnlInclinacao.Width / 2 - pontoSize) / 90);
				// Maps -90..90 onto ±(half size − pontoSize) in integer arithmetic, multiplying
				// before dividing. With a 200 px width, 45° gives 45 * 90 / 90 = 45, so posX =
				// 145. Y is subtracted so that positive angles point up.
				int posY = centroY - (angulo * (pnlInclinacao.Height / 2 - pontoSize) / 90);

				// Linhas a partir do centro
				g.DrawLine(gridPen, centroX, centroY, posX, centroY);
				g.DrawLine(gridPen, centroX, centroY, centroX, posY);
			}

			// Desenha os valores de indicação
			for (int angulo = -90; angulo <= 90; angulo += 15)
			{
				// Posições horizontal e vertical
				int posX = centroX + (angulo * (pnlInclinacao.Width / 2 - pontoSize) / 90);
				int posY = centroY - (angulo * (pnlInclinacao.Height / 2 - pontoSize) / 90);

				// Short ticks cross each axis, with labels offset roughly 10 px to sit beside
				// them.
				g.DrawLine(gridPen, posX, centroY - 5, posX, centroY + 5);
				g.DrawString(angulo.ToString(), 
					new Font("Arial", 8), 
					Brushes.Black, posX - 10, centroY + 10);

				g.DrawLine(gridPen, centroX - 5, posY, centroX + 5, posY);
				g.DrawString(angulo.ToString(), 
					new Font("Arial", 8), 
					Brushes.Black, centroX + 10, posY - 5);
			}

			// With no log or no IMU data, both inclinations default to 0 and the dot sits in the
			// centre.
			var Valores = LogsOperacao.FirstOrDefault(x => x.Momento == MomentoAtual)?.IMU;

			// Uses the same scaling as the grid, with the int cast taken after scaling. Values
			// beyond ±90 place the dot outside the labelled range.
			int x = centroX + (int)((Valores?.InclinacaoLateral ?? 0) * (pnlInclinacao.Width / 2 - pontoSize) / 90);
			int y = centroY - (int)((Valores?.InclinacaoFrontal ?? 0) * (pnlInclinacao.Height / 2 - pontoSize) / 90);

			Brush bol = new SolidBrush(Color.Red);
			g.FillEllipse(bol, x - pontoSize, y - pontoSize, pontoSize * 2, pontoSize * 2);
		}

		private void pnlCaminho_Paint(object sender, PaintEventArgs e)
		{
			// The overlay is only drawn when the corridor checkbox is ticked.
			if (!chbDesenharCorredor.Checked)
				return;

			// Corridor width in segmentation-image pixels; half of it is drawn on each side of a
			// centre.
			var corredorWidthReal = 100;

			Panel pb = (Panel)sender;
			Graphics g = e.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias;

			var segBase = LogsOperacao[idxMomentoAtual].OperadorVisual?.Analises?.segmentacao;

			if (segBase == null) return;

			var centros = segBase.centros_corredor;
			// At least two centres are needed for a polyline.
			if (centros == null || centros.Count < 2) return;

			// cálculo da área real da imagem dentro do painel
			Rectangle area = pb.ClientRectangle;
			var img = pb.BackgroundImage;
			// Without a background image there is no area to map the points onto.
			if (img == null) return;
			Size imgSize = img.Size;
			var layout = pb.BackgroundImageLayout;
			Rectangle destRect;
			// Recomputes where WinForms draws the background image, so points land on the image
			// rather than on the panel. None uses the natural size at the top-left, Center centres
			// it, and Tile and Stretch use the whole client area.
			switch (layout)
			{
				case ImageLayout.None:
					destRect = new Rectangle(area.Location, imgSize);
					break;
				case ImageLayout.Tile:
					destRect = area;
					break;
				case ImageLayout.Center:
					destRect = new Rectangle(area.X + (area.Width - imgSize.Width) / 2, area.Y + (area.Height - imgSize.Height) / 2, imgSize.Width, imgSize.Height);
					break;
				case ImageLayout.Stretch:
					destRect = area;
					break;
				default:
				// Zoom, and any other layout, scales uniformly by the smaller ratio and centres
				// the result. For a 400x400 panel and a 640x480 image the ratios are 0.625 and
				// 0.833, so the image is 400x300 at y = 50.
				case ImageLayout.Zoom:
					float ratioX = (float)area.Width / imgSize.Width;
					float ratioY = (float)area.Height / imgSize.Height;
					float ratio = Math.Min(ratioX, ratioY);
					int bw = (int)(imgSize.Width * ratio);
					int bh = (int)(imgSize.Height * ratio);
					int bx = area.X + (area.Width - bw) / 2;
					int by = area.Y + (area.Height - bh) / 2;
					destRect = new Rectangle(bx, by, bw, bh);
					break;
			}

			// fatores de conversão baseados na imagem original que gerou PointFs
			float sx = (float)destRect.Width / Math.Max(1, segBase.width);
			// Scales from the segmentation's own width and height, not the bitmap size, because
			// the centres are in segmentation coordinates. Math.Max(1, …) avoids division by zero.
			float sy = (float)destRect.Height / Math.Max(1, segBase.height);

			// largura do corredor em pixels na escala da imagem real
			float corredorWidth = (float)(corredorWidthReal * sx * 0.5);

			// padrões de desenho
			Pen penLinha = new Pen(Color.FromArgb(255, 255, 0), 2f);
			Pen penNormal = new Pen(Color.FromArgb(255, 0, 255), 1.5f);
			Brush brushPonto = new SolidBrush(Color.FromArgb(255, 255, 0));
			float raioPonto = 3.5f;

			// conversão e plot helper
			PointF Map(double[] p) => new PointF((float)(destRect.X + p[0] * sx), (float)(destRect.Y + p[1] * sy));

			// Converte todos os pontos para pixels
			var pts = centros
				.Where(p => p != null && p.Length >= 2)
				.Select(Map)
				.ToArray();

			// Entries that are null or shorter than two values are dropped first, so the count is
			// checked again.
			if (pts.Length < 2) return;

			// Linha líder conectando os centros
			g.DrawLines(penLinha, pts);

			// Pontos e linhas do corredor
			for (int i = 0; i < pts.Length; i++)
			{
				var p0 = pts[i];
				g.FillEllipse(brushPonto, p0.X - raioPonto, p0.Y - raioPonto, 2 * raioPonto, 2 * raioPonto);
				// The corridor crossbar is always horizontal, spanning ±corredorWidth around each
				// centre.
				g.DrawLine(penNormal, p0.X - corredorWidth, p0.Y, p0.X + corredorWidth, p0.Y);
			}
		}
	
	}
}
