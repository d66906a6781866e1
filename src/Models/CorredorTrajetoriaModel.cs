/*
 * Tracks one corridor of a trajectory: its geometry, its trajectory points and status derived from
 * them. AtualizarDados turns the points' per-reading flags (Visitado, NaMargem, Aproximando, Tipo)
 * and the distance fields into Dentro, DistanciaRestante, Progresso and Concluido, so it must run
 * after the points were refreshed. Clone copies the state, with or without the point list.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace LanveVio.Models
{
    public class CorredorTrajetoriaModel
    {
        public int Idx { get; set; }
        public double Largura { get; set; } = 0;
        public double DistanciaTotal { get; set; } = 0;
        public double DistanciaPercorridaCorredor { get; set; } = 0;
        public double DistanciaPercorridaTotal { get; set; } = 0;
        public List<PontoTrajetoriaModel> Pontos { get; set; }
        public int QtdPontos { get; set; } = 0;

        /// <summary>
        /// JsonProperty lets Newtonsoft.Json set these private setters when deserializing, so
        /// derived values survive a round trip without rerunning AtualizarDados.
        /// </summary>
        [JsonProperty]
        public bool Dentro { get; private set; }

        [JsonProperty]
        public double DistanciaRestante { get; private set; }

        [JsonProperty]
        public double Progresso { get; private set; }

        [JsonProperty]
        public bool Concluido { get; private set; }
        public bool Ultimo { get; set; }
        public int idxRuaEsquerda { get; set; }
        public int idxRuaDireita { get; set; }
        public double FatorLarguraCorredor { get; set; }

        /// <summary>
        /// Pontos must be non-null. Dentro becomes true once any visited point within the margin is
        /// a street point, an entry edge being moved away from, or an exit edge being moved toward;
        /// an empty list leaves it false.
        /// </summary>
        public void AtualizarDados()
        {
            this.Dentro = false;
            foreach (PontoTrajetoriaModel pontoTrajetoriaModel in this.Pontos)
            {
                if (pontoTrajetoriaModel.Visitado && pontoTrajetoriaModel.NaMargem && (pontoTrajetoriaModel.Tipo == Enums.TipoPontoRua.Rua || (pontoTrajetoriaModel.Tipo == Enums.TipoPontoRua.BordaEntrada && !pontoTrajetoriaModel.Aproximando) || pontoTrajetoriaModel.Tipo == Enums.TipoPontoRua.BordaSaida && pontoTrajetoriaModel.Aproximando))
                {
                    this.Dentro = true;
                    break;
                }
            }
            // Not clamped, so it goes negative once the distance travelled exceeds the total.
            this.DistanciaRestante = this.DistanciaTotal - this.DistanciaPercorridaTotal;
            if (this.DistanciaTotal <= 0.0)
            {
                this.Progresso = 0;
            }
            else
            {
                // Example: 50 travelled of 200 gives 0.25, so 25; any overshoot is clamped to 100.
                double a = this.DistanciaPercorridaTotal / this.DistanciaTotal;
                this.Progresso = FuncoesMatematicas.Clamp(a * 100.0, 0.0, 100.0);
            }
            // True when no point is unvisited, which includes an empty list.
            this.Concluido = !System.Linq.Enumerable.Any((IEnumerable<PontoTrajetoriaModel>)this.Pontos, (Func<PontoTrajetoriaModel, bool>)(x => !x.Visitado));
        }
        public CorredorTrajetoriaModel Clone(bool clonarPontos = true)
        {
            CorredorTrajetoriaModel corredorTrajetoriaModel = new CorredorTrajetoriaModel();
            corredorTrajetoriaModel.Idx = this.Idx;
            corredorTrajetoriaModel.Largura = this.Largura;
            corredorTrajetoriaModel.DistanciaTotal = this.DistanciaTotal;
            corredorTrajetoriaModel.DistanciaPercorridaCorredor = this.DistanciaPercorridaCorredor;
            corredorTrajetoriaModel.DistanciaPercorridaTotal = this.DistanciaPercorridaTotal;
            corredorTrajetoriaModel.QtdPontos = this.QtdPontos;
            corredorTrajetoriaModel.Dentro = this.Dentro;
            corredorTrajetoriaModel.Concluido = this.Concluido;
            corredorTrajetoriaModel.idxRuaEsquerda = this.idxRuaEsquerda;
            corredorTrajetoriaModel.idxRuaDireita = this.idxRuaDireita;
            corredorTrajetoriaModel.DistanciaRestante = this.DistanciaRestante;
            corredorTrajetoriaModel.Progresso = this.Progresso;
            corredorTrajetoriaModel.Pontos = new List<PontoTrajetoriaModel>();
            corredorTrajetoriaModel.Ultimo = this.Ultimo;
            corredorTrajetoriaModel.FatorLarguraCorredor = this.FatorLarguraCorredor;
            // The new list holds the same point objects, not copies; with clonarPontos false the
            // clone has an empty list while QtdPontos still carries the source count.
            if (clonarPontos)
            {
                corredorTrajetoriaModel.Pontos = new List<PontoTrajetoriaModel>(this.Pontos);
            }
            return corredorTrajetoriaModel;
        }
    }
}
