using LanveVio.Services;
using LanveVio.Services.Operadores;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LanveVio.Models.Modules
{
    /// <summary>
    /// Drive and steering modules joined as one device (T_Code.Mvd). Each module holds a traction
    /// motor (OID driver) and a steering motor (MKS driver); both are read over CAN by their own
    /// services, and this device polls them and keeps the travel totals.
    /// </summary>
    public class MovimentacaoUnificadaModel : DispositivoBaseModel
    {
        #region Parametros

        /// <summary>
        /// Number of chart points kept per traction motor.
        /// </summary>
        public static int LogsManter { get; set; } = 100;

        public byte _EnderecoCAN_Tx { get; set; }
        public byte _EnderecoCAN_Rx { get; set; }
        public int _TaxaAmostragem { get; set; } = 1000;

        public string IP_Mov { get; set; } = "";
        public string IP_Dir { get; set; } = "";
        public double RPM_Max_MotorBLDC { get; set; } = 100;
        public double ReducaoMotorBLDC { get; set; } = 1;
        /// <summary>
        /// Wheel diameter in metres.
        /// </summary>
        public double DiametroRoda { get; set; } = 0.3556;

        public List<ModuloMvdModel> Modulos { get; set; } = new List<ModuloMvdModel>();

        public bool ConexaoAtiva => HealthWorkerService.ModulosSaude.Any(x => (x.modulo == Enums.T_Code.Mov || x.modulo == Enums.T_Code.Dir) && x.status == Enums.StatusModulo.Operante);

        #endregion

        #region Leituras

        /// <summary>
        /// Mean speed in km/h of the traction motors that are answering; 0 when none is.
        /// </summary>
        public double VelocidadeMedia => Modulos.Where(x => x.MovMotor.Inicializado).Select(x => x.MovMotor.VelocidadeInstantanea).DefaultIfEmpty(0).Average();

        /// <summary>
        /// Seconds spent moving since the readings were last reset.
        /// </summary>
        public double TempoEmAtividade { get; set; } = 0;
        /// <summary>
        /// Metres travelled since the readings were last reset.
        /// </summary>
        public double DistanciaPercorridaParcial { get; set; } = 0;
        /// <summary>
        /// Metres travelled in total; it is saved with the parameters and never reset.
        /// </summary>
        public double DistanciaPercorridaTotal { get; set; } = 0;

        private DateTime _UltimoRegistroMOV = DateTime.MinValue;

        #endregion

        /// <summary>
        /// Four modules in the order M1..M4 of the monitoring panel. Traction motors answer on
        /// CAN 1..4 and steering motors on 5..8.
        /// </summary>
        public static MovimentacaoUnificadaModel CarregarParametrosIniciais()
        {
            var modulos = new List<(string Mod_ID, byte EnderecoMov, byte EnderecoDir)>
            {
                ("EF", 0x01, 0x05),
                ("ET", 0x02, 0x06),
                ("DT", 0x03, 0x07),
                ("DF", 0x04, 0x08)
            };

            return new MovimentacaoUnificadaModel
            {
                Modulos = modulos.Select(x => new ModuloMvdModel
                {
                    Modulo_ID = x.Mod_ID,
                    MovMotor = MovimentacaoModel.CarregarParametrosIniciais(x.Mod_ID, x.EnderecoMov, x.EnderecoMov),
                    DirMotor = DirecionalModel.CarregarParametrosIniciais(x.Mod_ID, x.EnderecoDir, x.EnderecoDir)
                }).ToList()
            };
        }

        /// <summary>
        /// The motors are set up by their own services (OIDCanService configures each driver when
        /// it is found), so this device has no configuration frames of its own.
        /// </summary>
        public List<(int ID, CanMessagePosicaoDados PosicaoRx, byte[] Dados)> ProtocoloConfiguracao(bool Conectar)
        {
            return new List<(int ID, CanMessagePosicaoDados PosicaoRx, byte[] Dados)>();
        }

        public void LimparDados<T>(T _dados)
        {
            MovimentacaoUnificadaModel Dados = _dados as MovimentacaoUnificadaModel;
            this.ReiniciarLeituras(Dados);
        }

        /// <summary>
        /// Clears the partial totals and the chart points. DistanciaPercorridaTotal is kept.
        /// </summary>
        public void ReiniciarLeituras(MovimentacaoUnificadaModel Dados)
        {
            Dados.TempoEmAtividade = 0;
            Dados.DistanciaPercorridaParcial = 0;
            Dados._UltimoRegistroMOV = DateTime.MinValue;
            Dados.Modulos.ForEach(x => x.MovMotor.LogGrafico = new List<MvdMotorMOVSensorimanetoGrafico>());
        }

        #region Status

        /// <summary>
        /// Commanded traction motors on one side (Esquerda: IDs with "E", Direita: IDs with "D")
        /// that are not answering or report an alarm.
        /// </summary>
        public (bool, List<string>) StatusModulosMOV(Enums.Direcao Lado)
        {
            string letraLado = Lado == Enums.Direcao.Esquerda ? "E" : "D";
            List<string> ModulosComErro = Modulos.Where(x => x.Modulo_ID.Contains(letraLado) && x.MovMotor.Comandar && (!x.MovMotor.Inicializado || x.MovMotor.AlarmeMotor)).Select(x => x.Modulo_ID).ToList();

            return (!ModulosComErro.Any(), ModulosComErro);
        }

        /// <summary>
        /// Steering motors used by the movement type that are not answering: front ones ("F") for
        /// RodasDianteiras, rear ones ("T") for RodasTraseiras, all of them otherwise.
        /// </summary>
        public (bool, List<string>) StatusModulosDIR(Enums.TipoMovimentoDirecional TipoMovimento)
        {
            var ModulosUsados = Modulos.Where(x => TipoMovimento == Enums.TipoMovimentoDirecional.RodasDianteiras ? x.Modulo_ID.Contains("F") :
                                                   TipoMovimento == Enums.TipoMovimentoDirecional.RodasTraseiras ? x.Modulo_ID.Contains("T") : true);
            List<string> ModulosComErro = ModulosUsados.Where(x => !x.DirMotor.Inicializado).Select(x => x.Modulo_ID).ToList();

            return (!ModulosComErro.Any(), ModulosComErro);
        }

        #endregion

        #region Direcional

        /// <summary>
        /// References every answering steering motor in parallel. The continuation only logs the
        /// result.
        /// </summary>
        public List<Task> RealizarCalibragemAsync()
        {
            List<Task> tarefas = new List<Task>();
            foreach (var Modulo in Modulos.Where(x => x.DirMotor.Inicializado))
            {
                tarefas.Add(Modulo.DirMotor.ReferenciaMotor().ContinueWith(t =>
                {
                    if (t.IsFaulted) Console.WriteLine($"Erro no referenciamento do módulo {Modulo.Modulo_ID}: {t.Exception?.InnerException?.Message}");
                    else Console.WriteLine($"Referenciamento do módulo {Modulo.Modulo_ID} {(Modulo.DirMotor.Referenciado ? "concluído com sucesso!" : "não concluído.")}");
                }));
            }
            return tarefas;
        }

        public async Task RealizarReferenciamentoDirecional()
        {
            await Task.WhenAll(RealizarCalibragemAsync());
        }

        /// <summary>
        /// Lateral movement and rotation on the axis: traction stops, every wheel turns to the
        /// angle of the movement type (the wheels always turn the Direita way), and once all reach
        /// it within 10 s (PosicaoTipoMovimentoConcluido) the traction runs forward for Direita and
        /// backward for Esquerda. Parado stops traction and straightens the wheels.
        /// </summary>
        public async Task ExecutarMovimentoDirecionalCombinado(Enums.Direcao Direcao)
        {
            bool parar = Direcao != Enums.Direcao.Esquerda && Direcao != Enums.Direcao.Direita;
            Enums.Direcao direcaoRodas = parar ? Enums.Direcao.Parado : Enums.Direcao.Direita;

            Modulos.ForEach(x => x.MovMotor.EnviarComandoControle(Enums.Direcao.Parado));
            Modulos.ForEach(x => x.DirMotor.EnviarComandoControle(direcaoRodas));

            bool posicionado = await FuncoesGlobais.AguardarCondicaoAsync(() => Modulos.All(x => x.DirMotor.PosicaoTipoMovimentoConcluido(direcaoRodas)), 10000, 200);

            if (!parar && posicionado)
            {
                Enums.Direcao direcaoTracao = Direcao == Enums.Direcao.Direita ? Enums.Direcao.Frente : Enums.Direcao.Tras;
                Modulos.ForEach(x => x.MovMotor.EnviarComandoControle(direcaoTracao));
            }
        }

        #endregion

        #region BG THREAD

        public AsyncTaskTimerModel tmrRegistradorMOV;
        public AsyncTaskTimerModel tmrRegistradorDIR;

        private static readonly OIDCanService.OidHandler.OidParametros[] ParametrosMOV =
        {
            OIDCanService.OidHandler.OidParametros.CodErro,
            OIDCanService.OidHandler.OidParametros.VelocidadeAtual,
            OIDCanService.OidHandler.OidParametros.CicloTrabalho,
            OIDCanService.OidHandler.OidParametros.Potencia,
            OIDCanService.OidHandler.OidParametros.Tensao,
            OIDCanService.OidHandler.OidParametros.CorrenteMotor,
            OIDCanService.OidHandler.OidParametros.CorrenteBarramento,
            OIDCanService.OidHandler.OidParametros.Temperatura
        };

        private static readonly MKS057DCanService.MksHandler.MksFuncCode[] ParametrosDIR =
        {
            MKS057DCanService.MksHandler.MksFuncCode.PulsosRecebidos,
            MKS057DCanService.MksHandler.MksFuncCode.IO,
            MKS057DCanService.MksHandler.MksFuncCode.RPM
        };

        public void IniciarRegistrador()
        {
            // A running timer is left alone. Otherwise the data is cleared and any old timers are
            // disposed before new ones start.
            if (this.tmrRegistradorMOV?.IsRunning ?? false)
                return;

            this.LimparDados(this);

            this.PararRegistrador();
            this.tmrRegistradorMOV = new AsyncTaskTimerModel($"tmrRegistrador_{Enums.T_Code.Mov}", this.tmrRegistradorMOV_Tick, this._TaxaAmostragem, null, 60000);
            this.tmrRegistradorDIR = new AsyncTaskTimerModel($"tmrRegistrador_{Enums.T_Code.Dir}", this.tmrRegistradorDIR_Tick, MKS057DCanService.TaxaAmostragem, null, 60000);
            this.tmrRegistradorMOV.Start();
            this.tmrRegistradorDIR.Start();
        }

        public void PararRegistrador()
        {
            this.tmrRegistradorMOV?.Dispose();
            this.tmrRegistradorDIR?.Dispose();
        }

        /// <summary>
        /// Polls the answering traction motors, records a chart point for each and adds the time
        /// and distance moved since the previous tick.
        /// </summary>
        public async Task tmrRegistradorMOV_Tick()
        {
            if (Variaveis.Fechando)
            {
                return;
            }

            this.tmrRegistradorMOV.SetInterval(this._TaxaAmostragem);

            DateTime Agora = DateTime.Now;
            foreach (var Modulo in Modulos.Where(x => x.MovMotor.Inicializado))
            {
                var Motor = Modulo.MovMotor;
                foreach (var Parametro in ParametrosMOV)
                {
                    OIDCanService.RequisitarDado(Motor._EnderecoCAN_Tx, Motor._EnderecoCAN_Rx, Parametro);
                }
                Motor.RequisitarDadosSensoresExternos();
                Motor.AtualizarDadosSensoresExternos();

                Motor.LogGrafico.Add(new MvdMotorMOVSensorimanetoGrafico
                {
                    Momento = Agora,
                    Modulo_ID = Modulo.Modulo_ID,
                    RPM_SP = Motor.RPM_SP,
                    RPM_Motor = Motor.RPM_Motor,
                    RPM_Roda = Motor.RPM_Roda,
                    Temperatura = Motor.Temperatura,
                    TemperaturaDriver = Motor.TemperaturaDriver,
                    Sentido = Motor.Sentido,
                    Velocidade = Motor.VelocidadeInstantanea,
                    Tensao = Motor.Tensao,
                    Corrente = Motor.Corrente_Motor,
                    Potencia = Motor.Potencia,
                    CicloTrabalho = Motor.CicloTrabalho
                });
                if (Motor.LogGrafico.Count > LogsManter)
                {
                    Motor.LogGrafico.RemoveRange(0, Motor.LogGrafico.Count - LogsManter);
                }
            }

            // Speed is in km/h; distance in metres is speed / 3.6 times the seconds since the last
            // tick. The first tick after a reset only sets the mark.
            double VelocidadeAtual = VelocidadeMedia;
            if (_UltimoRegistroMOV != DateTime.MinValue && VelocidadeAtual > 0)
            {
                double Segundos = (Agora - _UltimoRegistroMOV).TotalSeconds;
                double Distancia = FuncoesMatematicas.ConverteKmhParaMs(VelocidadeAtual) * Segundos;
                TempoEmAtividade += Segundos;
                DistanciaPercorridaParcial += Distancia;
                DistanciaPercorridaTotal += Distancia;
            }
            _UltimoRegistroMOV = Agora;
        }

        /// <summary>
        /// Polls the answering steering motors for pulses, inputs and speed. The interval follows
        /// MKS057DCanService.TaxaAmostragem, which is shorter while a motor is referencing.
        /// </summary>
        public async Task tmrRegistradorDIR_Tick()
        {
            if (Variaveis.Fechando)
            {
                return;
            }

            this.tmrRegistradorDIR.SetInterval(MKS057DCanService.TaxaAmostragem);

            foreach (var Modulo in Modulos.Where(x => x.DirMotor.Inicializado))
            {
                foreach (var Parametro in ParametrosDIR)
                {
                    MKS057DCanService.RequisitarDado(Modulo.DirMotor._EnderecoCAN_Tx, Modulo.DirMotor._EnderecoCAN_Rx, Parametro);
                }
            }
        }

        #endregion
    }
}
