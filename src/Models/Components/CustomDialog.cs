/*
 * A modal WinForms message box that shows an optional system icon beside a wrapped message and a
 * grid of buttons, two per row, each tied to a caller-supplied value. The static generic
 * ShowDialog boxes each button value to object, builds the private form, shows it modally, then
 * casts the stored choice back to T. A click records the button's value, closes the form and then
 * runs that button's optional action. If the form is closed without a button, the caller gets
 * default(T).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace LanveVio.Models.Components
{
    public class CustomDialog : Form
    {
        private Label labelMensagem;
        private PictureBox pictureBoxIcone;
        /// <summary>
        /// Stays null until a button is clicked, which is how the static ShowDialog tells a button
        /// choice from closing the window.
        /// </summary>
        private object resultadoSelecionado = null;
        /// <summary>
        /// Each dictionary key pairs a button caption with the value returned for it; buttons are
        /// laid out in the dictionary's enumeration order.
        /// </summary>
        private CustomDialog(string titulo, string mensagem, MessageBoxIcon icone, Dictionary<(string, object), Action> botoes)
        {
            this.Text = titulo;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.Font = new Font("Segoe UI", 10);
            this.Padding = new System.Windows.Forms.Padding(10);
            this.TopMost = true;
            // AutoSize with GrowAndShrink sizes the fixed, non-resizable window to its content.
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            TableLayoutPanel tableRoot = new TableLayoutPanel
            {
                Dock = DockStyle.Fill
                  ,
                AutoSize = true
                  ,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new System.Windows.Forms.Padding(10),
                ColumnCount = 1,
                RowCount = 2
            };

            TableLayoutPanel tableTopo = new TableLayoutPanel
            {
                ColumnCount = 2
            ,
                AutoSize = true
            ,
                AutoSizeMode = AutoSizeMode.GrowAndShrink
            ,
                Dock = DockStyle.Top
            ,
                Margin = new System.Windows.Forms.Padding(0, 0, 0, 10)
            };

            tableTopo.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            // The icon column shrinks to the picture, and the message column takes the remaining
            // width.
            tableTopo.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

            pictureBoxIcone = new PictureBox
            {
                Size = new Size(48, 48),
                SizeMode = PictureBoxSizeMode.StretchImage,
                Image = ObterIcone(icone),
                Anchor = AnchorStyles.Top
            };

            // A MaximumSize of 320 wide and 0 high wraps the text at 320 pixels with no height
            // limit.
            labelMensagem = new Label
            {
                Text = mensagem,
                AutoSize = true
                ,
                MaximumSize = new Size(320, 0)
                  ,
                TextAlign = ContentAlignment.TopLeft
                  ,
                Anchor = AnchorStyles.Top | AnchorStyles.Left
            };

            tableTopo.Controls.Add(pictureBoxIcone, 0, 0);
            tableTopo.Controls.Add(labelMensagem, 1, 0);

            int colunas = 2;
            TableLayoutPanel tableBotoes = new TableLayoutPanel
            {
                ColumnCount = colunas
            ,
                AutoSize = true
            ,
                AutoSizeMode = AutoSizeMode.GrowAndShrink
            ,
                Dock = DockStyle.Bottom
            };

            // Both columns get 50%, so buttons in a row share the width equally.
            for (int i = 0; i < colunas; i++) tableBotoes.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));

            // Cells fill left to right. For example, three buttons go to (0,0), (1,0) and (0,1),
            // leaving the right cell of the second row empty.
            int linhaAtual = 0, colunaAtual = 0;
            tableBotoes.RowCount = 0;

            foreach (var botao in botoes)
            {
                var btn = new Button
                {
                    Text = botao.Key.Item1
                  ,
                    Anchor = AnchorStyles.None
                  ,
                    AutoSize = true
                  ,
                    Margin = new System.Windows.Forms.Padding(10)
                  ,
                    Padding = new System.Windows.Forms.Padding(10, 5, 10, 5)
                  ,
                    MinimumSize = new Size(140, 0)
                };

                // Each lambda captures its own iteration's pair, so every button reports its own
                // value and action.
                btn.Click += (s, e) => 
                {
                    resultadoSelecionado = botao.Key.Item2;
                    // The action runs inside the click handler after Close, so it runs before the
                    // static ShowDialog returns the value.
                    Close();
                    botao.Value?.Invoke();
                };

                // A new auto-sized row is added only when a row starts, which keeps RowCount equal
                // to the number of rows in use.
                if (colunaAtual == 0)
                {
                    tableBotoes.RowCount++;
                    tableBotoes.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                }

                tableBotoes.Controls.Add(btn, colunaAtual, linhaAtual);
                colunaAtual++;

                if (colunaAtual >= colunas)
                {
                    colunaAtual = 0;
                    linhaAtual++;
                }
            }

            // The root table has one column, so the message area goes in the first row and the
            // buttons in the second.
            tableRoot.Controls.Add(tableTopo);
            tableRoot.Controls.Add(tableBotoes);

            this.Controls.Add(tableRoot);
        }

        public static T ShowDialog<T>(
            string tituloForm,
            string mensagem,
            MessageBoxIcon icon,
            Dictionary<(string, T), Action> buttons)
        {
            T resultado = default(T);

            // Each key is rebuilt with its value boxed to object, because the private constructor
            // takes a non-generic dictionary.
            var botoesConvertidos = new Dictionary<(string, object), Action>();
            foreach (var item in buttons)
            {
                botoesConvertidos.Add((item.Key.Item1, (object)item.Key.Item2), item.Value);
            }

            using (var dialog = new CustomDialog(tituloForm, mensagem, icon, botoesConvertidos))
            {
                dialog.ShowDialog();
                // The value is read before the using block disposes the form, and the dynamic cast
                // unboxes it back to T.
                if (dialog.resultadoSelecionado != null)
                    resultado = (T)(dynamic)dialog.resultadoSelecionado;
            }

            return resultado;
        }

        private Image ObterIcone(MessageBoxIcon icone)
        {
            // Information, Warning and Error share enum values with Asterisk, Exclamation and
            // Hand, so they map here too. None gives no image, but the 48x48 box still takes its
            // space.
            switch (icone)
            {
                case MessageBoxIcon.Asterisk:
                    return SystemIcons.Information.ToBitmap();
                case MessageBoxIcon.Exclamation:
                    return SystemIcons.Warning.ToBitmap();
                case MessageBoxIcon.Hand:
                    return SystemIcons.Error.ToBitmap();
                case MessageBoxIcon.Question:
                    return SystemIcons.Question.ToBitmap();
                default:
                    return null;
            }
        }
    }
}
