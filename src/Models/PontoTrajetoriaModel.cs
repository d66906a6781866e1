/*
 * Holds one trajectory point and recomputes, on each GPS reading, how it relates to the robot:
 * distance and bearing now and at the previous reading, whether it lies within the margin, whether
 * the robot approaches it, a signed path distance along the fixed trajectory, and a visited flag
 * that stays set. AtualizarPropriedades runs the steps in dependency order and reads the running
 * operation's sensing and trajectory globals, so those must be in place first. Tipo is fixed at
 * construction and decides PontoBorda, PontoLigacao and the visit threshold.
 */
using LanveVio.Services;
using Newtonsoft.Json;
using System;

namespace LanveVio.Models
{
    public class PontoTrajetoriaModel
    {
        public int idxCorredor { get; set; }
        public int idxPonto { get; set; }
        public int idxPontoCorredor { get; set; }
        public GPSModel Posicao { get; set; }
        public double Orientacao { get; set; }
        public Enums.DirecaoCarroRua Direcao { get; set; }
        public Enums.TipoPontoRua Tipo { get; }
        public double LarguraCorredor { get; set; }

        public double DistanciaMargem { get; private set; }

        [JsonProperty]
        public double OrientacaoAtual { get; private set; }

        [JsonProperty]
        public double OrientacaoAnterior { get; private set; }

        [JsonProperty]
        public double DistanciaTrajeto { get; private set; }

        [JsonProperty]
        public double DistanciaAtual { get; private set; }

        [JsonProperty]
        public double DistanciaAnterior { get; private set; }

        [JsonProperty]
        public bool Aproximando { get; private set; }

        [JsonProperty]
        public bool NaMargem { get; private set; }

        [JsonProperty]
        public bool PontoBorda { get; private set; }

        [JsonProperty]
        public bool PontoLigacao { get; private set; }
        public bool Visitado { get; set; } = false;

        /// <summary>
        /// Tipo has no setter, so the border and link flags derived here stay consistent with it
        /// for the point's lifetime.
        /// </summary>
        public PontoTrajetoriaModel(Enums.TipoPontoRua tipo)
        {
            this.Tipo = tipo;
            this.PontoBorda = this.Tipo == Enums.TipoPontoRua.BordaEntrada || this.Tipo == Enums.TipoPontoRua.BordaSaida;
            this.PontoLigacao = this.Tipo == Enums.TipoPontoRua.LigacaoEntrada || this.Tipo == Enums.TipoPontoRua.LigacaoSaida;
        }
        /// <summary>
        /// Order matters: NaMargem needs DistanciaAtual, Aproximando needs both distances and both
        /// bearings, and Visitado needs NaMargem and DistanciaTrajeto; moving a step earlier would
        /// make it read the previous reading's values.
        /// </summary>
        public void AtualizarPropriedades()
        {
            this.AtualizarDistanciaAtual();
            this.AtualizarDistanciaAnterior();
            this.AtualizarOrientacaoAtual();
            this.AtualizarOrientacaoAnterior();
            this.AtualizarNaMargem();
            this.AtualizarAproximando();
            this.AtualizarDistanciaTrajeto();
            this.AtualizarVisitado();
        }
        
        /// <summary>
        /// Once set, Visitado is never cleared here.
        /// </summary>
        private void AtualizarVisitado()
        {
            if (this.Visitado)
            {
                return;
            }
            double num = (this.Tipo == Enums.TipoPontoRua.CruvaEntreCorredores) ? TrajetoriaMapaOperacaoModel.DistanciaEntrePontosCurva : TrajetoriaMapaOperacaoModel.DistanciaEntrePontos;
            double num2 = (this.Tipo == Enums.TipoPontoRua.CruvaEntreCorredores) ? 3.0 : 2.0;
            // The threshold is the reading gap rounded up to whole point spacings, times 2 (3 for
            // curve points). Example: gap 5, spacing 2 gives ceil(2.5) = 3, so 3 * 2 * 2 = 12.
            double num3 = Math.Ceiling(TrajetoriaMapaOperacaoModel.DistanciaMaximaEntreLeituras / num) * num2 * num;
            if (this.NaMargem && this.DistanciaTrajeto <= num3)
            {
                this.Visitado = true;
            }
        }
        private void AtualizarOrientacaoAtual()
        {
            this.OrientacaoAtual = GPSUtils.CalcularOrientacao(Variaveis.OperacaoEmAndamento.Sensoriamento.Gps, this.Posicao);
        }

        private void AtualizarOrientacaoAnterior()
        {
            this.OrientacaoAnterior = GPSUtils.CalcularOrientacao(GPSService.PenultimaLeitura, this.Posicao);
        }

        private void AtualizarDistanciaTrajeto()
        {
            // Without a fixed trajectory the previous DistanciaTrajeto is kept.
            if (!Variaveis.OperacaoEmAndamento.Trajetoria._TrajetoriaFixaDefinida)
            {
                return;
            }
            PontoTrajetoriaModel pontoTrajetoriaModel = Variaveis.OperacaoEmAndamento.Trajetoria.PontoAtual;
            // num is the index after the current point; num2 counts the points spanned between it
            // and this point, inclusive.
            int num = pontoTrajetoriaModel.idxPonto + 1;
            int num2 = Math.Abs(this.idxPonto - num) + 1;
            // This point is the one right after the current point, so it gets the straight-line
            // distance from the first dynamic trajectory point.
            if (num2 == 1)
            {
                this.DistanciaTrajeto = GPSUtils.DistanciaEntrePontos(System.Linq.Enumerable.First(Variaveis.OperacaoEmAndamento.Trajetoria._TrajetoriaDinamica).Posicao, this.Posicao);
                return;
            }
            // Example: current idx 4 gives num 5; this idx 8 gives num2 4 and the path over fixed
            // points 5 to 8.
            int startIndex = Math.Min(num, this.idxPonto);
            var skip = System.Linq.Enumerable.Skip(Variaveis.OperacaoEmAndamento.Trajetoria._TrajetoriaFixa, startIndex);
            var take = System.Linq.Enumerable.Take(skip, num2);
            var trajeto_que_falta = System.Linq.Enumerable.ToList(take).ConvertAll(x => x.Posicao);
            double num4 = GPSUtils.DistanciaDoTrecho(trajeto_que_falta);
            // Adds the robot's distance to the current point when approaching it, and subtracts it
            // otherwise.
            double num5 = pontoTrajetoriaModel.Aproximando ? pontoTrajetoriaModel.DistanciaAtual : (-pontoTrajetoriaModel.DistanciaAtual);
            
            // Points before num get both parts negated, so they come out negative.
            if (this.idxPonto < num)
            {
                num5 *= -1.0;
                num4 *= -1.0;
            }
            this.DistanciaTrajeto = num4 + num5;
        }

        private void AtualizarDistanciaAtual()
        {
            this.DistanciaAtual = GPSUtils.DistanciaEntrePontos(Variaveis.OperacaoEmAndamento.Sensoriamento.Gps, this.Posicao);
        }

        private void AtualizarDistanciaAnterior()
        {
            this.DistanciaAnterior = GPSUtils.DistanciaEntrePontos(GPSService.PenultimaLeitura, this.Posicao);
        }

        private void AtualizarAproximando()
        {
            // Approaching needs the bearing to the point to change by at most 10 degrees between
            // readings, wrapped at 360 (359 to 1 is 2 degrees), and a shrinking distance.
            var dif = Math.Abs(this.OrientacaoAtual - this.OrientacaoAnterior) % 360;
            dif = Math.Min(dif, 360 - dif);
            this.Aproximando = dif <= 10.0 && this.DistanciaAtual < this.DistanciaAnterior;
        }
        private void AtualizarNaMargem()
        {
            // The margin is 80% of the corridor width: width 5 gives 4, and the point counts as on
            // the margin only when the robot is strictly closer than 4.
            this.DistanciaMargem = this.LarguraCorredor * 0.8;
            this.NaMargem = (this.DistanciaAtual < this.DistanciaMargem);
        }
        /// <summary>
        /// Copies every computed field, private ones included; Posicao is cloned, and a null
        /// Posicao becomes a new GPSModel, so the clone never has a null position.
        /// </summary>
        public PontoTrajetoriaModel Clone()
        {
            return new PontoTrajetoriaModel(this.Tipo)
            {
                Aproximando = this.Aproximando,
                Direcao = this.Direcao,
                DistanciaAnterior = this.DistanciaAnterior,
                DistanciaAtual = this.DistanciaAtual,
                DistanciaTrajeto = this.DistanciaTrajeto,
                idxCorredor = this.idxCorredor,
                idxPonto = this.idxPonto,
                idxPontoCorredor = this.idxPontoCorredor,
                LarguraCorredor = this.LarguraCorredor,
                NaMargem = this.NaMargem,
                Orientacao = this.Orientacao,
                OrientacaoAnterior = this.OrientacaoAnterior,
                OrientacaoAtual = this.OrientacaoAtual,
                PontoBorda = this.PontoBorda,
                PontoLigacao = this.PontoLigacao,
                Posicao = ((this.Posicao != null) ? this.Posicao.Clone() : new GPSModel()),
                Visitado = this.Visitado
            };
        }
    }
}
