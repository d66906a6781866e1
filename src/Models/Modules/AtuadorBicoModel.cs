/*
 * Holds one actuator's configuration, command and telemetry state and turns it into byte payloads
 * tagged with a CanMessagePosicaoDados slot. Setting ComandoAtuar runs AtualizaTempoAtuado, which
 * adds on-time to TempoAtuado using InicioAtuacao as the open interval's start, then asks the
 * current operation's DispAtu data, when present, to refresh its overall total.
 */
using static LanveVio.Models.Enums;
using LanveVio.Services;
using System.Collections.Generic;
using System.Linq;

namespace LanveVio.Models.Modules
{
    public class AtuadorBicoModel
    {
        //protocol
        public string ID { get; set; }
        public int ID_Num { get; set; }
        public Enums.S_Code Componente { get; set; } = Enums.S_Code.sBIC;

        public bool AtuacaoNivelAlto { get; set; }
        public bool ComandoAtuar
        {
            get { return _atuado; }
            set
            {
                _atuado = value;
                AtualizaTempoAtuado();
            }
        }

        public bool Comandar { get; set; }
        public bool Mandatorio { get; set; }
        /// <summary>
        /// Non-mandatory actuators are always released; a mandatory one needs both Comandar and
        /// Inicializado, e.g. Mandatorio=true, Comandar=true, Inicializado=false gives false.
        /// </summary>
        public bool Liberado => !Mandatorio || (Comandar && Inicializado);

        public System.Collections.Generic.List<FuncoesPinout> Funcoes { get; set; } = new System.Collections.Generic.List<FuncoesPinout>();

        //telemetry
        public List<SensorValoresLeituraModel> ValoresLeituras { get; set; } = new List<SensorValoresLeituraModel>();
        public double MediaNivelFluxo { get; set; } = 0;
        public int Atuacoes { get; set; } = 0;
        private bool _atuado = false;

        public bool Inicializado { get; set; } = false;
        /// <summary>
        /// Newest lidoEm among the readings; an empty list makes FirstOrDefault null, so the result
        /// falls back to DateTime.MinValue.
        /// </summary>
        public System.DateTime UltimaLeitura { get { return ValoresLeituras.OrderByDescending(x => x.atual.lidoEm).FirstOrDefault()?.atual?.lidoEm ?? System.DateTime.MinValue; } }

        public System.DateTime InicioAtuacao { get; set; } = System.DateTime.MinValue;
        public double TempoAtuado { get; set; } = 0;

        public (CanMessagePosicaoDados, byte[]) ProtocoloConfiguracao(PinoutDataModel pinout, bool conectar)
        {
            PinoutModel pino = pinout.Pinos.FirstOrDefault(p => p.ComponenteID == ID);
            // Five bytes: component code, connect flag, active-high flag, then bus and pin of the
            // first pinout entry whose ComponenteID equals ID; with no such entry the bus becomes
            // CONTROLADOR and the pin PINO_INVALIDO.
            return (CanMessagePosicaoDados.Config1, new byte[] { (byte)Componente, (byte)(conectar ? 1 : 0), (byte)(AtuacaoNivelAlto ? 1 : 0), (byte)(pino?.Barramento ?? TiposBarramentos.CONTROLADOR), (byte)(pino?.Pino ?? PinoutUtils.PINO_INVALIDO) });
        }

        public (int, CanMessagePosicaoDados, byte[]) ProtocoloComando()
        {
            return (ID_Num, CanMessagePosicaoDados.Command1, new byte[] { (byte)(ComandoAtuar ? 1 : 0) });
        }

        /// <summary>
        /// MinValue in InicioAtuacao means no interval is open. Example: on at t=0 opens at 0, on
        /// again at 200 adds 200 ms and restarts at 200, off at 500 adds 300 ms and closes, total
        /// 500; off while closed adds nothing.
        /// </summary>
        private void AtualizaTempoAtuado()
        {
            if (_atuado)
            {
                if (InicioAtuacao == System.DateTime.MinValue)
                {
                    InicioAtuacao = System.DateTime.Now;
                }
                else
                {
                    TempoAtuado += (System.DateTime.Now - InicioAtuacao).TotalMilliseconds;
                    InicioAtuacao = System.DateTime.Now;
                }
            }
            else if (InicioAtuacao != System.DateTime.MinValue)
            {
                TempoAtuado += (System.DateTime.Now - InicioAtuacao).TotalMilliseconds;
                InicioAtuacao = System.DateTime.MinValue;
            }

            if (Variaveis.OperacaoEmAndamento.DispAtu != null)
            {
                Variaveis.OperacaoEmAndamento.DispAtu.Dados.AtualizaTempoAtuadoGeral();
            }
        }

        public AtuadorBicoModel Clone()
        {
            // Funcoes is shared by reference while ValoresLeituras gets a new list; ComandoAtuar
            // is assigned before InicioAtuacao and TempoAtuado, so those later assignments replace
            // whatever its setter recorded.
            return new AtuadorBicoModel()
            {
                Comandar = this.Comandar,
                AtuacaoNivelAlto = this.AtuacaoNivelAlto,
                Atuacoes = this.Atuacoes,
                ComandoAtuar = this.ComandoAtuar,
                Componente = this.Componente,
                Funcoes = this.Funcoes,
                ID = this.ID,
                ID_Num = this.ID_Num,
                InicioAtuacao = this.InicioAtuacao,
                ValoresLeituras = new List<SensorValoresLeituraModel>(this.ValoresLeituras),
                MediaNivelFluxo = this.MediaNivelFluxo,
                Posicao = this.Posicao,
                TempoAtuado = this.TempoAtuado
            };
        }

        public int Posicao { get; set; }
    }
}
