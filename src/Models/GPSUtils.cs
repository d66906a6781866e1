using LanveVio.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace LanveVio.Models
{
    public class GPSUtils
    {
        /// <summary>
        /// Equatorial radius in metres; every haversine distance and metre-to-degree projection in
        /// this class scales by it.
        /// </summary>
        public static double RaioDaTerra = 6378137; // Raio da Terra em metros
        public static double ConversaoNosKmh = 1.852;
        public static double ConversaoNosMs = 0.514;


        /// <summary>
        /// Initial great-circle bearing from P1 to P2 in degrees, 0 = north, clockwise, result in
        /// [0, 360). Identical points give Atan2(0, 0) = 0, so north.
        /// </summary>
        public static double CalcularOrientacao(GPSModel P1, GPSModel P2)
        {
            double lat1 = P1.Latitude * (Math.PI / 180.0); // Convertendo para radianos
            double lon1 = P1.Longitude * (Math.PI / 180.0); // Convertendo para radianos
            double lat2 = P2.Latitude * (Math.PI / 180.0); // Convertendo para radianos
            double lon2 = P2.Longitude * (Math.PI / 180.0); // Convertendo para radianos

            double deltaLon = lon2 - lon1;

            double y = Math.Sin(deltaLon) * Math.Cos(lat2);
            double x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(deltaLon);

            // Atan2 returns (-180°, 180°]; the shift by 360 and modulo maps e.g. -90 to 270.
            double angulo = Math.Atan2(y, x);
            double orientacaoAtual = (180.0 / Math.PI) * angulo; // Convertendo para graus

            // Ajuste para garantir que o valor esteja no intervalo [0, 360)
            orientacaoAtual = (orientacaoAtual + 360) % 360;

            return orientacaoAtual;
        }

        /// <summary>
        /// Calcula a menor distância entre o ponto de referência e o trecho da Rua.
        /// O cálculo leva em conta pontos intermediários criados vertorias a cada X metros.
        /// </summary>
        /// <param name="posicaoRobo"></param>
        /// <param name="rua"></param>
        /// <returns></returns>
        public static double CalcularMenorDistanciaAteTrecho(GPSModel posicaoRobo, List<GPSModel> rua, double espacoEntrePontos = 0.2)
        {
            // With fewer than two points in the route the loop never runs and double.MaxValue is
            // returned, so callers must treat that as "no segment".
            double menorDistancia = double.MaxValue;

            // Itera sobre cada trecho da rua (entre pontos consecutivos)
            for (int i = 0; i < rua.Count - 1; i++)
            {
                GPSModel p1 = rua[i];
                GPSModel p2 = rua[i + 1];
                double distanciaTrecho = DistanciaEntrePontos(p1, p2);

                // Calcula quantos pontos intermediários precisam ser gerados

                int numeroDePontosIntermediarios = (int)(distanciaTrecho / espacoEntrePontos);

                // The <= includes both segment ends, so shared vertices are sampled twice; this
                // only repeats work, not the minimum. Accuracy is bounded by half the spacing, not
                // an exact perpendicular distance.
                for (int n = 0; n <= numeroDePontosIntermediarios; n++)
                {
                    // Calcula o parâmetro de interpolação t (0 a 1)
                    double t = numeroDePontosIntermediarios > 0 ? (double)n / numeroDePontosIntermediarios : 0.0; // Define t como 0 se apenas um ponto for calculado

                    // Interpola o ponto intermediário
                    GPSModel pontoIntermediario = InterpolarPonto(p1, p2, t);

                    // Calcula a distância entre o ponto do robô e o ponto intermediário
                    double distancia = DistanciaEntrePontos(posicaoRobo, pontoIntermediario);
                    menorDistancia = Math.Min(menorDistancia, distancia);
                }
            }

            return menorDistancia;
        }


        /// <summary>
        /// Only one 360 is added, so inputs below -360 still come out negative after %, since C# %
        /// keeps the dividend's sign (e.g. -400 becomes -40).
        /// </summary>
        public static double NormalizarAngulo(double angulo)
        {
            if (angulo < 0)
            {
                angulo += 360;  // Adiciona 360 para garantir que o valor seja positivo
            }
            angulo = angulo % 360;  // Garante que o valor esteja dentro do intervalo [0, 360)
            return angulo;
        }

        /// <summary>
        /// Signed difference anguloVariavel - anguloRef in degrees; e.g. 10 and 350 give 20, and
        /// 350 and 10 give -20.
        /// </summary>
        public static double CalcularDiferencaAngulo(double anguloVariavel, double anguloRef)
        {
            double diferenca = anguloVariavel - anguloRef;

            // Normaliza o ângulo para o intervalo [-180, 180]
            diferenca = (diferenca + 180) % 360 - 180;

            if (diferenca > 180)
            {
                diferenca -= 360;  // Se o ângulo for maior que 180, ajusta para o intervalo [-180, 180]
            }
            else if (diferenca < -180)
            {
                diferenca += 360;  // Se o ângulo for menor que -180, ajusta para o intervalo [-180, 180]
            }

            return diferenca;
        }

        /// <summary>
        /// Haversine great-circle distance in metres on a sphere of RaioDaTerra; always &gt;= 0, 0
        /// for identical points.
        /// </summary>
        public static double DistanciaEntrePontos(GPSModel P1, GPSModel P2)
        {
            double lat1 = P1.Latitude;
            double lat2 = P2.Latitude;
            double lon1 = P1.Longitude;
            double lon2 = P2.Longitude;

            // Convertendo as latitudes e longitudes para radianos
            double dLat = FuncoesMatematicas.GrausParaRadianos(lat2 - lat1);
            double dLon = FuncoesMatematicas.GrausParaRadianos(lon2 - lon1);

            // Convertendo as latitudes de graus para radianos
            double lat1Rad = FuncoesMatematicas.GrausParaRadianos(lat1);
            double lat2Rad = FuncoesMatematicas.GrausParaRadianos(lat2);

            // Usando a fórmula Haversine para calcular a distância
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                       Math.Sin(dLon / 2) * Math.Sin(dLon / 2) * Math.Cos(lat1Rad) * Math.Cos(lat2Rad);
            double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));

            return RaioDaTerra * c;  // Raio da Terra em metros
        }

        /// <summary>
        /// Sum of consecutive leg lengths; empty or single-point lists give 0.
        /// </summary>
        public static double DistanciaDoTrecho(List<GPSModel> Trecho)
        {
            double distanciaDoTrecho = 0;
            for (int i = 0; i < Trecho.Count - 1; i++)
            {
                double distancia = GPSUtils.DistanciaEntrePontos(Trecho[i], Trecho[i + 1]);
                distanciaDoTrecho += distancia; // Soma a distância ao total
            }
            return distanciaDoTrecho;
        }

        /// <summary>
        /// Flat-earth projection of a point by distancia metres along bearing angulo (0 = north).
        /// Only valid for short distances; near the poles Cos(latitude) tends to 0 and deltaLon
        /// blows up. Copies the remaining metadata fields from the original.
        /// </summary>
        public static GPSModel ProjetarPontoDeslocado(GPSModel pontoOriginal, double distancia, double angulo)
        {
            const double Graus = Math.PI / 180.0;


            // Converter o ângulo para radianos


            // Calcular o deslocamento em latitude e longitude
            double deltaLat = distancia * Math.Cos(Graus * angulo) / RaioDaTerra;
            double deltaLon = distancia * Math.Sin(Graus * angulo) / (RaioDaTerra * Math.Cos(pontoOriginal.Latitude * Math.PI / 180.0));

            // Converter os deslocamentos de radianos para graus
            deltaLat *= (180.0 / Math.PI);
            deltaLon *= (180.0 / Math.PI);

            // Criar o novo ponto GPS deslocado
            return new GPSModel
            {
                Latitude = pontoOriginal.Latitude + deltaLat,
                Longitude = pontoOriginal.Longitude + deltaLon,
                Altitude = pontoOriginal.Altitude,  // Mantém a altitude original
                DataHora = pontoOriginal.DataHora,  // Mantém o horário original
                NumeroSatelites = pontoOriginal.NumeroSatelites,  // Mantém o número de satélites
                PrecisaoHorizontal = pontoOriginal.PrecisaoHorizontal,  // Mantém a precisão
                Velocidade = pontoOriginal.Velocidade  // Mantém a velocidade
            };
        }

        /// <summary>
        /// Linear interpolation in raw degrees, so it does not handle longitude wrap at ±180. The
        /// heading is read from OrientacaoReal but written to CursoVerdadeiro, and is interpolated
        /// without wrap, so 350 and 10 at t=0.5 give 180.
        /// </summary>
        public static GPSModel InterpolarPonto(GPSModel pontoInicial, GPSModel pontoFinal, double t)
        {
            // Interpolação linear entre os pontos

            double latitude = pontoInicial.Latitude + t * (pontoFinal.Latitude - pontoInicial.Latitude);
            double longitude = pontoInicial.Longitude + t * (pontoFinal.Longitude - pontoInicial.Longitude);
            double orientacao = pontoInicial.OrientacaoReal + t * (pontoFinal.OrientacaoReal - pontoInicial.OrientacaoReal);

            return new GPSModel { Latitude = latitude, Longitude = longitude, CursoVerdadeiro = orientacao };
        }

        /// <summary>
        /// Resamples by index, not by distance: points are evenly spaced in list position. First
        /// and last outputs equal the original endpoints when novaQuantidadeDePontos &gt; 1. An
        /// empty rotaOriginal with a positive count throws on indexing.
        /// </summary>
        public static List<GPSModel> InterpolarRota(List<GPSModel> rotaOriginal, int novaQuantidadeDePontos)
        {
            List<GPSModel> novaRota = new List<GPSModel>();
            int quantidadeOriginal = rotaOriginal.Count;

            for (int i = 0; i < novaQuantidadeDePontos; i++)
            {
                // Calcular a posição interpolada de 't' (0 a 1)
                double t = novaQuantidadeDePontos > 1 ? (double)i / (novaQuantidadeDePontos - 1) : 0.0;
                double posicao = t * (quantidadeOriginal - 1);

                int indiceInicial = (int)Math.Floor(posicao);
                // Clamps so t = 1 lands on the last point with tLocal = 0 instead of indexing past
                // the end.
                int indiceFinal = Math.Min(indiceInicial + 1, quantidadeOriginal - 1);

                double tLocal = posicao - indiceInicial;

                // Interpolar o ponto atual
                GPSModel pontoInterpolado = GPSUtils.InterpolarPonto(rotaOriginal[indiceInicial], rotaOriginal[indiceFinal], tLocal);
                novaRota.Add(pontoInterpolado);
            }

            return novaRota;
        }

        public static GPSModel PontoMedio(GPSModel P1, GPSModel P2)
        {
            return new GPSModel
            {
                Latitude = (P1.Latitude + P2.Latitude) / 2,
                Longitude = (P1.Longitude + P2.Longitude) / 2,
            };
        }

        /// <summary>
        /// Midpoint shifted sideways; bearing - 90 points to the left of the P1→P2 direction, so a
        /// negative deslocamentoLateralGPS moves it right.
        /// </summary>
        public static GPSModel PontoMedioComOffset(GPSModel P1, GPSModel P2, double deslocamentoLateralGPS)
        {
            // Calcular o ponto médio original
            GPSModel pontoMedio = new GPSModel
            {
                Latitude = (P1.Latitude + P2.Latitude) / 2,
                Longitude = (P1.Longitude + P2.Longitude) / 2
            };

            // Calcular o ângulo da direção
            double angulo = CalcularOrientacao(P1, P2);

            // Calcular um ângulo adicional para o deslocamento lateral.
            // Aqui, o deslocamento é perpendicular à esquerda do angulo principal.
            double anguloPerpendicular = angulo - 90;

            // Projetar o ponto médio para o lado com base no deslocamento lateral
            return MoverPonto(pontoMedio, deslocamentoLateralGPS, anguloPerpendicular);
        }

        /// <summary>
        /// Uses a fixed 111320 m per degree instead of RaioDaTerra, so results differ slightly from
        /// ProjetarPontoDeslocado for the same inputs. The result carries only latitude and
        /// longitude.
        /// </summary>
        public static GPSModel MoverPonto(GPSModel ponto, double deslocamento, double angulo)
        {
            // Calcular deslocamento em latitude e longitude (aprox. 111320 metros por grau)
            double deltaLat = deslocamento * Math.Cos(angulo * Math.PI / 180) / 111320;
            double deltaLon = deslocamento * Math.Sin(angulo * Math.PI / 180) / (111320 * Math.Cos(ponto.Latitude * Math.PI / 180));

            // Criar o novo ponto GPSModel
            return new GPSModel
            {
                Latitude = ponto.Latitude + deltaLat,
                Longitude = ponto.Longitude + deltaLon
            };
        }

        public static GPSModel GerarPontoDeslocado(GPSModel pontoInicial, double angulo, double distancia)
        {
            // Coordenadas do ponto inicial
            double latitudeInicial = pontoInicial.Latitude;
            double longitudeInicial = pontoInicial.Longitude;

            // Converter o ângulo de graus para radianos
            double anguloRad = angulo * (Math.PI / 180);


            // Delta de latitude (em graus)
            double deltaLatitude = distancia * Math.Cos(anguloRad) / RaioDaTerra;
            double novaLatitude = latitudeInicial + deltaLatitude * (180.0 / Math.PI);  // Convertendo deltaLatitude de radianos para graus

            // Delta de longitude (em graus), ajustado pela latitude
            double deltaLongitude = distancia * Math.Sin(anguloRad) / (RaioDaTerra * Math.Cos(latitudeInicial * (Math.PI / 180)));
            double novaLongitude = longitudeInicial + deltaLongitude * (180.0 / Math.PI);  // Convertendo deltaLongitude de radianos para graus

            return new GPSModel
            {
                Latitude = novaLatitude,
                Longitude = novaLongitude,
            };
        }

        /// <summary>
        /// East/north offsets of ponto from referencia in metres (X east, Y north), from a local
        /// flat-earth approximation around referencia, so it suits only small separations.
        /// </summary>
        public static (double metrosX, double metrosY) ConverterLatLongParaMetros(GPSModel ponto, GPSModel referencia)
        {
            // Converter latitude e longitude de graus para radianos
            double lat1 = FuncoesMatematicas.GrausParaRadianos(referencia.Latitude);
            double lon1 = FuncoesMatematicas.GrausParaRadianos(referencia.Longitude);

            double lat2 = FuncoesMatematicas.GrausParaRadianos(ponto.Latitude);
            double lon2 = FuncoesMatematicas.GrausParaRadianos(ponto.Longitude);

            // Calcular diferenças de latitude e longitude
            double dLat = lat2 - lat1;
            double dLon = lon2 - lon1;

            // Calcular as distâncias no leste (X) e norte (Y) separadamente
            double distanciaLeste = RaioDaTerra * Math.Cos(lat1) * dLon;  // Distância ao leste (longitude)
            double distanciaNorte = RaioDaTerra * dLat;  // Distância ao norte (latitude)

            return (distanciaLeste, distanciaNorte);
        }

        /// <summary>
        /// digits is the number of degree digits before the minutes: 2 for latitude (ddmm.mmmm), 3
        /// for longitude (dddmm.mmmm). E.g. "4807.038" with 2 gives 48 + 7.038/60 ≈ 48.1173.
        /// Parsing throws on an empty or short string.
        /// </summary>
        public static double ConvertToDecimalDegrees(string nmeaCoordinate, string direction, int digits)
        {
            // Função para converter uma coordenada no formato ddmm.mmmm para graus decimais
            int degrees = int.Parse(nmeaCoordinate.Substring(0, digits));
            double minutes = double.Parse(nmeaCoordinate.Substring(digits), CultureInfo.InvariantCulture);
            double decimalDegrees = degrees + (minutes / 60);

            // The hemisphere letter must match exactly; any other value, including lowercase,
            // leaves the value positive.
            if (direction == "S" || direction == "W")
            {
                decimalDegrees *= -1;
            }

            return decimalDegrees;
        }

        /// <summary>
        /// Blends the front heading with the movement heading, trusting movement more as the
        /// distance travelled grows. E.g. max 1 m, min weight 0.2, distance 0.5 m: ratio 0.5,
        /// weight on front = 0.5*0.8+0.2 = 0.6. At or beyond distanciaMaxima the front weight
        /// floors at pesoMinFrente.
        /// </summary>
        public static double MisturarAngulosPorDistancia(double anguloFrente, double anguloMovimento, double distanciaMetros, double distanciaMaxima, double distanciaMinima = 0.05, double pesoMinFrente = 0.2)
        {
            if (distanciaMetros < distanciaMinima)
                return anguloFrente; // leitura inválida do GPS

            // Razão da distância (0 a 1) limitada à distância máxima
            double razaoDistancia = Math.Min(distanciaMetros / distanciaMaxima, 1);

            // Peso dinâmico: começa em 1 (frente) e cai até pesoMinFrente
            double pesoFrente = (1 - razaoDistancia) * (1 - pesoMinFrente) + pesoMinFrente;

            // Mistura dos ângulos com o peso calculado
            return MisturarAngulos(anguloFrente, anguloMovimento, pesoFrente);
        }

        /// <summary>
        /// Averages unit vectors, not raw degrees, so 350 and 10 blend to 0 rather than 180.
        /// Exactly opposite angles with equal weight give a zero vector, and Atan2(0, 0) returns 0.
        /// </summary>
        public static double MisturarAngulos(double angulo1, double angulo2, double pesoAngulo1 = 0.5)
        {
            // Converte os ângulos de graus para radianos
            double rad1 = angulo1 * Math.PI / 180.0;
            double rad2 = angulo2 * Math.PI / 180.0;

            // Média ponderada dos vetores unitários (cos, sin)
            double x = Math.Cos(rad1) * pesoAngulo1 + Math.Cos(rad2) * (1 - pesoAngulo1);
            double y = Math.Sin(rad1) * pesoAngulo1 + Math.Sin(rad2) * (1 - pesoAngulo1);

            // Calcula o ângulo médio a partir do vetor resultante
            double anguloMedioRad = Math.Atan2(y, x);

            // Converte de volta para graus e normaliza para [0, 360)
            double anguloMedio = anguloMedioRad * 180.0 / Math.PI;
            return NormalizarAngulo(anguloMedio);
        }

        public static (GPSModel pontoMaisProximo, int indice) PontoMaisProximoTrechoComIndice(GPSModel pontoRef, List<GPSModel> trecho)
        {
            if (trecho == null || trecho.Count == 0)
                return (null, -1);

            // Sorts the whole list, O(n log n); ties keep the first index because OrderBy is
            // stable.
            var (ponto, indice, _) = trecho
                .Select((p, i) => (ponto: p, indice: i, distancia: DistanciaEntrePontos(pontoRef, p)))
                .OrderBy(x => x.distancia)
                .First();

            return (ponto, indice);
        }
    }
}
