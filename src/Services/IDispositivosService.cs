using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using System.Windows.Forms;


namespace LanveVio.Services
{
    /// <summary>
    /// Interface para todos os dispositivos que podem ser utilizados no sistema (Arduino ou ESP32)
    /// </summary>
    public interface IDispositivosService
    {
        /// <summary>
        /// Dispositivo para quem a mensagem está sendo enviada ou recebida.
        /// </summary>
        T_Code Dispositivo { get; set; }

        /// <summary>
        /// Nome do dispositivo
        /// </summary>
        string _Nome { get; set; }

        /// <summary>
        /// Descrição do dispositivo
        /// </summary>
        string _Descricao { get; set; }

        /// <summary>
        /// Parametros salvos no dispositivo
        /// </summary>
        DispositivoBaseModel Dados { get; set; }

        /// <summary>
        /// Componente que vai receber a lista dos dispositivos instanciados
        /// </summary>

        GroupBox gpbItem { get; set; }

        /// <summary>
        /// Instancia o control do dispositivo que será utilizado
        /// </summary>
        /// <param name="index"></param>
        Control InstanciarDispositivo(int index);

        /// <summary>
        /// Atualiza o número de identificação do dispositivo. Criar uma nova instancia do objeto caso ID mude
        /// </summary>
        /// <param name="index"></param>
        void AtualizaIndex(int index);

        /// <summary>
        /// Salvar os parametros do dispositivos no arquivo json
        /// </summary>
        void SalvarParametros(DispositivoBaseModel dados);

        /// <summary>
        /// Adiciona uma mensagem à fila de envio do barramento CAN.
        /// </summary>
        /// <param name="ID_Num"></param>
        void AdicionarMensagemFila(int ID_Num, CanMessagePosicaoDados PosicaoTx, CanMessagePosicaoDados PosicaoRx, byte[] dados = null, bool  get = true);

        /// <summary>
        /// Envia todos os parametros de configuração dos módulos para o hardware
        /// </summary>
        void EnviarProtocolosConfiguracao(bool Conectar = true);

        /// <summary>
        /// Carregar os parametros de configuração dos módulos
        /// </summary>
        void CarregarParametrosModulos();
    }


}
