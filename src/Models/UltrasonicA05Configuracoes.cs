using static LanveVio.Models.Enums;
using System.Collections.Generic;
using System.Linq;

namespace LanveVio.Models
{
    /// <summary>
    /// Computes obstacle directions and stop or avoidance decisions from whichever sensors are
    /// outside their limits right now.
    /// </summary>
    public class UltrasonicA05Configuracoes
    {
        public List<UltrasonicA05ConfiguracoesSensor> Sensores { get; set; }
        public ConfiguracaoSensorUltrassonico Configuracao { get; set; } = ConfiguracaoSensorUltrassonico.NaoUtilizado;

        // Primeiro, iteramos sobre os sensores que foram atuados
        private IEnumerable<IGrouping<string, UltrasonicA05ConfiguracoesSensor>> _sensoresAtuados
        {
            get
            {
                // Recomputed on every read, so each property reflects the current readings.
                // Sensores must not be null.
                return Sensores
            .Where(x => x.SensorAtuado) // Filtra os sensores que estão atuados
            .GroupBy(x => UltrasonicA05Helper.ObterCategoriaSensor(x.Posicao)); // Agrupa por categoria
            }
        }

        private bool _desvioEsquerda
        {
            get => _sensoresAtuados
                    .Where(g => g.Key == "Esquerda") // Filtra os grupos que são do tipo "Esquerda"
                    .Any(g => g.Any(s => s.Desvio == true)); // Verifica se algum sensor dentro desses grupos tem Desvio == true
        }

        private bool _desvioDireita
        {
            get => _sensoresAtuados
                    .Where(g => g.Key == "Direita") // Filtra os grupos que são do tipo "Direita"
                    .Any(g => g.Any(s => s.Desvio == true)); // Verifica se algum sensor dentro desses grupos tem Desvio == true
        }

        private bool _deteccaoFrontal
        {
            get => _sensoresAtuados.Any(g => g.Key == "Frontal");
        }

        /// <summary>
        /// The four _parada* properties together cover the same sensors as ParadaNecessaria, apart
        /// from positions whose name fits no category.
        /// </summary>
        public bool _paradaFrontal
        {
            get => _sensoresAtuados
                .Where(g => g.Key == "Frontal")
                .Any(g => g.Any(s => s.Parada == true));
        }

        private bool _deteccaoTraseira
        {
            get => _sensoresAtuados.Any(g => g.Key == "Traseira");
        }

        public bool _paradaTraseira
        {
            get => _sensoresAtuados
                .Where(g => g.Key == "Traseira")
                .Any(g => g.Any(s => s.Parada == true));
        }

        private bool _deteccaoEsquerda
        {
            get => _sensoresAtuados.Any(g => g.Key == "Esquerda");
        }
        public bool _paradaEsquerda
        {
            get => _sensoresAtuados
                .Where(g => g.Key == "Esquerda")
                .Any(g => g.Any(s => s.Parada == true));
        }

        private bool _deteccaoDireita
        {
            get => _sensoresAtuados.Any(g => g.Key == "Direita");
        }
        public bool _paradaDireita
        {
            get => _sensoresAtuados
                .Where(g => g.Key == "Direita")
                .Any(g => g.Any(s => s.Parada == true));
        }

        /// <summary>
        /// Also true when DirecaoDesvio is Parado, so a stop counts as an avoidance here as well.
        /// </summary>
        public bool DesvioNecessario => DirecaoDesvio != Direcao.Frente;

        public bool ParadaNecessaria
        => _sensoresAtuados.Any(x => x.Any(g => g.Parada));

        // Propriedade que retorna uma lista de direções em que há obstáculos
        public List<Direcao> DirecoesObstaculos
        {
            get
            {
                var direcoesObjetos = new List<Direcao>();

                if (_deteccaoFrontal)
                    direcoesObjetos.Add(Direcao.Frente);

                if (_deteccaoTraseira)
                    direcoesObjetos.Add(Direcao.Tras);

                if (_deteccaoEsquerda)
                    direcoesObjetos.Add(Direcao.Esquerda);

                if (_deteccaoDireita)
                    direcoesObjetos.Add(Direcao.Direita);

                return direcoesObjetos;
            }
        }

        // Propriedade que calcula o desvio considerando os sensores laterais e frontais
        public Direcao DirecaoDesvio
        {
            get
            {
                // Se for necessário parar, retorna Direcao.Parado
                if (_paradaFrontal || _paradaTraseira || _paradaEsquerda || _paradaDireita || (_deteccaoEsquerda && _deteccaoDireita))
                {
                    return Direcao.Parado; // Não há desvio necessário enquanto houver parada
                }

                // Se houver obstáculos na esquerda e forçar um desvio, virar para a direita
                if (_deteccaoEsquerda && _desvioEsquerda)
                {
                    return Direcao.Direita; // Desviar para a direita
                }

                // Se houver obstáculos na direita e forçar um desvio, virar para a esquerda
                if (_deteccaoDireita && _desvioDireita)
                {
                    return Direcao.Esquerda; // Desviar para a esquerda
                }

                return Direcao.Frente; // Caso contrário, o robô pode continuar direto
            }
        }
    }
}
