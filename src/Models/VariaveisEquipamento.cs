/*
 * Holds the vehicle's dimensions, battery, reservoir and wheel/motor constants as static
 * properties, some settable at run time. Wheel and motor values come from the current operation's
 * DispMvd data when it exists and use fixed defaults when it is null. ComportamentoPorStatus turns
 * an operation status into a signal LED blink pattern. SimularNovaPosicao advances a GPS fix by
 * one time step, using a steering-angle turn radius and then projecting the travelled distance
 * onto latitude and longitude.
 */
using LanveVio.Models.Modules;
using LanveVio.Services;
using static LanveVio.Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanveVio.Models
{
    public static class VariaveisEquipamento
    {
        public static double LarguraEsquerda { get; } = 44;
        public static double LarguraDireita { get; } = 44;
        public static double ComprimentoFrente { get; } = 7;
        public static double ComprimentoTras { get; } = 107;
        /// <summary>
        /// Multiplying by 10 gives millimetres, so the widths are in centimetres. With the defaults
        /// this is (44 + 44 + 10) * 10 = 980 mm, where 10 cm is added on top of the two side
        /// widths.
        /// </summary>
        public static double LarguraEquipamentoMm => (LarguraEsquerda + LarguraDireita + 10) * 10;
        public static double DistanciaEntreEixos { get; } = 92;
        public static double TensaoMinimaBateria { get; set; } = 30.0;
        public static double TensaoMaximaBateria { get; set; } = 42.0;
        public static double CorrenteMaximaBateria { get; set; } = 20.0;
        public static double PercentualTensaoBateriaMin { get; set; } = 25.0;
        public static double PercentualReservatorioMin { get; set; } = 5.0;
        public static double PercentualToleranciaPressaoLinha { get; set; } = 0.15;
        public static double ReducaoDirecional { get; set; } = 20;
        public static int TempoEntrePingsConexao { get; set; } = 10000;
        /// <summary>
        /// Twice the ping interval, so 20000 with the default 10000.
        /// </summary>
        public static int TempoMaximoSalvarLogs => TempoEntrePingsConexao * 2;
        /// <summary>
        /// Motor maximum RPM divided by the reduction ratio gives wheel RPM, truncated by the int
        /// cast. For example, 3000 / 30 = 100. Without DispMvd it is a fixed 100 and does not use
        /// RelacaoRPM's fallback of 1.0.
        /// </summary>
        public static int RPM_Max_Roda => (int)((Variaveis.OperacaoEmAndamento.DispMvd != null) ? (Variaveis.OperacaoEmAndamento.DispMvd.Dados.RPM_Max_MotorBLDC / RelacaoRPM) : 100);
        public static int RPM_Min_Roda { get; set; } = 15;
        public static double DensidadeHerbicida { get; set; } = 1.0; // 1kg/L
        public static double CapacidadeReservatorio { get; set; } = 30;
        public static double RelacaoRPM => (Variaveis.OperacaoEmAndamento.DispMvd != null) ? Variaveis.OperacaoEmAndamento.DispMvd.Dados.ReducaoMotorBLDC : 1.0;
        public static double DiametroRoda => (Variaveis.OperacaoEmAndamento.DispMvd != null) ? Variaveis.OperacaoEmAndamento.DispMvd.Dados.DiametroRoda : 0.3556;
        /// <summary>
        /// Averages the pole count over all modules and truncates it, so modules with 10 and 11
        /// poles give 10.5, which becomes 10.
        /// </summary>
        public static int NumeroPolosMotor => (int)((Variaveis.OperacaoEmAndamento.DispMvd != null) ? Variaveis.OperacaoEmAndamento.DispMvd.Dados.Modulos.Average((ModuloMvdModel x) => x.MovMotor.NumeroPolos) : 10.0);
        public static Dictionary<AcaoFreio, int> AnguloFreio { get; } = new Dictionary<AcaoFreio, int>
        {
            { AcaoFreio.Ativar, 15 },
            { AcaoFreio.Desativar, 0 }
        };
        /// <summary>
        /// Only three movement types carry a real angle. The other four hold -1.
        /// </summary>
        public static Dictionary<TipoMovimentoDirecional, int> AnguloMovimento { get; } = new Dictionary<TipoMovimentoDirecional, int>
        {
            {
                TipoMovimentoDirecional.RodasDianteiras,
                -1
            },
            {
                TipoMovimentoDirecional.RodasTraseiras,
                -1
            },
            {
                TipoMovimentoDirecional.MovimentoDiagonal,
                -1
            },
            {
                TipoMovimentoDirecional.MovimentoArco,
                -1
            },
            {
                TipoMovimentoDirecional.RotacionarNoEixo,
                45
            },
            {
                TipoMovimentoDirecional.MovimentoLateral,
                90
            },
            {
                TipoMovimentoDirecional.Diagnostico,
                25
            }
        };

        /// <summary>
        /// Starts from an LED-off pattern with all zeros. That pattern is returned when no status
        /// can be found or the status has no case in the switch.
        /// </summary>
        public static SensorSinaleiroComportamentoModel ComportamentoPorStatus(StatusOperacao? _status = null)
        {
            SensorSinaleiroComportamentoModel sensorSinaleiroComportamentoModel = new SensorSinaleiroComportamentoModel
            {
                statusLED = StatusLED.Apagado,
                QtdPiscadas = 0,
                TempoMs = 0,
                PausaMs = 0
            };
            // A null argument means "use the running operation's current status".
            if (!_status.HasValue)
            {
                _status = Variaveis.OperacaoEmAndamento.StatusAtual;
            }
            // Checked again because StatusAtual itself may be null, and then the off pattern is
            // returned.
            if (_status.HasValue)
            {
                switch (_status.GetValueOrDefault())
                {
                    case StatusOperacao.Parametrizando:
                        sensorSinaleiroComportamentoModel = new SensorSinaleiroComportamentoModel
                        {
                            statusLED = StatusLED.Piscando,
                            QtdPiscadas = 2,
                            TempoMs = 500,
                            PausaMs = 2000
                        };
                        break;
                    case StatusOperacao.NaoIniciado:
                    // Not started and concluded share the same slow single blink: 1000 ms on and a
                    // 1000 ms pause.
                    case StatusOperacao.Concluido:
                        sensorSinaleiroComportamentoModel = new SensorSinaleiroComportamentoModel
                        {
                            statusLED = StatusLED.Piscando,
                            QtdPiscadas = 1,
                            TempoMs = 1000,
                            PausaMs = 1000
                        };
                        break;
                    case StatusOperacao.Aguardando:
                        sensorSinaleiroComportamentoModel = new SensorSinaleiroComportamentoModel
                        {
                            statusLED = StatusLED.Piscando,
                            QtdPiscadas = 2,
                            TempoMs = 1000,
                            PausaMs = 2000
                        };
                        break;
                    case StatusOperacao.Parado:
                        sensorSinaleiroComportamentoModel = new SensorSinaleiroComportamentoModel
                        {
                            statusLED = StatusLED.Piscando,
                            QtdPiscadas = 4,
                            TempoMs = 200,
                            PausaMs = 1000
                        };
                        break;
                    case StatusOperacao.EmAndamento:
                        sensorSinaleiroComportamentoModel = new SensorSinaleiroComportamentoModel
                        {
                            statusLED = StatusLED.Piscando,
                            QtdPiscadas = 3,
                            TempoMs = 200,
                            PausaMs = 2000
                        };
                        break;
                }
            }
            return sensorSinaleiroComportamentoModel;
        }

        /// <summary>
        /// anguloControle and anguloAtual are in degrees. velocidadeMs times tempoDelta is the
        /// distance moved in this step.
        /// </summary>
        public static GPSModel SimularNovaPosicao(
            TipoMovimentoDirecional tipoMovimento,
            double anguloControle,
            double velocidadeMs,
            double tempoDelta,
            double anguloAtual,
            GPSModel PosicaoAtual
        )
        {
            // Widens the turn radius most at small angles and eases toward 1.35 as the angle
            // grows. At 0° it is 1.85, at 15° it is about 1.53, and at 45° it is about 1.37.
            double fatorRaio = 1.35 + 0.5 * Math.Exp(-Math.Abs(anguloControle) / 15.0);
            double anguloControleRad = anguloControle * (Math.PI / 180.0);
            // Below 0.01 rad (about 0.57°) a huge radius is used, so the path is effectively
            // straight and there is no division by a near-zero tangent. Otherwise the wheelbase in
            // metres is divided by tan(angle). At 10° this is 0.92 / 0.176 ≈ 5.2 m, and a negative
            // angle gives a negative radius, which turns the other way.
            double raioCurva = ((Math.Abs(anguloControleRad) < 0.01) ? 99999.0 : (DistanciaEntreEixos / 100.0 / Math.Tan(anguloControleRad)));
            // Only MovimentoArco changes the radius. Every other type, including those not listed,
            // keeps the steering-based radius.
            switch (tipoMovimento)
            {
                case TipoMovimentoDirecional.MovimentoDiagonal:
                case TipoMovimentoDirecional.RodasDianteiras:
                case TipoMovimentoDirecional.RodasTraseiras:
                    break;
                case TipoMovimentoDirecional.MovimentoArco:
                    raioCurva *= 0.5;
                    break;
            }
            // Continuing the 10° example, 5.2 m * 1.61 ≈ 8.4 m.
            raioCurva *= fatorRaio;
            // Angular velocity is speed divided by radius. With the straight-line radius of 99999
            // it is practically zero.
            double velocidadeAngular = velocidadeMs / raioCurva;
            double deltaOrientacaoRad = velocidadeAngular * tempoDelta;
            // The heading is updated first and then normalized. The displacement below uses this
            // new heading, not the old one.
            double novaOrientacao = GPSUtils.NormalizarAngulo(anguloAtual + deltaOrientacaoRad * (180.0 / Math.PI));
            // The step length is the straight distance v·dt, whatever the curvature.
            double distancia = velocidadeMs * tempoDelta;
            double latitude = PosicaoAtual.Latitude;
            double longitude = PosicaoAtual.Longitude;
            double orientacaoRad = novaOrientacao * (Math.PI / 180.0);
            double raioDaTerra = GPSUtils.RaioDaTerra;
            // Cosine of the heading gives the north component and sine gives the east component,
            // so the heading is measured from north. Dividing by the earth radius turns metres
            // into an angle in radians.
            double deltaLatitudeRad = distancia * Math.Cos(orientacaoRad) / raioDaTerra;
            double novaLatitude = latitude + deltaLatitudeRad * (180.0 / Math.PI);
            // The east displacement is divided by cos(latitude) because a degree of longitude
            // shrinks as latitude increases.
            double deltaLongitudeRad = distancia * Math.Sin(orientacaoRad) / (raioDaTerra * Math.Cos(latitude * (Math.PI / 180.0)));
            double novaLongitude = longitude + deltaLongitudeRad * (180.0 / Math.PI);
            // The timestamp is the local clock at call time, not the previous fix's time plus
            // tempoDelta.
            return new GPSModel
            {
                Momento = DateTime.Now,
                Latitude = novaLatitude,
                Longitude = novaLongitude,
                OrientacaoReal = novaOrientacao,
                Distancia = distancia,
                Velocidade = velocidadeMs
            };
        }
    }
}
