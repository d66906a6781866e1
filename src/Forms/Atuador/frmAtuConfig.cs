using static LanveVio.Models.Enums;
using LanveVio.Forms.Sensoriamento;

namespace LanveVio.Forms.Atuador
{
    /// <summary>
    /// Parâmetros do módulo atuador conectado, na mesma grade de propriedades de frmSenConfig,
    /// gravados no seu arquivo .par por SalvarParametros.
    /// </summary>
    public class frmAtuConfig : frmSenConfig
    {
        public frmAtuConfig()
        {
            this.Dispositivo = T_Code.Atu;
            this.Text = "Configuração Atuador";
        }
    }
}
