/*
 * Holds a GPS receiver's latest state: position, time, speed, headings, fix quality, satellites in
 * view and correction details, plus nested types for satellite sentences and per-satellite data.
 * PrecisaoCm derives its estimate from the horizontal precision times a factor chosen by fix
 * quality. Clone copies every property but shares NumeroSatelites and the satellite entries with
 * the source.
 */
using LanveVio.Services;
using System;
using System.Collections.Generic;
using static LanveVio.Models.Enums;
using static LanveVio.Models.FuncoesMatematicas;
using static LanveVio.Models.Variaveis;

namespace LanveVio.Models
{
    public class GPSModel
    {
        public DateTime Momento { get; set; }
		public bool Inicializado { get; set; }
        public double Latitude { get; set; }
		public double Longitude { get; set; }
        public DateTime DataHora { get; set; }
        public double Altitude { get; set; }
        public double Velocidade { get; set; }
        public double Distancia { get; set; }
        public double OrientacaoMovimento { get; set; }
        public double PrecisaoHorizontal { get; set; }
        public double CursoVerdadeiro { get; set; }
        public double OrientacaoReal { get; set; }
        public string TipoOrientacao { get; set; }
        public double VariacaoMagnetica { get; set; }
        public TiposCorrecaoGPS QualidadeFix { get; set; }
        /// <summary>
        /// The factor is 10 for Autonomo, 3 for DGPS, 1 for PPS, 0.5 for RTKFlutuante and 0.01 for
        /// RTKFixo, and 1 for any other value; it is multiplied by PrecisaoHorizontal and 100.
        /// Example: RTKFlutuante with PrecisaoHorizontal 0.8 gives 0.5 × 0.8 × 100 = 40.
        /// </summary>
        public double PrecisaoCm
        {
            get
            {
                double ValorRazao = QualidadeFix == TiposCorrecaoGPS.Autonomo ? 10
                    : QualidadeFix == TiposCorrecaoGPS.DGPS ? 3
                    : QualidadeFix == TiposCorrecaoGPS.PPS ? 1
                    : QualidadeFix == TiposCorrecaoGPS.RTKFlutuante ? 0.5
                    : QualidadeFix == TiposCorrecaoGPS.RTKFixo ? 0.01
                    : 1;

                return ValorRazao * PrecisaoHorizontal * 100;
            }
        }
        /// <summary>
        /// Clone copies only this reference, so the clone and its source share one
        /// CanCommandFreqModel.
        /// </summary>
        public CanCommandFreqModel<int> NumeroSatelites { get; set; } = new CanCommandFreqModel<int>();
        public List<GPSSatelitesEmVistaModel> SatelitesEmVista { get; set; } = new List<GPSSatelitesEmVistaModel>();
        public DateTime UltimoComandoRespondido { get; set; }
        public double AnguloCarroDefinido { get; set; }
        public bool Ntrip_ativado { get; set; }
        public double AltitudeElipsoidal { get; set; }
        public double IdadeCorrecao { get; set; }
        /// <summary>
        /// Starts at 0 for each new instance; Clone carries the current value over.
        /// </summary>
        public int Heartbeat { get; set; } = 0;

        /// <summary>
        /// Every property is copied. SatelitesEmVista becomes a new list holding the same satellite
        /// objects, and NumeroSatelites keeps the same object. Changing a satellite entry or the
        /// satellite count through the clone is therefore visible in the source.
        /// </summary>
        public GPSModel Clone()
        {
            return new GPSModel
            {
                NumeroSatelites = this.NumeroSatelites,
                Altitude = this.Altitude,
                DataHora = this.DataHora,
                Latitude = this.Latitude,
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
                SatelitesEmVista = new List<GPSSatelitesEmVistaModel>( this.SatelitesEmVista),
                TipoOrientacao = this.TipoOrientacao,
                UltimoComandoRespondido = this.UltimoComandoRespondido,
                OrientacaoMovimento = this.OrientacaoMovimento,
                AnguloCarroDefinido = this.AnguloCarroDefinido,
                Ntrip_ativado = this.Ntrip_ativado,
                AltitudeElipsoidal = this.AltitudeElipsoidal,
                IdadeCorrecao = this.IdadeCorrecao,
                Heartbeat = this.Heartbeat
            };
        }
    }

    public class GPSSatelitesEmVistaModel
    {
        public string TipoSistema { get; set; }
        public List<GPSSatelitesEmVistaSentencaModel> Sentencas { get; set; } = new List<GPSSatelitesEmVistaSentencaModel>();
    }

    /// <summary>
    /// One sentence of a satellites-in-view report: SentencaAtual and SentencasTotal place it
    /// within a multi-sentence set, and Dados holds the satellites it lists.
    /// </summary>
    public class GPSSatelitesEmVistaSentencaModel
    {
        public int SentencaAtual { get; set; }
        public int SentencasTotal { get; set; }
        public int QuantidadeSatelites { get; set; }
        public List<GPSSatelitesEmVistaDadosModel> Dados { get; set; } = new List<GPSSatelitesEmVistaDadosModel>();
    }

    public class GPSSatelitesEmVistaDadosModel
    {
        public string PRN { get; set; }
        public double Elevacao { get; set; }
        public double Azimute { get; set; }
        public double QualidadeSinal { get; set; }
    }




}
