using LanveVio.Models.Components;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace LanveVio.Models
{
    /// <summary>
    /// Funções de uso geral: execução na thread da interface, esperas assíncronas, imagens,
    /// conversões de bytes e datas, e desenhos dos painéis de orientação.
    /// </summary>
    public static class FuncoesGlobais
    {
        #region Threads e tarefas
        /// <summary>
        /// Executa o método na thread que criou o controle (Invoke quando chamado de outra thread).
        /// </summary>
        public static T ExecutarMetodoComVerificacaoCrossThread<T>(this Control controle, Func<T> metodo)
        {
            if (controle.InvokeRequired)
            {
                return (T)controle.Invoke(metodo);
            }
            return metodo();
        }

        /// <summary>
        /// Versão assíncrona: a tarefa roda na thread do controle e o retorno completa quando ela termina,
        /// propagando a exceção, se houver.
        /// </summary>
        public static Task ExecutarMetodoComVerificacaoCrossThreadAsync(this Control controle, Func<Task> metodo)
        {
            if (!controle.InvokeRequired)
            {
                return metodo();
            }

            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            controle.BeginInvoke(new Action(async () =>
            {
                try
                {
                    await metodo();
                    tcs.SetResult(true);
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            }));
            return tcs.Task;
        }

        /// <summary>
        /// Verifica a condição a cada DelayDeteccao ms até ela ser verdadeira ou até passar TimeOut ms.
        /// Retorna o valor final da condição. Uma exceção na condição conta como falsa.
        /// </summary>
        public static async Task<bool> AguardarCondicaoAsync(Func<bool> condicao, int TimeOut = 1000, int DelayDeteccao = 100, CancellationToken? cancellationToken = null)
        {
            var limite = DateTime.Now.AddMilliseconds(TimeOut);
            while (true)
            {
                bool atendida;
                try { atendida = condicao(); }
                catch { atendida = false; }

                if (atendida) return true;
                if (DateTime.Now >= limite || (cancellationToken?.IsCancellationRequested ?? false)) return false;

                await Task.Delay(DelayDeteccao);
            }
        }

        /// <summary>
        /// Executa a tarefa registrando no console qualquer exceção, sem propagá-la.
        /// </summary>
        public static async Task SafeExecuteAsync(Func<Task> acao)
        {
            try
            {
                await acao();
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[SafeExecuteAsync] Erro: {ex.Message}");
            }
        }
        #endregion

        #region Controles
        /// <summary>
        /// Procura, em toda a hierarquia abaixo do pai, o controle do tipo T com o nome exato. Null se não houver.
        /// </summary>
        public static T FindControlRecursive<T>(this Control pai, string nome) where T : Control
        {
            foreach (Control filho in pai.Controls)
            {
                if (filho is T encontrado && filho.Name == nome)
                    return encontrado;

                var neto = FindControlRecursive<T>(filho, nome);
                if (neto != null)
                    return neto;
            }
            return null;
        }

        /// <summary>
        /// Define o valor da barra limitado ao seu mínimo e máximo (NaN vira o mínimo).
        /// </summary>
        public static void PreencheValorProgressBar(ProgressBar pgb, double valor)
        {
            ExecutarMetodoComVerificacaoCrossThread(pgb, () =>
            {
                if (double.IsNaN(valor)) valor = pgb.Minimum;
                pgb.Value = (int)FuncoesMatematicas.Clamp(valor, pgb.Minimum, pgb.Maximum);
                return true;
            });
        }

        /// <summary>
        /// Faz a PictureBox agir como botão: cursor de mão, efeito ao pressionar e a ação no clique.
        /// Um erro na ação mostra errorMessage e o erro; com errorMessage vazio só é registrado no console.
        /// </summary>
        public static void DefinirEventosPicBtn(PictureBox pic, string errorMessage, Func<Task> acao)
        {
            pic.Cursor = Cursors.Hand;
            pic.MouseDown += (s, e) => pic.BorderStyle = BorderStyle.Fixed3D;
            pic.MouseUp += (s, e) => pic.BorderStyle = BorderStyle.None;
            pic.Click += async (s, e) =>
            {
                try
                {
                    await acao();
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"[{pic.Name}] {errorMessage} {ex.Message}");
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        CustomDialog.ShowDialog<object>("Erro", $"{errorMessage}{Environment.NewLine}{ex.Message}", MessageBoxIcon.Error, new Dictionary<(string, object), Action>
                        {
                            { ("OK", null), () => { } }
                        });
                    }
                }
            };
        }

        /// <summary>
        /// Desenha no painel o ponteiro do ângulo (vermelho) e, se informado, o do segundo ângulo (azul),
        /// a partir do centro. Ângulos em graus, somados ao offset; cresce no sentido horário da tela
        /// (offset -90 põe o 0 para cima).
        /// </summary>
        public static void DesenharInclinacao(Panel pnl, PaintEventArgs e, float angulo, float offset = 0, float? angulo2 = null)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            float cx = pnl.ClientSize.Width / 2f;
            float cy = pnl.ClientSize.Height / 2f;
            float raio = Math.Min(cx, cy) * 0.85f;

            void Ponteiro(float graus, Color cor, float espessura)
            {
                double rad = FuncoesMatematicas.GrausParaRadianos(graus + offset);
                using (var pen = new Pen(cor, espessura) { EndCap = LineCap.ArrowAnchor })
                {
                    g.DrawLine(pen, cx, cy, cx + (float)(raio * Math.Cos(rad)), cy + (float)(raio * Math.Sin(rad)));
                }
            }

            if (angulo2.HasValue)
                Ponteiro(angulo2.Value, Color.Blue, 2f);
            Ponteiro(angulo, Color.Red, 3f);
            g.FillEllipse(Brushes.Black, cx - 4, cy - 4, 8, 8);
        }
        #endregion

        #region Imagens
        public static Bitmap Base64ToBitmap(string base64)
        {
            if (string.IsNullOrEmpty(base64)) return null;

            using (var ms = new MemoryStream(Convert.FromBase64String(base64)))
            using (var img = Image.FromStream(ms))
            {
                return new Bitmap(img);
            }
        }

        /// <summary>
        /// Cópia da imagem girada em graus (sentido horário) em torno do centro, no mesmo tamanho.
        /// </summary>
        public static Bitmap RotacionarImagem(Image imagem, double angulo)
        {
            var rotacionada = new Bitmap(imagem.Width, imagem.Height);
            using (Graphics g = Graphics.FromImage(rotacionada))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.TranslateTransform(imagem.Width / 2f, imagem.Height / 2f);
                g.RotateTransform((float)angulo);
                g.TranslateTransform(-imagem.Width / 2f, -imagem.Height / 2f);
                g.DrawImage(imagem, 0, 0, imagem.Width, imagem.Height);
            }
            return rotacionada;
        }

        public static Bitmap EspelharImagemHorizontalmente(Image imagem)
        {
            var espelhada = new Bitmap(imagem);
            espelhada.RotateFlip(RotateFlipType.RotateNoneFlipX);
            return espelhada;
        }

        /// <summary>
        /// Nova imagem com a segunda desenhada sobre a primeira com a opacidade dada (0 a 1). Com
        /// ajustarSegundaImagem a segunda é redimensionada ao tamanho da primeira.
        /// </summary>
        public static Bitmap FazerOverlay(this Bitmap imagem, Bitmap sobreposicao, float opacity, bool ajustarSegundaImagem)
        {
            var resultado = new Bitmap(imagem);
            var matriz = new ColorMatrix { Matrix33 = opacity };
            using (var atributos = new ImageAttributes())
            using (Graphics g = Graphics.FromImage(resultado))
            {
                atributos.SetColorMatrix(matriz, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                int largura = ajustarSegundaImagem ? resultado.Width : sobreposicao.Width;
                int altura = ajustarSegundaImagem ? resultado.Height : sobreposicao.Height;
                g.DrawImage(sobreposicao, new Rectangle(0, 0, largura, altura), 0, 0, sobreposicao.Width, sobreposicao.Height, GraphicsUnit.Pixel, atributos);
            }
            return resultado;
        }
        #endregion

        #region Conversões
        /// <summary>
        /// Bytes em hexadecimal separados por espaço, ex.: "C0 00 1A".
        /// </summary>
        public static string ConverterComandoBytesParaTexto(this byte[] bytes)
        {
            if (bytes == null) return "";
            return string.Join(" ", bytes.Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// Ex.: 0x11 vira "0x11".
        /// </summary>
        public static string HexByteToString(byte valor)
        {
            return "0x" + valor.ToString("X2");
        }

        /// <summary>
        /// Inverso de HexByteToString; aceita o texto com ou sem o prefixo "0x" (Convert o aceita na base 16).
        /// </summary>
        public static byte StringToHexByte(string texto)
        {
            return Convert.ToByte(texto.Trim(), 16);
        }

        /// <summary>
        /// Ex.: 3725 vira "01:02:05"; as horas passam de 24 sem virar dias.
        /// </summary>
        public static string ConverterSegundosParaHHmmss(int segundos)
        {
            var tempo = TimeSpan.FromSeconds(segundos);
            return $"{(int)tempo.TotalHours:00}:{tempo.Minutes:00}:{tempo.Seconds:00}";
        }

        /// <summary>
        /// Segundos Unix (com fração, ponto ou vírgula decimal) para a data e hora local.
        /// </summary>
        public static DateTime UnixToDateTime(string unix)
        {
            double segundos = double.Parse(unix.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
            return DateTimeOffset.FromUnixTimeMilliseconds((long)(segundos * 1000)).LocalDateTime;
        }

        /// <summary>
        /// Texto de desempenho; leituras ausentes aparecem como "N/A" e o disco só entra quando lido.
        /// </summary>
        public static string MontarStringPerformance(float? gpuLoad, float? cpuLoad, float? ramUsage, float? gpuTemp, float? cpuTemp, float? hddLoad = null)
        {
            string F(float? valor, string unidade) => valor.HasValue ? valor.Value.ToString("0.0") + unidade : "N/A";

            string texto = $"CPU: {F(cpuLoad, "%")} {F(cpuTemp, "°C")} | GPU: {F(gpuLoad, "%")} {F(gpuTemp, "°C")} | RAM: {F(ramUsage, "%")}";
            if (hddLoad.HasValue)
                texto += $" | HDD: {F(hddLoad, "%")}";
            return texto;
        }
        #endregion
    }
}
