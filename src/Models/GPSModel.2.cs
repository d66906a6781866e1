/*
 * Holds one snapshot of GPS receiver state: latitude/longitude and X/Y position, altitude, speed,
 * headings, fix quality and dilution values, satellites in view, two timestamp models and
 * lever-arm offsets. PrecisaoCm derives a figure from PrecisaoHorizontal scaled by the fix
 * quality. Clone gives a copy whose values and satellite list can change without touching the
 * original.
 */
using LanveVio.Services;
using System;
using System.Collections.Generic;

namespace LanveVio.Models
{
    using static Enums;

    public class GPSModel
    {

        public CanCommandFreqModel<double> TimestampPos { get; set; } = new CanCommandFreqModel<double>();
        public CanCommandFreqModel<double> TimestampOri { get; set; } = new CanCommandFreqModel<double>();
        public DateTime Momento { get; set; }
        public bool Inicializado { get; set; }
        public bool Ntrip_ativado { get; set; }
        public bool EnuOriginSet { get; set; }
        /// <summary>
        /// Lat0, Lon0 and EnuOriginSet are plain stored values here; no member of this class
        /// computes X or Y from them.
        /// </summary>
        public double Lat0 { get; set; }
        public double LatitudeAnt { get; set; }
        public double Latitude { get; set; }
        public double X { get; set; }
        public double LongitudeAnt { get; set; }
        public double Lon0 { get; set; }
        public double Longitude { get; set; }
        public double Y { get; set; }
        public DateTime DataHora { get; set; }
        public double Altitude { get; set; }
        public double AltitudeElipsoidal { get; set; }
        public double Velocidade { get; set; }
        public double Distancia { get; set; }
        public double OrientacaoMovimento { get; set; }
        public int NumeroSatelites { get; set; }
        public double PrecisaoHorizontal { get; set; }
        public double CursoVerdadeiro { get; set; }
        public double OrientacaoReal { get; set; }
        public string TipoOrientacao { get; set; }
        public double VariacaoMagnetica { get; set; }
        public TiposCorrecaoGPS QualidadeFix { get; set; }
        public double IdadeCorrecao { get; set; }
        public double PDOP { get; set; }
        public double VDOP { get; set; }

        public TiposDimensaoCorrecaoGPS FixDimensao { get; set; }

        public string BaseID { get; set; }

        /// <summary>
        /// Multiplies PrecisaoHorizontal by 100 and by a factor chosen from QualidadeFix, with 1
        /// for any type not listed. For example, with PrecisaoHorizontal 1.2, RTKFixo gives 0.01 ×
        /// 1.2 × 100 = 1.2 and Autonomo gives 10 × 1.2 × 100 = 1200.
        /// </summary>
        public double PrecisaoCm // De acordo com cada tipo de sistema
        {
            get
            {
                double hdop = 0;

                double multiplicador = QualidadeFix == TiposCorrecaoGPS.Autonomo ? 10 :
                    QualidadeFix == TiposCorrecaoGPS.DGPS ? 3 :
                    QualidadeFix == TiposCorrecaoGPS.PPS ? 1 :
                    QualidadeFix == TiposCorrecaoGPS.RTKFlutuante ? 0.5 :
                    QualidadeFix == TiposCorrecaoGPS.RTKFixo ? 0.01 : 1;

                hdop = multiplicador * this.PrecisaoHorizontal * 100;

                return hdop;
            }
        }
        public List<GPSSatelitesEmVistaModel> SatelitesEmVista { get; set; } = new List<GPSSatelitesEmVistaModel>();
        public DateTime UltimoComandoRespondido { get; set; }
        public int Heartbeat { get; set; } = 0;
        public double LeverArmLateral { get; set; } = 0;
        public double LeverArmFrontal { get; set; } = 0;
        public double AnguloCarroDefinido { get; set; }

        /// <summary>
        /// Copies every stored property; PrecisaoCm is computed, so it needs no copy. TimestampPos
        /// and TimestampOri go through their own Clone, and SatelitesEmVista gets a new list, so
        /// adding or removing satellites on the copy leaves this instance alone. A property added
        /// to the class stays at its default in the copy unless it is also listed here.
        /// </summary>
        public GPSModel Clone()
        {
            return new GPSModel()
            {
                TimestampPos = this.TimestampPos.Clone(),
                TimestampOri = this.TimestampOri.Clone(),
                Ntrip_ativado = this.Ntrip_ativado,
                NumeroSatelites = this.NumeroSatelites,
                Altitude = this.Altitude,
                AltitudeElipsoidal = this.AltitudeElipsoidal,
                DataHora = this.DataHora,
                EnuOriginSet = this.EnuOriginSet,
                Lat0 = this.Lat0,
                LatitudeAnt = this.LatitudeAnt,
                Latitude = this.Latitude,
                Lon0 = this.Lon0,
                LongitudeAnt = this.LongitudeAnt,
                Longitude = this.Longitude,
                PrecisaoHorizontal = this.PrecisaoHorizontal,
                Velocidade = this.Velocidade,
                CursoVerdadeiro = this.CursoVerdadeiro,
                Distancia = this.Distancia,
                Inicializado = this.Inicializado,
                Momento = this.Momento,
                OrientacaoReal = this.OrientacaoReal,
                VariacaoMagnetica = this.VariacaoMagnetica,
                QualidadeFix = this.QualidadeFix,
                SatelitesEmVista = new List<GPSSatelitesEmVistaModel>(this.SatelitesEmVista), // cópia superficial da lista
                TipoOrientacao = this.TipoOrientacao,
                UltimoComandoRespondido = this.UltimoComandoRespondido,
                OrientacaoMovimento = this.OrientacaoMovimento,
                AnguloCarroDefinido = this.AnguloCarroDefinido,
                Heartbeat = this.Heartbeat,
                IdadeCorrecao = this.IdadeCorrecao,
                FixDimensao = this.FixDimensao,
                PDOP = this.PDOP,
                VDOP = this.VDOP,
                BaseID = this.BaseID,
                LeverArmFrontal = this.LeverArmFrontal,
                LeverArmLateral = this.LeverArmLateral,
                X = this.X,
                Y = this.Y
            };
        }


    }
}
