/*
 * Draws a tilt gauge on a panel: a rounded light-blue frame, gray center axes, ticks labelled
 * every 15 degrees from -90 to 90, and a red dot placed by the lateral and frontal inclination of
 * the IMU reading whose log moment equals the current moment. The path panel's paint handler draws
 * nothing, and Dispose frees the designer components before the base form.
 */
using LanveVio.Models;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace LanveVio.Forms.Operacoes
{
    public partial class frmResultadosOperacao : Form
    {
        private void pnlInclinacao_Paint(object sender, PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            int centerX = pnlInclinacao.Width / 2;
            int centerY = pnlInclinacao.Height / 2;
            // Ten pixels serve both as the edge margin and the dot radius, so ±90 degrees maps to
            // half the panel size minus 10.
            int num = 10;
            GraphicsPath path = new GraphicsPath();
            int num2 = 20;
            path.AddArc(0, 0, num2, num2, 180f, 90f);
            path.AddArc(pnlInclinacao.Width - num2, 0, num2, num2, 270f, 90f);
            path.AddArc(pnlInclinacao.Width - num2, pnlInclinacao.Height - num2, num2, num2, 0f, 90f);
            path.AddArc(0, pnlInclinacao.Height - num2, num2, num2, 90f, 90f);
            // Joins the four 20 px corner arcs into a closed rounded rectangle.
            path.CloseAllFigures();
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.FillPath(new SolidBrush(Color.LightBlue), path);
            graphics.DrawPath(new Pen(Color.DarkBlue, 2f), path);
            Pen pen = new Pen(Color.Gray, 1f);
            graphics.DrawLine(pen, centerX, 0, centerX, pnlInclinacao.Height);
            graphics.DrawLine(pen, 0, centerY, pnlInclinacao.Width, centerY);
            for (int i = -90; i <= 90; i += 15)
            {
                int num3 = centerX + i * (pnlInclinacao.Width / 2 - num) / 90;
                // Y is subtracted because screen Y grows downward, so positive angles plot upward;
                // with height 200, 45 degrees gives 100 - 45*90/90 = 55.
                int num4 = centerY - i * (pnlInclinacao.Height / 2 - num) / 90;
                graphics.DrawLine(pen, centerX, centerY, num3, centerY);
                graphics.DrawLine(pen, centerX, centerY, centerX, num4);
            }
            for (int j = -90; j <= 90; j += 15)
            {
                int num5 = centerX + j * (pnlInclinacao.Width / 2 - num) / 90;
                int num6 = centerY - j * (pnlInclinacao.Height / 2 - num) / 90;
                graphics.DrawLine(pen, num5, centerY - 5, num5, centerY + 5);
                graphics.DrawString(j.ToString(), new Font("Arial", 8f), Brushes.Black, num5 - 10, centerY + 10);
                graphics.DrawLine(pen, centerX - 5, num6, centerX + 5, num6);
                graphics.DrawString(j.ToString(), new Font("Arial", 8f), Brushes.Black, centerX + 10, num6 - 5);
            }
            // With no log at that moment or no IMU data, both angles fall back to 0 and the dot
            // sits at the center.
            OperacaoSensoriamentoLogImuModel imu = LogsOperacao.FirstOrDefault((OperacaoSensoriamentoLogModel x) => x.Momento == MomentoAtual)?.IMU;
            int num8 = centerX + (int)((imu?.InclinacaoLateral ?? 0.0) * (pnlInclinacao.Width / 2 - num) / 90.0);
            int num11 = centerY - (int)((imu?.InclinacaoFrontal ?? 0.0) * (pnlInclinacao.Height / 2 - num) / 90.0);
            SolidBrush brush = new SolidBrush(Color.Red);
            // The ellipse's box is offset by the radius so the dot is centered on the computed
            // point.
            graphics.FillEllipse(brush, num8 - num, num11 - num, num * 2, num * 2);
        }

        private void pnlCaminho_Paint(object sender, PaintEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
