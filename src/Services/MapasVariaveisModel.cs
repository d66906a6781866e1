/*
 * Holds shared map file names and the topic names that MapasService passes as arguments when it
 * starts its map scripts.
 */
namespace LanveVio.Services
{
    public static class MapasVariaveisModel
    {
        public static string NomeArquivoMapaInterativo = "mapa_interativo.html";
        public static string NomeArquivoMapaInterativoSaida = "GeoJson.json";
        public static string NomeArquivoMapaGPS = "mapa_gps.html";
        public static string TopicoCoordenadasGPS = "coordenadas_gps";
        public static string TopicoSelecaoRuasMapa = "selecao_ruas_mapa";
        public static string TopicoTrajetoriaDinamica = "trajetoria_dinamica";
    }
}
