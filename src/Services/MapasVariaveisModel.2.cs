/*
 * Holds the file names for the interactive map, its GeoJSON output and the GPS map page, plus the
 * topic names for GPS coordinates, street selection and the dynamic trajectory.
 */
using AgroMonitor;
using System.Collections.Concurrent;

namespace LanveVio.Services
{
    public static class MapasVariaveisModel
    {
        public static string NomeArquivoMapaInterativo = $"mapa_interativo.html";
        public static string NomeArquivoMapaInterativoSaida = $"GeoJson.json";
        public static string NomeArquivoMapaGPS = $"mapa_gps.html";
        public static string TopicoCoordenadasGPS = "coordenadas_gps";
        public static string TopicoSelecaoRuasMapa = "selecao_ruas_mapa";
        public static string TopicoTrajetoriaDinamica = "trajetoria_dinamica";
    }
}
