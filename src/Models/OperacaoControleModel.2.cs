/*
 * Holds the live control state of an operation: speed setpoint, steering angle, direction, brake,
 * pump, boom height and MPC debug data. Wheel and motor RPM are computed on each read from the
 * speed percentage and equipment constants. Changing the movement type updates the running
 * operation's module list, choosing which drive and steering motors are commanded. Clone builds a
 * copy with fresh collections without repeating that module update.
 */
using LanveVio.Models.Operadores;
using System.Collections.Generic;
using static LanveVio.Models.Enums;
using LanveVio.Models.Modules;
using System;

namespace LanveVio.Models
{
    public class OperacaoControleModel
    {
        public int heartbeat { get; set; } = 1;
        public DateTime ticks_sem_resposta { get; set; } = DateTime.MinValue;
        public bool EmFreio { get; set; } = false;
        public Direcao Direcao { get; set; } = Direcao.Parado;
        public double Angulo { get; set; }
        /// <summary>
        /// The percentage is divided by 100 as a double, so nothing is truncated before rounding;
        /// with a wheel maximum of 300 and 50 percent this gives 300 * 0.5 = 150. Convert.ToInt32
        /// rounds to the nearest integer and sends halves to the even value.
        /// </summary>
        public int RPM_SP => Convert.ToInt32(VariaveisEquipamento.RPM_Max_Roda*(PercentualVelocidadeSP/100));
        /// <summary>
        /// Starts from the already rounded RPM_SP, so the value is rounded twice: once for the
        /// wheel and once after applying the ratio.
        /// </summary>
        public int RPM_Motor => Convert.ToInt32(RPM_SP*VariaveisEquipamento.RelacaoRPM);
        public double PercentualVelocidadeSP { get; set; }
        public double PercentualVelocidadeSPKmh => FuncoesMatematicas.ConverteMsParaKmh(FuncoesMatematicas.CalculaVelocidadeMsPercentual(PercentualVelocidadeSP));
        public bool BombaAtuada { get; set; }        
        public double AlturaBarra { get; set; }

        private TipoMovimentoDirecional _tipoMovimento = TipoMovimentoDirecional.Diagnostico;
        public TipoMovimentoDirecional TipoMovimento
        {
            get => _tipoMovimento;
            // Modules change only when a moving device is present and the value really differs;
            // either way the new value is stored at the end.
            set 
            {
                var dm = Variaveis.OperacaoEmAndamento.DispMvd;
                if (dm != null && value != _tipoMovimento)
                {
                    // The angle comes from the running operation's Controle, which need not be
                    // this instance.
                    var _Controle = Variaveis.OperacaoEmAndamento.Controle;
                    switch (value)
                    {
                        // Every drive motor is commanded, but only modules whose ID contains "F"
                        // steer to the angle. The others get a steering setpoint of 0, so a
                        // hypothetical "FE" at angle 15 gets 15 while "TD" gets 0.
                        case TipoMovimentoDirecional.RodasDianteiras:
                            dm.Dados.Modulos.ForEach(x => 
                            {
                                x.MovMotor.Comandar = true;
                                x.DirMotor.Comandar = x.Modulo_ID.Contains("F");
                                x.DirMotor.Angulo_SP =  x.DirMotor.Comandar ? _Controle.Angulo : 0;
                            });
                            break;
                        // Same rule as the front case, but it uses modules whose ID contains "T".
                        // The Contains check is case-sensitive.
                        case TipoMovimentoDirecional.RodasTraseiras:
                            dm.Dados.Modulos.ForEach(x => 
                            {
                                x.MovMotor.Comandar = true;
                                x.DirMotor.Comandar = x.Modulo_ID.Contains("T");
                                x.DirMotor.Angulo_SP = x.DirMotor.Comandar ? _Controle.Angulo : 0;
                            });
                            break;
                        // Any other movement type, Diagnostico included, commands and steers every
                        // module to the angle.
                        default:
                            dm.Dados.Modulos.ForEach(x => 
                            {
                                x.MovMotor.Comandar = true;
                                x.DirMotor.Comandar = true;
                                x.DirMotor.Angulo_SP = _Controle.Angulo;
                            });
                            break;
                    }
                }

                _tipoMovimento = value;
            }
        }

        public List<AtuadorBicoModel> BicosAtuados { get; set; } = new List<AtuadorBicoModel>();
        public List<OperacaoControleTipoModel> TiposControle { get; set; } = new List<OperacaoControleTipoModel>();
        public List<MPCSimulacaoModel> SimulacaoMPC { get; set; } = new List<MPCSimulacaoModel>();
        public double Latencia { get; set; }

        public double ErroLateral { get; set; } = 0;
        public Dictionary<string, ManagerWorkerMessageResponseDebugCustoModel> DebugCustoMpc { get; set; } = new Dictionary<string, ManagerWorkerMessageResponseDebugCustoModel>();

        public OperacaoControleModel Clone()
        {
            // _tipoMovimento is assigned before TipoMovimento, so the setter sees an unchanged
            // value and leaves the modules alone. Assigning it later would compare against the
            // Diagnostico default and could re-command them. The lists and dictionary are new
            // containers holding the same element objects. BicosAtuados and DebugCustoMpc become
            // empty when null.
            return new OperacaoControleModel
            {
                Angulo = Angulo,
                BicosAtuados = new List<AtuadorBicoModel>(BicosAtuados ?? new List<AtuadorBicoModel>()),
                Direcao = Direcao,
                PercentualVelocidadeSP = PercentualVelocidadeSP,
                _tipoMovimento = _tipoMovimento,
                TipoMovimento = TipoMovimento,
                TiposControle = new List<OperacaoControleTipoModel>(TiposControle),
                SimulacaoMPC = new List<MPCSimulacaoModel>(SimulacaoMPC),
                BombaAtuada = BombaAtuada,
                AlturaBarra = AlturaBarra,
                heartbeat = heartbeat,
                ticks_sem_resposta = ticks_sem_resposta,
                Latencia = this.Latencia,
                EmFreio = this.EmFreio,
                ErroLateral = this.ErroLateral,
                DebugCustoMpc = new Dictionary<string, ManagerWorkerMessageResponseDebugCustoModel>(DebugCustoMpc ?? new Dictionary<string, ManagerWorkerMessageResponseDebugCustoModel>())
            };

        }
    }
}
