/*
 * Reports, as a static check on the results form, whether the operation in progress currently has
 * a corridor set on its trajectory.
 */
using LanveVio.Models;
using LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using LanveVio.Models.Operadores;
using LanveVio.Models.UC;
using LanveVio.Models.UC.Operacao;
using LanveVio.Properties;
using LanveVio.Services;
using Newtonsoft.Json;
using OpenTK.Graphics.OpenGL;
using System.Drawing.Drawing2D;
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;


namespace LanveVio.Forms.Operacoes
{
    public partial class frmResultadosOperacao : Form
    {
         /// <summary>
         /// Returns false when either the trajectory or its current corridor is null; being static,
         /// it can be called without a form instance.
         /// </summary>
         internal static bool ExisteCorredorAtual() => Variaveis.OperacaoEmAndamento.Trajetoria?.CorredorAtual != null; }
}
