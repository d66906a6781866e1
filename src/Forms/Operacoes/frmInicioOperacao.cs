/*
 * Lets the operator browse the equipment's own operations folder or any ready drive, pick an
 * operation file with the .opr extension, preview its data and map, copy it into or delete it from
 * the equipment folder, and start it. Choosing an entry in the combo box lists its folders and
 * .opr files as clickable tiles. Clicking a folder tile lists that folder. Clicking an operation
 * tile loads the file through OperacaoEmAndamento into a frmDialogoMapa and fills the information
 * panel. The form shares three pieces of state among its handlers: the map dialog, the path of the
 * loaded operation and the list of streets that load returned. Every listing clears the loaded
 * path and only a successful load sets it, so save and delete act only on an operation loaded
 * since the last listing.
 */
using LanveVio.Forms.IHM;
using LanveVio.Models;
using LanveVio.Models.Components;
using static LanveVio.Models.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using static LanveVio.Models.Variaveis;

namespace LanveVio.Forms.Operacoes
{
    /// <summary>
    /// Borderless form whose picture boxes act as buttons; each one's action and error message is
    /// attached in the constructor through FuncoesGlobais.DefinirEventosPicBtn.
    /// </summary>
    public class frmInicioOperacao : Form
    {
        private ComboBox cmbMidias;
        private Label lblMidias;
        private RichTextBox rtbMidias;
        private FlowLayoutPanel fpnlPastas;
        private TextBox txtCaminho;
        private PictureBox picVoltar;
        private PictureBox picAtualizar;
        private FlowLayoutPanel fpnlInformacoes;
        private Label lblModoOperacao;
        private TextBox txtModoOperacao;
        private Label lblDescricao;
        private TextBox txtDescricao;
        private Label lblCriadoEm;
        private TextBox txtCriadoEm;
        private Label lblInformacoes;
        private Label lblRuasPercorrer;
        private TextBox txtRuasPercorrer;
        private Label lblDistanciaTotal;
        private TextBox txtDistanciaTotal;
        private Label lblTempoEstimado;
        private TextBox txtTempoEstimado;
        private Label lblModulosMandatorios;
        private CheckBox chbMov;
        private CheckBox chbDir;
        private CheckBox chbSen;
        private CheckBox chbGps;
        private CheckBox chbAtu;
        private PictureBox picIniciar;
        private PictureBox picMapa;
        private PictureBox picFechar;
        private PictureBox picExcluir;
        private PictureBox picSalvar;
        private Label lblStatusOperacao;
        private Button btnStatusOperacao;
        /// <summary>
        /// Built by plain concatenation, so CaminhoSistema and CaminhoOperacoesSalvas together must
        /// form a path ending in a separator for the save action's CaminhoOperacoesSistema +
        /// fileName to land inside it. It is also the substring test for whether a selected file is
        /// already in the equipment.
        /// </summary>
        private string CaminhoOperacoesSistema = Variaveis.CaminhoSistema + Variaveis.CaminhoOperacoesSalvas;
        /// <summary>
        /// Receives the loaded operation's map; it is replaced by a new instance on each operation
        /// tile click, and by GarantirDialogoMapa after the user has closed it.
        /// </summary>
        private frmDialogoMapa frmDialogo = new frmDialogoMapa();
        /// <summary>
        /// Streets returned by the last CarregarDadosOperacao, handed to the map dialog before
        /// previewing or starting.
        /// </summary>
        private List<string> ruasSelecionadas = new List<string>();
        /// <summary>
        /// Full path of the operation whose data is on screen; set only at the end of a successful
        /// load and cleared by every LoadDirectoryFiles call.
        /// </summary>
        private string pathOperacaoSelecionada = "";
        private IContainer components = null;

        /// <summary>
        /// The combo box handler is attached here, before Load runs, so that
        /// PopulateDrivesComboBox's SelectedIndex assignment triggers the first listing.
        /// </summary>
        public frmInicioOperacao()
        {
            InitializeComponent();

            FuncoesGlobais.DefinirEventosPicBtn(
                pic: this.picAtualizar, 
                errorMessage: "Erro ao atualizar lista de arquivos!", 
                acao: async() => 
                {
                    LoadDirectoryFiles(this.txtCaminho.Text);
                });

            FuncoesGlobais.DefinirEventosPicBtn(
                pic: this.picVoltar,
                errorMessage: "Erro ao obter lista de arquivos anterior!",
                acao: async () =>
                {
                    // At a drive root such as C:\ GetDirectoryName returns null and the click does
                    // nothing; from C:\ops it lists C:\.
                    string? diretorioPai = Path.GetDirectoryName(this.txtCaminho.Text);
                    if (diretorioPai != null)
                    {
                        LoadDirectoryFiles(diretorioPai);
                    }
                });

            FuncoesGlobais.DefinirEventosPicBtn(
                pic: this.picMapa,
                errorMessage: "Erro ao carregar pré-visualização da operação!",
                acao: async () =>
                {
                    // Rebuilds the dialog and reloads the operation into it if the user closed it,
                    // because a disposed form cannot be shown again.
                    await GarantirDialogoMapa();
                    frmDialogo.Show();
                    await frmDialogo.AtualizarRuasSelecionadas(ruasSelecionadas);
                });

            FuncoesGlobais.DefinirEventosPicBtn(
                pic: this.picFechar,
                errorMessage: "",
                acao: async () =>
                {
                    this.Close();
                });

            FuncoesGlobais.DefinirEventosPicBtn(
                pic: this.picIniciar,
                errorMessage: "Erro ao iniciar operação!",
                acao: async() => 
                {
                    // Runs before anything is shown so that a dialog closed by the user is rebuilt
                    // with the current operation first.
                    await GarantirDialogoMapa();
                    if(OperacaoEmAndamento.OperacaoLiberada)
                    {
                        DialogResult? res = CustomDialog.ShowDialog<DialogResult?>(
                            tituloForm: "Iniciar Operação",
                            mensagem: "Deseja iniciar a operação selecionada?",
                            icon: MessageBoxIcon.Question,
                            buttons: new Dictionary<(string text, DialogResult? result), Action>
                            {
                                { ("Sim", DialogResult.Yes), () => { } },
                                { ("Não", DialogResult.No), () => { } }
                            });
                            
                        // Any result other than DialogResult.Yes leaves the operation unstarted.
                        if(res == DialogResult.Yes)
                        {
                            frmDialogo.Show();

                            // The street list is awaited after the dialog is shown and before
                            // IniciarOperacao is called.
                            await frmDialogo.AtualizarRuasSelecionadas(ruasSelecionadas);
                            
                            frmDialogo.IniciarOperacao();
                        }
                    }
                    else
                    {
                        // When ErroOperacaoLiberada is null the warning shows no message text.
                        CustomDialog.ShowDialog<object?>(
                            tituloForm: "Conexão de módulos pendentes",
                            mensagem: OperacaoEmAndamento.ErroOperacaoLiberada ?? "",
                            icon: MessageBoxIcon.Warning,
                            buttons: new Dictionary<(string text, object? result), Action>
                            {
                                { ("OK", null), () => { } }
                            });
                    }
                });

            FuncoesGlobais.DefinirEventosPicBtn(
                pic: this.picExcluir,
                errorMessage: "Erro ao excluir operação!",
                acao: async () =>
                {
                    // Deletion is offered only for files whose path contains the equipment folder
                    // path; files on other drives are ignored without a message.
                    if(pathOperacaoSelecionada.Contains(CaminhoOperacoesSistema))
                    {
                        DialogResult? res = CustomDialog.ShowDialog<DialogResult?>(
                        tituloForm: "Excluir Operação",
                        mensagem: "Tem certeza que deseja excluir a operação do sistema?",
                        icon: MessageBoxIcon.Question,
                        buttons: new Dictionary<(string text, DialogResult? result), Action>
                        {
                            { ("Sim", DialogResult.Yes), () => { } },
                            { ("Não", DialogResult.No), () => { } }
                        });

                        if(res == DialogResult.Yes)
                        {
                            File.Delete(pathOperacaoSelecionada);

                            CustomDialog.ShowDialog<object?>(
                                tituloForm: "Excluir Operação",
                                mensagem: "Operação excluída da memória do equipamento com sucesso!",
                                icon: MessageBoxIcon.Information,
                                buttons: new Dictionary<(string text, object? result), Action>
                                {
                                    { ("OK", null), () => { } }
                                });

                            // Relisting the current folder removes the deleted tile and clears the
                            // selected path, so the deleted file cannot be acted on again.
                            LoadDirectoryFiles(this.txtCaminho.Text);
                        }
                    }
                });

            FuncoesGlobais.DefinirEventosPicBtn(
                pic: this.picSalvar,
                errorMessage: "Erro ao salvar operação!",
                acao: async () =>
                {
                    // Only files outside the equipment folder are copied; save on a file already
                    // there does nothing.
                    if (!pathOperacaoSelecionada.Contains(CaminhoOperacoesSistema))
                    {
                        string fileName = Path.GetFileName(pathOperacaoSelecionada);

                        // Checked again here because the folder may have been removed since Load
                        // created it.
                        if (!Directory.Exists(CaminhoOperacoesSistema))
                        {
                            Directory.CreateDirectory(CaminhoOperacoesSistema);
                        }

                        // File.Copy without the overwrite argument throws IOException when a file
                        // of the same name already exists in the equipment folder, so the success
                        // message is then not shown.
                        File.Copy(pathOperacaoSelecionada, CaminhoOperacoesSistema + fileName);

                        CustomDialog.ShowDialog<object?>(
                                tituloForm: "Copiar Operação",
                                mensagem: "Operação copiada da mídia para a memória do equipamento com sucesso!",
                                icon: MessageBoxIcon.Information,
                                buttons: new Dictionary<(string text, object? result), Action>
                                {
                                    { ("OK", null), () => { } }
                                });
                    }
                });

            // Vincula os eventos
            cmbMidias.SelectedIndexChanged += cmbMidias_SelectedIndexChanged;
        }

        /// <summary>
        /// Ensures the equipment folder exists (CreateDirectory does nothing if it does), fills the
        /// drive list, which in turn lists the equipment folder through the combo box event, and
        /// shows the released status.
        /// </summary>
        private void frmInicioOperacao_Load(object sender, EventArgs e)
        {
            Directory.CreateDirectory(CaminhoOperacoesSistema);
            PopulateDrivesComboBox();
            AtualizarOpLiberada();
        }

        /// <summary>
        /// Lists "Local" first, then the root names of drives such as D:\, and selects the first
        /// entry; Items.Clear resets the selection to -1, so setting index 0 always raises
        /// SelectedIndexChanged.
        /// </summary>
        private void PopulateDrivesComboBox()
        {
            cmbMidias.Items.Clear();

            // Drives that are not ready, such as an empty card reader, are left out.
            var drives = DriveInfo.GetDrives()
                                  .Where(d => d.IsReady)
                                  .Select(d => d.Name);

            cmbMidias.Items.Add("Local");
            cmbMidias.Items.AddRange(drives.ToArray());

            cmbMidias.SelectedIndex = 0;
        }

        /// <summary>
        /// Maps the "Local" entry to the equipment folder and uses any other entry, a drive root,
        /// directly as the path to list.
        /// </summary>
        private void cmbMidias_SelectedIndexChanged(object sender, EventArgs e)
        {
            var comboBox = sender as ComboBox;
            if (comboBox?.SelectedItem != null)
            {
                string selectedPath = comboBox.SelectedItem.ToString();
                LoadDirectoryFiles(selectedPath == "Local" ? CaminhoOperacoesSistema : selectedPath);
            }
        }

        /// <summary>
        /// Rebuilds the tile panel for one folder: subfolders first, then files, each through
        /// AddItemToFlowPanel, which drops files that are not .opr.
        /// </summary>
        private void LoadDirectoryFiles(string path)
        {
            // Cleared before listing, even if the listing then fails, so after any navigation save
            // and delete have no selected file until a tile is loaded.
            pathOperacaoSelecionada = "";
            var flowPanel = this.fpnlPastas;
            flowPanel.Controls.Clear();

            try
            {
                string[] directories = Directory.GetDirectories(path);
                string[] files = Directory.GetFiles(path);

                foreach (var directory in directories)
                {
                    AddItemToFlowPanel(flowPanel, directory, isDirectory: true);
                }

                foreach (var file in files)
                {
                    AddItemToFlowPanel(flowPanel: flowPanel, path: file, isDirectory: false);
                }

                // Updated only after both listings succeed; on an exception the panel stays empty
                // and the previous path remains, which refresh and back then use.
                this.txtCaminho.Text = path;
            }
            catch (Exception ex)
            {
                CustomDialog.ShowDialog<object?>(
                    tituloForm: "Erro",
                    mensagem: $"Erro ao listar arquivos e pastas: {ex.Message}",
                    icon: MessageBoxIcon.Error,
                    buttons: new Dictionary<(string text, object? result), Action>
                    {
                        { ("OK", null), () => { } }
                    });
            }
        }

        /// <summary>
        /// Leaves a live dialog untouched; only a disposed one is replaced, and the operation is
        /// reloaded into it only if one had been loaded.
        /// </summary>
        private async Task GarantirDialogoMapa()
        {
            if (frmDialogo.IsDisposed)
            {
                frmDialogo = new frmDialogoMapa();
                if (pathOperacaoSelecionada != "")
                {
                    await CarregarDadosOperacao(pathOperacaoSelecionada);
                }
            }
        }

        /// <summary>
        /// Loads an operation file into the map dialog's panel, waits for its trajectory, then
        /// copies its settings into the information panel and marks it as selected. Any failure,
        /// including the timeout, is shown as an error and leaves pathOperacaoSelecionada
        /// unchanged.
        /// </summary>
        private async Task CarregarDadosOperacao(string path)
        {
            try
            {
                // Aguarda a trajetória retornar algo ou até 15 segundos se não for encontrado
                var (sucesso, ruasSelecionadas) = OperacaoEmAndamento.CarregarParametrizacaoOperacao(frmDialogo.pnlMapa, frmDialogo.lblMapaCarregado, path);

                var trajetoriaCarregada = await FuncoesGlobais.AguardarCondicaoAsync(() =>
                {
                    return OperacaoEmAndamento.Trajetoria?.CorredorAtual != null;
                }, TimeOut: 15000);

                // The timeout becomes an exception so the catch below reports it and nothing after
                // this point is applied.
                if (!trajetoriaCarregada)
                {
                    throw new Exception("Erro ao carregar a trajetória do mapa!");
                }

                // The tuple's local ruasSelecionadas hides the field of the same name, so this. is
                // needed to store it.
                this.ruasSelecionadas = ruasSelecionadas;

                // Seta os valores de informações da pasta selecionada
                var checkBoxes = this.fpnlInformacoes.Controls.OfType<CheckBox>();

                foreach (var chb in checkBoxes)
                {
                    // The checkbox name without its chb prefix must be a T_Code member name with
                    // the same casing, e.g. chbGps gives Gps; Enum.Parse throws otherwise and the
                    // whole load is reported as failed.
                    string dispositivo = chb.Name.Replace("chb", "");

                    T_Code codigoDispositivo = (T_Code)Enum.Parse(typeof(T_Code), dispositivo);

                    // Checked only when some module entry has this device and is flagged
                    // mandatory; a device with no entry shows unchecked.
                    chb.Checked = OperacaoEmAndamento.ModulosMandatorios.Any(x => x.Dispositivo == codigoDispositivo && x.Mandatorio);
                }

                this.txtModoOperacao.Text = OperacaoEmAndamento.Modo.ToString();
                this.txtDescricao.Text = OperacaoEmAndamento.Descricao;
                this.txtCriadoEm.Text = new FileInfo(path).CreationTime.ToString("dd/MM/yyyy HH:mm");
                // A missing trajectory or corridor list shows 0.
                this.txtRuasPercorrer.Text = (OperacaoEmAndamento.Trajetoria?.Corredores?.Count() ?? 0).ToString();
                // Two decimals, e.g. 12.3456 shows 12.35; a missing trajectory shows 0.00.
                this.txtDistanciaTotal.Text = (OperacaoEmAndamento.Trajetoria?.DistanciaTotal ?? 0.0).ToString("0.00");
                var tempoEstimado = OperacaoEmAndamento.Trajetoria?.TempoEstimadoOperacao;
                this.txtTempoEstimado.Text = tempoEstimado;

                // Set last, so the file counts as selected only once every step above succeeded;
                // the tile click compares against it to decide whether to highlight.
                this.pathOperacaoSelecionada = path;

                this.AtualizarOpLiberada();
            }
            catch (Exception ex)
            {
                CustomDialog.ShowDialog<object?>(
                    tituloForm: "Erro",
                    mensagem: $"Erro ao carregar operação!{Environment.NewLine}{ex.Message}",
                    icon: MessageBoxIcon.Error,
                    buttons: new Dictionary<(string text, object? result), Action>
                    {
                        { ("OK", null), () => { } }
                    });
            }
        }

        /// <summary>
        /// Adds one tile for a folder or an .opr file; other files get no tile. The extension test
        /// is case sensitive, so a file ending in .OPR is skipped.
        /// </summary>
        private void AddItemToFlowPanel(FlowLayoutPanel flowPanel, string path, bool isDirectory)
        {
            var isOperation = !isDirectory &&
                              Path.GetExtension(path) == ".opr";

            if (!isDirectory && !isOperation)
                return;

            // Criação de um FlowLayoutPanel interno
            string pnlNome = $"fpnl_{path.Split('/')[path.Split('/').Length - 1]}";

            var itemPanel = new FlowLayoutPanel
            {
                Size = new Size(150, 170),
                Margin = new Padding(5),
                Name = pnlNome
            };

            var pictureBox = new PictureBox
            {
                Size = new Size(144, 100),
                Image = !isDirectory ? (isOperation ? Properties.Resources.cana : GetIconForFile(path)) : Properties.Resources.pasta,
                SizeMode = PictureBoxSizeMode.Zoom,
                Margin = new Padding(3),
                Cursor = Cursors.Hand
            };

            var richTextBox = new RichTextBox
            {
                Size = new Size(144, 49),
                Text = Path.GetFileName(path),
                ReadOnly = true,
                BorderStyle = BorderStyle.None,
                BackColor = Color.White,
                Margin = new Padding(3)
            };

            // Selecting all text before setting SelectionAlignment centres every line of the file
            // name.
            richTextBox.SelectAll();
            richTextBox.SelectionAlignment = HorizontalAlignment.Center;

            // Eventos dos itens do painel
            pictureBox.Click += (s, args) =>
            {
                if (isDirectory)
                {
                    LoadDirectoryFiles(path);
                }
                else
                {
                    if (isOperation)
                    {
                        // The load runs through the cross-thread helper with fpnlPastas as the
                        // target control, since it awaits and then updates controls.
                        FuncoesGlobais.ExecutarMetodoComVerificacaoCrossThreadAsync(fpnlPastas,async () =>
                        {
                            // A fresh dialog is created on each operation tile click, so every
                            // load goes into a new map panel.
                            frmDialogo = new frmDialogoMapa();

                            this.Cursor = Cursors.WaitCursor;

                            await CarregarDadosOperacao(path);

                            // Highlights only if this load succeeded, since a failed load leaves
                            // pathOperacaoSelecionada at its previous value; all tile borders are
                            // cleared first so at most one tile is framed.
                            if (this.pathOperacaoSelecionada == path)
                            {
                                fpnlPastas.Controls.OfType<FlowLayoutPanel>().ToList().ForEach(flowLayoutPanel =>
                                {
                                    flowLayoutPanel.BorderStyle = BorderStyle.None;
                                });

                                var itemSelecionado = fpnlPastas.Controls.Find(pnlNome, false).FirstOrDefault() as FlowLayoutPanel;
                                if (itemSelecionado != null)
                                {
                                    itemSelecionado.BorderStyle = BorderStyle.FixedSingle;
                                }
                            }

                            // Restored whether or not the load succeeded, because
                            // CarregarDadosOperacao catches its own errors.
                            this.Cursor = Cursors.Default;
                        });
                    }
                }
            };

            // Adiciona os controles ao FlowLayoutPanel interno
            itemPanel.Controls.Add(pictureBox);
            itemPanel.Controls.Add(richTextBox);

            // Adiciona o FlowLayoutPanel interno ao FlowLayoutPanel pai
            flowPanel.Controls.Add(itemPanel);
        }

        /// <summary>
        /// Icon.ExtractAssociatedIcon gives the shell icon registered for the file's type,
        /// converted to a bitmap for the tile.
        /// </summary>
        private Image GetIconForFile(string filePath)
        {
            // Obtém o ícone associado ao arquivo usando a API do Windows
            var icon = Icon.ExtractAssociatedIcon(filePath);
            return icon.ToBitmap();
        }

        /// <summary>
        /// Closes the map dialog together with this form, unless the user already closed it.
        /// </summary>
        private void frmInicioOperacao_FormClosing(object sender, FormClosingEventArgs e)
        {
            if(!frmDialogo.IsDisposed)
            {
                frmDialogo.Close();
            }
        }

        /// <summary>
        /// Refreshes the released label first so it agrees with the status message, then shows
        /// ErroOperacaoLiberada as that message.
        /// </summary>
        private void btnStatusOperacao_Click(object sender, EventArgs e)
        {
            AtualizarOpLiberada();

            // Abrir Form com os erros da operação
            CustomDialog.ShowDialog<object?>(
                tituloForm: "Status",
                mensagem: OperacaoEmAndamento.ErroOperacaoLiberada!,
                icon: MessageBoxIcon.Information,
                buttons: new Dictionary<(string text, object? result), Action>
                {
                    { ("OK", null), () => { } }
                });
        }

        /// <summary>
        /// Shows SIM in dark green or NÃO in dark red, reading OperacaoEmAndamento.OperacaoLiberada
        /// once for the text and once for the colour.
        /// </summary>
        private void AtualizarOpLiberada()
        {
            this.lblStatusOperacao.Text = $"LIBERADO: {(OperacaoEmAndamento.OperacaoLiberada ? "SIM" : "NÃO")}";
            this.lblStatusOperacao.ForeColor = OperacaoEmAndamento.OperacaoLiberada ? Color.DarkGreen : Color.DarkRed;
        }

        /// <summary>
        /// Disposes designer components only on an explicit dispose, then lets the base form
        /// release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout for the 1024x600 form; it also attaches the Load, FormClosing and status
        /// button handlers. The checkbox names chbMov, chbDir, chbSen, chbGps and chbAtu are read
        /// by CarregarDadosOperacao, so renaming one changes which T_Code it looks up.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmInicioOperacao));
            this.cmbMidias = new ComboBox();
            this.lblMidias = new Label();
            this.rtbMidias = new RichTextBox();
            this.fpnlPastas = new FlowLayoutPanel();
            this.txtCaminho = new TextBox();
            this.fpnlInformacoes = new FlowLayoutPanel();
            this.lblModoOperacao = new Label();
            this.txtModoOperacao = new TextBox();
            this.lblDescricao = new Label();
            this.txtDescricao = new TextBox();
            this.lblCriadoEm = new Label();
            this.txtCriadoEm = new TextBox();
            this.lblRuasPercorrer = new Label();
            this.txtRuasPercorrer = new TextBox();
            this.lblDistanciaTotal = new Label();
            this.txtDistanciaTotal = new TextBox();
            this.lblTempoEstimado = new Label();
            this.txtTempoEstimado = new TextBox();
            this.lblModulosMandatorios = new Label();
            this.chbMov = new CheckBox();
            this.chbDir = new CheckBox();
            this.chbSen = new CheckBox();
            this.chbGps = new CheckBox();
            this.chbAtu = new CheckBox();
            this.lblInformacoes = new Label();
            this.picSalvar = new PictureBox();
            this.picExcluir = new PictureBox();
            this.picFechar = new PictureBox();
            this.picMapa = new PictureBox();
            this.picIniciar = new PictureBox();
            this.picAtualizar = new PictureBox();
            this.picVoltar = new PictureBox();
            this.lblStatusOperacao = new Label();
            this.btnStatusOperacao = new Button();
            this.fpnlInformacoes.SuspendLayout();
            ((ISupportInitialize)this.picSalvar).BeginInit();
            ((ISupportInitialize)this.picExcluir).BeginInit();
            ((ISupportInitialize)this.picFechar).BeginInit();
            ((ISupportInitialize)this.picMapa).BeginInit();
            ((ISupportInitialize)this.picIniciar).BeginInit();
            ((ISupportInitialize)this.picAtualizar).BeginInit();
            ((ISupportInitialize)this.picVoltar).BeginInit();
            this.SuspendLayout();
            // 
            // cmbMidias
            // 
            this.cmbMidias.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbMidias.Font = new Font("Microsoft Sans Serif", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.cmbMidias.FormattingEnabled = true;
            this.cmbMidias.Location = new Point(12, 32);
            this.cmbMidias.Name = "cmbMidias";
            this.cmbMidias.Size = new Size(125, 33);
            this.cmbMidias.TabIndex = 0;
            // 
            // lblMidias
            // 
            this.lblMidias.AutoSize = true;
            this.lblMidias.Font = new Font("Microsoft Sans Serif", 11F);
            this.lblMidias.Location = new Point(9, 11);
            this.lblMidias.Name = "lblMidias";
            this.lblMidias.Size = new Size(135, 18);
            this.lblMidias.TabIndex = 1;
            this.lblMidias.Text = "Mídias Conectadas";
            // 
            // rtbMidias
            // 
            this.rtbMidias.BackColor = Color.Ivory;
            this.rtbMidias.BorderStyle = BorderStyle.None;
            this.rtbMidias.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.rtbMidias.Location = new Point(8, 71);
            this.rtbMidias.Name = "rtbMidias";
            this.rtbMidias.ReadOnly = true;
            this.rtbMidias.Size = new Size(132, 109);
            this.rtbMidias.TabIndex = 3;
            this.rtbMidias.Text = "Selecione a unidade de mídia conectado ao equipamento para listar as operações disponíveis";
            // 
            // fpnlPastas
            // 
            this.fpnlPastas.AutoScroll = true;
            this.fpnlPastas.BackColor = Color.White;
            this.fpnlPastas.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.fpnlPastas.Location = new Point(154, 65);
            this.fpnlPastas.Name = "fpnlPastas";
            this.fpnlPastas.Size = new Size(647, 523);
            this.fpnlPastas.TabIndex = 4;
            // 
            // txtCaminho
            // 
            this.txtCaminho.BackColor = Color.White;
            this.txtCaminho.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtCaminho.Location = new Point(154, 32);
            this.txtCaminho.Name = "txtCaminho";
            this.txtCaminho.ReadOnly = true;
            this.txtCaminho.Size = new Size(647, 26);
            this.txtCaminho.TabIndex = 5;
            // 
            // fpnlInformacoes
            // 
            this.fpnlInformacoes.Controls.Add(this.lblModoOperacao);
            this.fpnlInformacoes.Controls.Add(this.txtModoOperacao);
            this.fpnlInformacoes.Controls.Add(this.lblDescricao);
            this.fpnlInformacoes.Controls.Add(this.txtDescricao);
            this.fpnlInformacoes.Controls.Add(this.lblCriadoEm);
            this.fpnlInformacoes.Controls.Add(this.txtCriadoEm);
            this.fpnlInformacoes.Controls.Add(this.lblRuasPercorrer);
            this.fpnlInformacoes.Controls.Add(this.txtRuasPercorrer);
            this.fpnlInformacoes.Controls.Add(this.lblDistanciaTotal);
            this.fpnlInformacoes.Controls.Add(this.txtDistanciaTotal);
            this.fpnlInformacoes.Controls.Add(this.lblTempoEstimado);
            this.fpnlInformacoes.Controls.Add(this.txtTempoEstimado);
            this.fpnlInformacoes.Controls.Add(this.lblModulosMandatorios);
            this.fpnlInformacoes.Controls.Add(this.chbMov);
            this.fpnlInformacoes.Controls.Add(this.chbDir);
            this.fpnlInformacoes.Controls.Add(this.chbSen);
            this.fpnlInformacoes.Controls.Add(this.chbGps);
            this.fpnlInformacoes.Controls.Add(this.chbAtu);
            this.fpnlInformacoes.Controls.Add(this.lblStatusOperacao);
            this.fpnlInformacoes.Controls.Add(this.btnStatusOperacao);
            this.fpnlInformacoes.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.fpnlInformacoes.Location = new Point(807, 38);
            this.fpnlInformacoes.Name = "fpnlInformacoes";
            this.fpnlInformacoes.Size = new Size(205, 550);
            this.fpnlInformacoes.TabIndex = 9;
            // 
            // lblModoOperacao
            // 
            this.lblModoOperacao.AutoSize = true;
            this.lblModoOperacao.Location = new Point(3, 0);
            this.lblModoOperacao.Name = "lblModoOperacao";
            this.lblModoOperacao.Size = new Size(175, 24);
            this.lblModoOperacao.TabIndex = 0;
            this.lblModoOperacao.Text = "Modo de Operação";
            // 
            // txtModoOperacao
            // 
            this.txtModoOperacao.BackColor = Color.White;
            this.txtModoOperacao.Location = new Point(3, 27);
            this.txtModoOperacao.Name = "txtModoOperacao";
            this.txtModoOperacao.ReadOnly = true;
            this.txtModoOperacao.Size = new Size(191, 29);
            this.txtModoOperacao.TabIndex = 1;
            this.txtModoOperacao.TextAlign = HorizontalAlignment.Center;
            // 
            // lblDescricao
            // 
            this.lblDescricao.AutoSize = true;
            this.lblDescricao.Location = new Point(3, 59);
            this.lblDescricao.Name = "lblDescricao";
            this.lblDescricao.Size = new Size(94, 24);
            this.lblDescricao.TabIndex = 2;
            this.lblDescricao.Text = "Descrição";
            // 
            // txtDescricao
            // 
            this.txtDescricao.BackColor = Color.White;
            this.txtDescricao.Location = new Point(3, 86);
            this.txtDescricao.Name = "txtDescricao";
            this.txtDescricao.ReadOnly = true;
            this.txtDescricao.Size = new Size(191, 29);
            this.txtDescricao.TabIndex = 3;
            this.txtDescricao.TextAlign = HorizontalAlignment.Center;
            // 
            // lblCriadoEm
            // 
            this.lblCriadoEm.AutoSize = true;
            this.lblCriadoEm.Location = new Point(3, 118);
            this.lblCriadoEm.Name = "lblCriadoEm";
            this.lblCriadoEm.Size = new Size(99, 24);
            this.lblCriadoEm.TabIndex = 4;
            this.lblCriadoEm.Text = "Criado Em";
            // 
            // txtCriadoEm
            // 
            this.txtCriadoEm.BackColor = Color.White;
            this.txtCriadoEm.Location = new Point(3, 145);
            this.txtCriadoEm.Name = "txtCriadoEm";
            this.txtCriadoEm.ReadOnly = true;
            this.txtCriadoEm.Size = new Size(191, 29);
            this.txtCriadoEm.TabIndex = 5;
            this.txtCriadoEm.TextAlign = HorizontalAlignment.Center;
            // 
            // lblRuasPercorrer
            // 
            this.lblRuasPercorrer.AutoSize = true;
            this.lblRuasPercorrer.Location = new Point(3, 177);
            this.lblRuasPercorrer.Name = "lblRuasPercorrer";
            this.lblRuasPercorrer.Size = new Size(137, 24);
            this.lblRuasPercorrer.TabIndex = 6;
            this.lblRuasPercorrer.Text = "Ruas Percorrer";
            // 
            // txtRuasPercorrer
            // 
            this.txtRuasPercorrer.BackColor = Color.White;
            this.txtRuasPercorrer.Location = new Point(3, 204);
            this.txtRuasPercorrer.Name = "txtRuasPercorrer";
            this.txtRuasPercorrer.ReadOnly = true;
            this.txtRuasPercorrer.Size = new Size(191, 29);
            this.txtRuasPercorrer.TabIndex = 7;
            this.txtRuasPercorrer.TextAlign = HorizontalAlignment.Center;
            // 
            // lblDistanciaTotal
            // 
            this.lblDistanciaTotal.AutoSize = true;
            this.lblDistanciaTotal.Location = new Point(3, 236);
            this.lblDistanciaTotal.Name = "lblDistanciaTotal";
            this.lblDistanciaTotal.Size = new Size(131, 24);
            this.lblDistanciaTotal.TabIndex = 8;
            this.lblDistanciaTotal.Text = "Distância Total";
            // 
            // txtDistanciaTotal
            // 
            this.txtDistanciaTotal.BackColor = Color.White;
            this.txtDistanciaTotal.Location = new Point(3, 263);
            this.txtDistanciaTotal.Name = "txtDistanciaTotal";
            this.txtDistanciaTotal.ReadOnly = true;
            this.txtDistanciaTotal.Size = new Size(191, 29);
            this.txtDistanciaTotal.TabIndex = 9;
            this.txtDistanciaTotal.TextAlign = HorizontalAlignment.Center;
            // 
            // lblTempoEstimado
            // 
            this.lblTempoEstimado.AutoSize = true;
            this.lblTempoEstimado.Location = new Point(3, 295);
            this.lblTempoEstimado.Name = "lblTempoEstimado";
            this.lblTempoEstimado.Size = new Size(154, 24);
            this.lblTempoEstimado.TabIndex = 10;
            this.lblTempoEstimado.Text = "Tempo Estimado";
            // 
            // txtTempoEstimado
            // 
            this.txtTempoEstimado.BackColor = Color.White;
            this.txtTempoEstimado.Location = new Point(3, 322);
            this.txtTempoEstimado.Name = "txtTempoEstimado";
            this.txtTempoEstimado.ReadOnly = true;
            this.txtTempoEstimado.Size = new Size(191, 29);
            this.txtTempoEstimado.TabIndex = 11;
            this.txtTempoEstimado.TextAlign = HorizontalAlignment.Center;
            // 
            // lblModulosMandatorios
            // 
            this.lblModulosMandatorios.AutoSize = true;
            this.lblModulosMandatorios.Location = new Point(3, 354);
            this.lblModulosMandatorios.Name = "lblModulosMandatorios";
            this.lblModulosMandatorios.Size = new Size(191, 24);
            this.lblModulosMandatorios.TabIndex = 12;
            this.lblModulosMandatorios.Text = "Módulos Mandatórios";
            // 
            // chbMov
            // 
            this.chbMov.AutoSize = true;
            this.chbMov.Enabled = false;
            this.chbMov.Location = new Point(3, 381);
            this.chbMov.Name = "chbMov";
            this.chbMov.Size = new Size(73, 28);
            this.chbMov.TabIndex = 13;
            this.chbMov.Text = "MOV";
            this.chbMov.UseVisualStyleBackColor = true;
            // 
            // chbDir
            // 
            this.chbDir.AutoSize = true;
            this.chbDir.Enabled = false;
            this.chbDir.Location = new Point(82, 381);
            this.chbDir.Name = "chbDir";
            this.chbDir.Size = new Size(59, 28);
            this.chbDir.TabIndex = 14;
            this.chbDir.Text = "DIR";
            this.chbDir.UseVisualStyleBackColor = true;
            // 
            // chbSen
            // 
            this.chbSen.AutoSize = true;
            this.chbSen.Enabled = false;
            this.chbSen.Location = new Point(3, 415);
            this.chbSen.Name = "chbSen";
            this.chbSen.Size = new Size(68, 28);
            this.chbSen.TabIndex = 15;
            this.chbSen.Text = "SEN";
            this.chbSen.UseVisualStyleBackColor = true;
            // 
            // chbGps
            // 
            this.chbGps.AutoSize = true;
            this.chbGps.Enabled = false;
            this.chbGps.Location = new Point(77, 415);
            this.chbGps.Name = "chbGps";
            this.chbGps.Size = new Size(67, 28);
            this.chbGps.TabIndex = 18;
            this.chbGps.Text = "GPS";
            this.chbGps.UseVisualStyleBackColor = true;
            // 
            // chbAtu
            // 
            this.chbAtu.AutoSize = true;
            this.chbAtu.Enabled = false;
            this.chbAtu.Location = new Point(3, 449);
            this.chbAtu.Name = "chbAtu";
            this.chbAtu.Size = new Size(67, 28);
            this.chbAtu.TabIndex = 19;
            this.chbAtu.Text = "ATU";
            this.chbAtu.UseVisualStyleBackColor = true;
            // 
            // lblInformacoes
            // 
            this.lblInformacoes.AutoSize = true;
            this.lblInformacoes.Font = new Font("Microsoft Sans Serif", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblInformacoes.Location = new Point(803, 9);
            this.lblInformacoes.Name = "lblInformacoes";
            this.lblInformacoes.Size = new Size(129, 25);
            this.lblInformacoes.TabIndex = 2;
            this.lblInformacoes.Text = "Informações";
            // 
            // picSalvar
            // 
            this.picSalvar.Image = Properties.Resources.salvar;
            this.picSalvar.Location = new Point(12, 259);
            this.picSalvar.Name = "picSalvar";
            this.picSalvar.Size = new Size(50, 50);
            this.picSalvar.SizeMode = PictureBoxSizeMode.Zoom;
            this.picSalvar.TabIndex = 14;
            this.picSalvar.TabStop = false;
            // 
            // picExcluir
            // 
            this.picExcluir.Image = Properties.Resources.excluir;
            this.picExcluir.Location = new Point(87, 259);
            this.picExcluir.Name = "picExcluir";
            this.picExcluir.Size = new Size(50, 50);
            this.picExcluir.SizeMode = PictureBoxSizeMode.Zoom;
            this.picExcluir.TabIndex = 13;
            this.picExcluir.TabStop = false;
            // 
            // picFechar
            // 
            this.picFechar.Image = Properties.Resources.fechar;
            this.picFechar.Location = new Point(48, 538);
            this.picFechar.Name = "picFechar";
            this.picFechar.Size = new Size(50, 50);
            this.picFechar.SizeMode = PictureBoxSizeMode.Zoom;
            this.picFechar.TabIndex = 12;
            this.picFechar.TabStop = false;
            // 
            // picMapa
            // 
            this.picMapa.Image = Properties.Resources.localizacao;
            this.picMapa.Location = new Point(36, 321);
            this.picMapa.Name = "picMapa";
            this.picMapa.Size = new Size(75, 75);
            this.picMapa.SizeMode = PictureBoxSizeMode.Zoom;
            this.picMapa.TabIndex = 11;
            this.picMapa.TabStop = false;
            // 
            // picIniciar
            // 
            this.picIniciar.Image = Properties.Resources.iniciar;
            this.picIniciar.Location = new Point(17, 410);
            this.picIniciar.Name = "picIniciar";
            this.picIniciar.Size = new Size(115, 115);
            this.picIniciar.SizeMode = PictureBoxSizeMode.Zoom;
            this.picIniciar.TabIndex = 10;
            this.picIniciar.TabStop = false;
            // 
            // picAtualizar
            // 
            this.picAtualizar.Image = Properties.Resources.atualizar;
            this.picAtualizar.Location = new Point(87, 193);
            this.picAtualizar.Name = "picAtualizar";
            this.picAtualizar.Size = new Size(50, 50);
            this.picAtualizar.SizeMode = PictureBoxSizeMode.Zoom;
            this.picAtualizar.TabIndex = 8;
            this.picAtualizar.TabStop = false;
            // 
            // picVoltar
            // 
            this.picVoltar.Image = Properties.Resources.seta_voltar;
            this.picVoltar.Location = new Point(12, 193);
            this.picVoltar.Name = "picVoltar";
            this.picVoltar.Size = new Size(50, 50);
            this.picVoltar.SizeMode = PictureBoxSizeMode.Zoom;
            this.picVoltar.TabIndex = 7;
            this.picVoltar.TabStop = false;
            // 
            // lblStatusOperacao
            // 
            this.lblStatusOperacao.AutoSize = true;
            this.lblStatusOperacao.Location = new Point(3, 480);
            this.lblStatusOperacao.Name = "lblStatusOperacao";
            this.lblStatusOperacao.Size = new Size(155, 24);
            this.lblStatusOperacao.TabIndex = 20;
            this.lblStatusOperacao.Text = "LIBERADO: NÃO";
            // 
            // btnStatusOperacao
            // 
            this.btnStatusOperacao.Location = new Point(3, 507);
            this.btnStatusOperacao.Name = "btnStatusOperacao";
            this.btnStatusOperacao.Size = new Size(191, 35);
            this.btnStatusOperacao.TabIndex = 21;
            this.btnStatusOperacao.Text = "VER STATUS";
            this.btnStatusOperacao.UseVisualStyleBackColor = true;
            this.btnStatusOperacao.Click += new EventHandler(this.btnStatusOperacao_Click);
            // 
            // frmInicioOperacao
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Ivory;
            this.ClientSize = new Size(1024, 600);
            this.Controls.Add(this.picSalvar);
            this.Controls.Add(this.picExcluir);
            this.Controls.Add(this.picFechar);
            this.Controls.Add(this.picMapa);
            this.Controls.Add(this.lblInformacoes);
            this.Controls.Add(this.fpnlInformacoes);
            this.Controls.Add(this.picIniciar);
            this.Controls.Add(this.picAtualizar);
            this.Controls.Add(this.picVoltar);
            this.Controls.Add(this.txtCaminho);
            this.Controls.Add(this.fpnlPastas);
            this.Controls.Add(this.rtbMidias);
            this.Controls.Add(this.lblMidias);
            this.Controls.Add(this.cmbMidias);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new Padding(2);
            this.Name = "frmInicioOperacao";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Preparando operação...";
            this.FormClosing += new FormClosingEventHandler(this.frmInicioOperacao_FormClosing);
            this.Load += new EventHandler(this.frmInicioOperacao_Load);
            this.fpnlInformacoes.ResumeLayout(false);
            this.fpnlInformacoes.PerformLayout();
            ((ISupportInitialize)this.picSalvar).EndInit();
            ((ISupportInitialize)this.picExcluir).EndInit();
            ((ISupportInitialize)this.picFechar).EndInit();
            ((ISupportInitialize)this.picMapa).EndInit();
            ((ISupportInitialize)this.picIniciar).EndInit();
            ((ISupportInitialize)this.picAtualizar).EndInit();
            ((ISupportInitialize)this.picVoltar).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
