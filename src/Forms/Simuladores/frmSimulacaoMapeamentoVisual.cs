/*
 * Lets a user step through a folder of camera images, publish each one to a visual worker over
 * Redis, and then view the worker's segmentation frame with the detected corridor drawn on it,
 * next to the current control set-points. Choosing a folder sorts the images by their numeric
 * prefix and resets the position. Each move to a new image shows it and starts a background task
 * that publishes the path, waits, and refreshes the screen. That refresh reads the shared
 * operation state, draws off the UI thread, and hands every control update back through Invoke.
 */
using LanveVio.Models;
using LanveVio.Models.Operadores;
using static LanveVio.Models.Variaveis;
using LanveVio.Services;
using LanveVio.Services.Operadores;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace LanveVio.Forms.Simuladores
{
    public class frmSimulacaoMapeamentoVisual : Form
    {
        PictureBox imgOriginal;
        PictureBox imgSegmentacao;
        Button btnIniciarSimulacao;
        Button btnCarregarFotos;
        Button btnProximo;
        Button btnAnterior;
        Label lblErroAngular;
        Label lblErroLateral;
        Label lblStatusCarro;
        Label lblVelocidadeSP;
        Label lblAnguloSP;
        Label lblTipoMovimento;
        TextBox txtErroAngular;
        TextBox txtErroLateral;
        TextBox txtStatusCarro;
        TextBox txtVelocidadeSP;
        TextBox txtAnguloSP;
        TextBox txtTipoMovimento;
        Label lblInfo;

        /// <summary>
        /// Paths sorted by numeric prefix; indiceAtual is a zero-based index into this list and is
        /// shown 1-based in lblInfo.
        /// </summary>
        List<string> imagens = new List<string>();
        int indiceAtual = 0;
        private TextBox txtImagemAtual;
        private Button btnIr;
        private Button btnAtualizar;
        private string pastaSelecionada = "";
        private readonly object imgLock = new object();
        private IContainer components = null;

        public frmSimulacaoMapeamentoVisual()
        {
            InitializeComponent();
        }

        private void btnCarregarFotos_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog fbd = new FolderBrowserDialog())
            {
                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    pastaSelecionada = fbd.SelectedPath;
                    // Sorts by the number before the first underscore, so "12_rgb.jpeg" (12) comes
                    // before "100_rgb.jpeg" (100), unlike plain string order; a prefix that is not
                    // a number maps to int.MaxValue and sorts last.
                    imagens = Directory
                        .GetFiles(pastaSelecionada, "*_rgb.jpeg", SearchOption.TopDirectoryOnly)
                        .OrderBy(f =>
                        {
                            var nome = Path.GetFileNameWithoutExtension(f);
                            var numero = nome.Split('_').FirstOrDefault();
                            return int.TryParse(numero, out int n) ? n : int.MaxValue;
                        })
                        .ToList();
                    indiceAtual = 0;
                    MostrarImagemAtual();
                }
            }
        }

        private void MostrarImagemAtual()
        {
            // Any index outside the list makes this a no-op, so a bad index leaves the previous
            // image on screen.
            if (imagens.Count == 0 || indiceAtual < 0 || indiceAtual >= imagens.Count) return;
            var caminho = imagens[indiceAtual];
            // The image is copied into a new Bitmap and the file-backed one is disposed, which
            // releases the lock GDI+ holds on the source file.
            using (var img = new Bitmap(caminho))
            {
                imgOriginal.Image = new Bitmap(img);
            }
            lblInfo.Text = $"{indiceAtual + 1}/{imagens.Count} - {Path.GetFileName(caminho)}";
            // The task is not awaited, so the handler returns at once and each navigation click
            // starts its own publish-and-refresh task.
            Task.Run(async () => { await EnviarImagemVisualWorker(caminho); });
        }

        /// <summary>
        /// Runs on a pool thread: it fetches the segmentation frame, draws the corridor, then sets
        /// the text boxes through Invoke because they belong to the UI thread.
        /// </summary>
        void AtualizarDadosTela() => Task.Run(async () =>
        {
            var frame = await VisualWorkerService.GetCameraFrame(CameraFrameType.Segmentacao);
            var dadosSeg = OperacaoEmAndamento.Sensoriamento.OperadorVisual.Analises.segmentacao;

            // When no frame is returned, the image passed is null and the drawing step returns
            // early, but the text boxes below are still updated.
            DesenharCorredor(frame?.image(), dadosSeg.centros_corredor, dadosSeg.width, dadosSeg.height, 80);

            this.Invoke(new MethodInvoker(() =>
            {
                var dadosControle = OperacaoEmAndamento.Controle;

                txtErroAngular.Text = dadosSeg.erro_angular.ToString();
                txtErroLateral.Text = dadosSeg.erro_lateral_pct.ToString();

                txtStatusCarro.Text = dadosSeg.status_corredor.ToString();
                txtVelocidadeSP.Text = dadosControle.PercentualVelocidadeSP.ToString();
                txtAnguloSP.Text = dadosControle.Angulo.ToString();
                txtTipoMovimento.Text = dadosControle.TipoMovimento.ToString();
                // Writes the zero-based index, which btnIr reads back unchanged as the same index.
                txtImagemAtual.Text = indiceAtual.ToString(); 
            }));
        });

        async Task EnviarImagemVisualWorker(string caminho)
        {
            var comando = new ComandoRedis<VisualWorkerCommandType, string>(VisualWorkerCommandType.EnviarImagemMock, caminho);
            RedisService.Publish("cmd_rx:visual_worker", JsonConvert.SerializeObject(comando));

            // Gives the worker 50 ms before the frame is read; no reply from the worker is
            // awaited.
            await Task.Delay(50);
            AtualizarDadosTela();
        }

        void DesenharCorredor(Bitmap imagemBase, List<double[]> centrosCorredor, int largura, int altura, int larguraRoboPx)
        {
            try
            {
                if (imagemBase == null) return;

                // Draws on a copy, so the bitmap passed in is left unchanged.
                Bitmap imagemComDesenho = new Bitmap(imagemBase.Clone() as Bitmap);

                using (Graphics g = Graphics.FromImage(imagemComDesenho))
                {
                    Pen penCorredor = new Pen(Color.Yellow, 2);
                    Pen penLarguraRobo = new Pen(Color.Magenta, 1);
                    Brush brushCentro = Brushes.Yellow;

                    // Maps analysis coordinates to image pixels: with a 640-pixel-wide image and
                    // an analysis width of 320, scaleX is 2, so a centre at x 100 is drawn at x
                    // 200.
                    float scaleX = (float)imagemBase.Width / largura;
                    float scaleY = (float)imagemBase.Height / altura;

                    for (int i = 0; i < centrosCorredor.Count; i++)
                    {
                        Point centro = new Point(
                            (int)(centrosCorredor[i][0] * scaleX),
                            (int)(centrosCorredor[i][1] * scaleY)
                        );

                        g.FillEllipse(brushCentro, centro.X - 2, centro.Y - 2, 4, 4);
                        // The magenta bar is not scaled and uses integer halves: a width of 80
                        // spans 40 pixels on each side of the centre.
                        g.DrawLine(penLarguraRobo, centro.X - larguraRoboPx / 2, centro.Y, centro.X + larguraRoboPx / 2, centro.Y);

                        // Joins each centre to the next one; the last centre has no segment after
                        // it.
                        if (i < centrosCorredor.Count - 1)
                        {
                            Point proximo = new Point(
                                (int)(centrosCorredor[i + 1][0] * scaleX),
                                (int)(centrosCorredor[i + 1][1] * scaleY)
                            );
                            g.DrawLine(penCorredor, centro, proximo);
                        }
                    }
                }

                // The image swap must run on the UI thread, and the old image is disposed before
                // it is replaced.
                this.Invoke(new MethodInvoker(() =>
                {
                    imgSegmentacao.Image?.Dispose();
                    imgSegmentacao.Image = imagemComDesenho;
                }));
            }
            catch (Exception ex)
            {
                // Drawing errors are only written to the console, and the previous segmentation
                // image stays.
                Console.WriteLine("Erro ao desenhar corredor: " + ex.Message);
            }
        }

        private void btnAnterior_Click(object sender, EventArgs e)
        {
            if (indiceAtual > 0)
            {
                indiceAtual--;
                MostrarImagemAtual();
            }
        }

        private void btnProximo_Click(object sender, EventArgs e)
        {
            if (indiceAtual < imagens.Count - 1)
            {
                indiceAtual++;
                MostrarImagemAtual();
            }
        }

        private void btnIr_Click(object sender, EventArgs e)
        {
            // The typed number is used directly as the zero-based index without clamping; an
            // out-of-range value is stored but shows nothing.
            if (!int.TryParse(txtImagemAtual.Text, out int indice)) return;
            indiceAtual = indice;
            MostrarImagemAtual();
        }

        private void btnIniciarSimulacao_Click(object sender, EventArgs e)
        {
            OperacaoEmAndamento.IniciarSimulacao();
        }

        private void btnAtualizar_Click(object sender, EventArgs e)
        {
            AtualizarDadosTela();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a fixed layout: two 400x400 zoomed picture boxes side by side, with navigation
        /// and simulation buttons on the left and label and text-box pairs under the segmentation
        /// image.
        /// </summary>
        private void InitializeComponent()
        {
            this.imgOriginal = new PictureBox();
            this.imgSegmentacao = new PictureBox();
            this.btnIniciarSimulacao = new Button();
            this.btnCarregarFotos = new Button();
            this.btnProximo = new Button();
            this.btnAnterior = new Button();
            this.lblErroAngular = new Label();
            this.lblErroLateral = new Label();
            this.lblStatusCarro = new Label();
            this.lblVelocidadeSP = new Label();
            this.lblAnguloSP = new Label();
            this.lblTipoMovimento = new Label();
            this.txtErroAngular = new TextBox();
            this.txtErroLateral = new TextBox();
            this.txtStatusCarro = new TextBox();
            this.txtVelocidadeSP = new TextBox();
            this.txtAnguloSP = new TextBox();
            this.txtTipoMovimento = new TextBox();
            this.lblInfo = new Label();
            this.txtImagemAtual = new TextBox();
            this.btnIr = new Button();
            this.btnAtualizar = new Button();
            ((ISupportInitialize)(this.imgOriginal)).BeginInit();
            ((ISupportInitialize)(this.imgSegmentacao)).BeginInit();
            this.SuspendLayout();
            // 
            // imgOriginal
            // 
            this.imgOriginal.Location = new Point(12, 12);
            this.imgOriginal.Name = "imgOriginal";
            this.imgOriginal.Size = new Size(400, 400);
            this.imgOriginal.SizeMode = PictureBoxSizeMode.Zoom;
            this.imgOriginal.TabIndex = 0;
            this.imgOriginal.TabStop = false;
            // 
            // imgSegmentacao
            // 
            this.imgSegmentacao.Location = new Point(418, 12);
            this.imgSegmentacao.Name = "imgSegmentacao";
            this.imgSegmentacao.Size = new Size(400, 400);
            this.imgSegmentacao.SizeMode = PictureBoxSizeMode.Zoom;
            this.imgSegmentacao.TabIndex = 1;
            this.imgSegmentacao.TabStop = false;
            // 
            // btnIniciarSimulacao
            // 
            this.btnIniciarSimulacao.Location = new Point(12, 594);
            this.btnIniciarSimulacao.Name = "btnIniciarSimulacao";
            this.btnIniciarSimulacao.Size = new Size(125, 32);
            this.btnIniciarSimulacao.TabIndex = 2;
            this.btnIniciarSimulacao.Text = "Iniciar Simulação";
            this.btnIniciarSimulacao.UseVisualStyleBackColor = true;
            this.btnIniciarSimulacao.Click += new EventHandler(this.btnIniciarSimulacao_Click);
            // 
            // btnCarregarFotos
            // 
            this.btnCarregarFotos.Location = new Point(12, 556);
            this.btnCarregarFotos.Name = "btnCarregarFotos";
            this.btnCarregarFotos.Size = new Size(125, 32);
            this.btnCarregarFotos.TabIndex = 3;
            this.btnCarregarFotos.Text = "Carregar Fotos";
            this.btnCarregarFotos.UseVisualStyleBackColor = true;
            this.btnCarregarFotos.Click += new EventHandler(this.btnCarregarFotos_Click);
            // 
            // btnProximo
            // 
            this.btnProximo.Location = new Point(287, 431);
            this.btnProximo.Name = "btnProximo";
            this.btnProximo.Size = new Size(125, 32);
            this.btnProximo.TabIndex = 4;
            this.btnProximo.Text = "Próximo";
            this.btnProximo.UseVisualStyleBackColor = true;
            this.btnProximo.Click += new EventHandler(this.btnProximo_Click);
            // 
            // btnAnterior
            // 
            this.btnAnterior.Location = new Point(12, 431);
            this.btnAnterior.Name = "btnAnterior";
            this.btnAnterior.Size = new Size(125, 32);
            this.btnAnterior.TabIndex = 5;
            this.btnAnterior.Text = "Anterior";
            this.btnAnterior.UseVisualStyleBackColor = true;
            this.btnAnterior.Click += new EventHandler(this.btnAnterior_Click);
            // 
            // lblErroAngular
            // 
            this.lblErroAngular.AutoSize = true;
            this.lblErroAngular.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblErroAngular.Location = new Point(418, 423);
            this.lblErroAngular.Name = "lblErroAngular";
            this.lblErroAngular.Size = new Size(98, 20);
            this.lblErroAngular.TabIndex = 6;
            this.lblErroAngular.Text = "Erro Angular";
            // 
            // lblErroLateral
            // 
            this.lblErroLateral.AutoSize = true;
            this.lblErroLateral.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblErroLateral.Location = new Point(418, 449);
            this.lblErroLateral.Name = "lblErroLateral";
            this.lblErroLateral.Size = new Size(92, 20);
            this.lblErroLateral.TabIndex = 7;
            this.lblErroLateral.Text = "Erro Lateral";
            // 
            // lblStatusCarro
            // 
            this.lblStatusCarro.AutoSize = true;
            this.lblStatusCarro.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblStatusCarro.Location = new Point(418, 475);
            this.lblStatusCarro.Name = "lblStatusCarro";
            this.lblStatusCarro.Size = new Size(99, 20);
            this.lblStatusCarro.TabIndex = 8;
            this.lblStatusCarro.Text = "Status Carro";
            // 
            // lblVelocidadeSP
            // 
            this.lblVelocidadeSP.AutoSize = true;
            this.lblVelocidadeSP.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblVelocidadeSP.Location = new Point(418, 501);
            this.lblVelocidadeSP.Name = "lblVelocidadeSP";
            this.lblVelocidadeSP.Size = new Size(113, 20);
            this.lblVelocidadeSP.TabIndex = 9;
            this.lblVelocidadeSP.Text = "Velocidade SP";
            // 
            // lblAnguloSP
            // 
            this.lblAnguloSP.AutoSize = true;
            this.lblAnguloSP.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblAnguloSP.Location = new Point(418, 527);
            this.lblAnguloSP.Name = "lblAnguloSP";
            this.lblAnguloSP.Size = new Size(84, 20);
            this.lblAnguloSP.TabIndex = 10;
            this.lblAnguloSP.Text = "Angulo SP";
            // 
            // lblTipoMovimento
            // 
            this.lblTipoMovimento.AutoSize = true;
            this.lblTipoMovimento.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblTipoMovimento.Location = new Point(418, 551);
            this.lblTipoMovimento.Name = "lblTipoMovimento";
            this.lblTipoMovimento.Size = new Size(120, 20);
            this.lblTipoMovimento.TabIndex = 11;
            this.lblTipoMovimento.Text = "Tipo Movimento";
            // 
            // txtErroAngular
            // 
            this.txtErroAngular.Location = new Point(544, 423);
            this.txtErroAngular.Name = "txtErroAngular";
            this.txtErroAngular.Size = new Size(118, 20);
            this.txtErroAngular.TabIndex = 12;
            this.txtErroAngular.TextAlign = HorizontalAlignment.Center;
            // 
            // txtErroLateral
            // 
            this.txtErroLateral.Location = new Point(544, 449);
            this.txtErroLateral.Name = "txtErroLateral";
            this.txtErroLateral.Size = new Size(118, 20);
            this.txtErroLateral.TabIndex = 13;
            this.txtErroLateral.TextAlign = HorizontalAlignment.Center;
            // 
            // txtStatusCarro
            // 
            this.txtStatusCarro.Location = new Point(544, 475);
            this.txtStatusCarro.Name = "txtStatusCarro";
            this.txtStatusCarro.Size = new Size(118, 20);
            this.txtStatusCarro.TabIndex = 14;
            this.txtStatusCarro.TextAlign = HorizontalAlignment.Center;
            // 
            // txtVelocidadeSP
            // 
            this.txtVelocidadeSP.Location = new Point(544, 501);
            this.txtVelocidadeSP.Name = "txtVelocidadeSP";
            this.txtVelocidadeSP.Size = new Size(118, 20);
            this.txtVelocidadeSP.TabIndex = 15;
            this.txtVelocidadeSP.TextAlign = HorizontalAlignment.Center;
            // 
            // txtAnguloSP
            // 
            this.txtAnguloSP.Location = new Point(544, 527);
            this.txtAnguloSP.Name = "txtAnguloSP";
            this.txtAnguloSP.Size = new Size(118, 20);
            this.txtAnguloSP.TabIndex = 16;
            this.txtAnguloSP.TextAlign = HorizontalAlignment.Center;
            // 
            // txtTipoMovimento
            // 
            this.txtTipoMovimento.Location = new Point(544, 553);
            this.txtTipoMovimento.Name = "txtTipoMovimento";
            this.txtTipoMovimento.Size = new Size(118, 20);
            this.txtTipoMovimento.TabIndex = 17;
            this.txtTipoMovimento.TextAlign = HorizontalAlignment.Center;
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblInfo.Location = new Point(12, 415);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new Size(33, 13);
            this.lblInfo.TabIndex = 18;
            this.lblInfo.Text = "0/0 - ";
            // 
            // txtImagemAtual
            // 
            this.txtImagemAtual.Location = new Point(12, 469);
            this.txtImagemAtual.Name = "txtImagemAtual";
            this.txtImagemAtual.Size = new Size(53, 20);
            this.txtImagemAtual.TabIndex = 19;
            this.txtImagemAtual.TextAlign = HorizontalAlignment.Center;
            // 
            // btnIr
            // 
            this.btnIr.Location = new Point(71, 469);
            this.btnIr.Name = "btnIr";
            this.btnIr.Size = new Size(66, 20);
            this.btnIr.TabIndex = 20;
            this.btnIr.Text = "Ir";
            this.btnIr.UseVisualStyleBackColor = true;
            this.btnIr.Click += new EventHandler(this.btnIr_Click);
            // 
            // btnAtualizar
            // 
            this.btnAtualizar.Location = new Point(149, 431);
            this.btnAtualizar.Name = "btnAtualizar";
            this.btnAtualizar.Size = new Size(125, 32);
            this.btnAtualizar.TabIndex = 21;
            this.btnAtualizar.Text = "Atualizar";
            this.btnAtualizar.UseVisualStyleBackColor = true;
            this.btnAtualizar.Click += new EventHandler(this.btnAtualizar_Click);
            // 
            // frmSimulacaoMapeamentoVisual
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(833, 638);
            this.Controls.Add(this.btnAtualizar);
            this.Controls.Add(this.btnIr);
            this.Controls.Add(this.txtImagemAtual);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.txtTipoMovimento);
            this.Controls.Add(this.txtAnguloSP);
            this.Controls.Add(this.txtVelocidadeSP);
            this.Controls.Add(this.txtStatusCarro);
            this.Controls.Add(this.txtErroLateral);
            this.Controls.Add(this.txtErroAngular);
            this.Controls.Add(this.lblTipoMovimento);
            this.Controls.Add(this.lblAnguloSP);
            this.Controls.Add(this.lblVelocidadeSP);
            this.Controls.Add(this.lblStatusCarro);
            this.Controls.Add(this.lblErroLateral);
            this.Controls.Add(this.lblErroAngular);
            this.Controls.Add(this.btnAnterior);
            this.Controls.Add(this.btnProximo);
            this.Controls.Add(this.btnCarregarFotos);
            this.Controls.Add(this.btnIniciarSimulacao);
            this.Controls.Add(this.imgSegmentacao);
            this.Controls.Add(this.imgOriginal);
            this.Name = "frmSimulacaoMapeamentoVisual";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Simulador de operação Mapeamento Visual";
            ((ISupportInitialize)(this.imgOriginal)).EndInit();
            ((ISupportInitialize)(this.imgSegmentacao)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
