/*
 * Loads map files by handing their path pieces and topic names to a Python script through
 * PythonService, and records where that script's outputs will be. CarregarDadosMapa reads the JSON
 * at CaminhoDadosMapa, so CarregarMapa or CarregarMapaGPS must run first to set that path. The
 * static methods turn GPS tracks into a FeatureCollection of LineStrings and can write it to disk.
 */
using LanveVio.Models;
using LanveVio.Models.Modules;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using static LanveVio.Models.Enums;
using static LanveVio.Models.GPSUtils;

namespace LanveVio.Services
{
    public class MapasService
    {
        /// <summary>
        /// Held only around the script start in CarregarMapa.
        /// </summary>
        public readonly object processLock = new object();

        /// <summary>
        /// Output file names are joined to this folder by plain string concatenation.
        /// </summary>
        private string CaminhoSaida = Variaveis.CaminhoSistema + PythonService.CaminhoGeral + PythonService.CaminhoLeitura;
        public OpenFileDialog opfMapa;
        public string NomeArquivoMapa = "";
        public string NomeArquivos = "";
        public string CaminhoMapa = "";
        public string ArquivoSaida = "";
        public string MapaUrl = "";
        public string CaminhoDadosMapa = "";
        public string CaminhoArquivo = "";
        public Process pythonProcess;
        public bool Carregado = false;

        public MapaFeatureCollectionModel DadosMapa;
        public void CarregarMapa(string script, string nomeArquivoMapa, string nomeArquivoSaida, string caminhoArquivo = "")
        {
            NomeArquivoMapa = nomeArquivoMapa;
            ArquivoSaida = nomeArquivoSaida;
            //  Selecionar o arquivo
            opfMapa = new OpenFileDialog
            {
                DefaultExt = ".shp",
                Filter = "Shapefile (*.shp)|*.shp|JSON Files (*.json)|*.json",
                Title = "Selecionar arquivo de mapa"
            };

            // A given path skips the dialog. If the dialog is cancelled, nothing below runs and
            // the earlier paths stay as they were.
            var SelecaoArquivo = (!string.IsNullOrEmpty(caminhoArquivo) || opfMapa.ShowDialog() == DialogResult.OK);

            if (SelecaoArquivo)
            {
                CaminhoArquivo = string.IsNullOrEmpty(caminhoArquivo) ? opfMapa.FileName : caminhoArquivo; // Armazena o nome do arquivo
                // For C:\Mapas\ruas.v2.shp: the extension after the last '.' is ".shp", the name
                // after the last '\' without it is "ruas.v2", and removing both from the path
                // gives "C:/Mapas/".
                var Separador = "." + CaminhoArquivo.Split('.')[CaminhoArquivo.Split('.').Length - 1]; // Obtém .shp ou .json
                NomeArquivos = CaminhoArquivo.Split('\\')[CaminhoArquivo.Split('\\').Length - 1].Replace(Separador, "");
                CaminhoMapa = CaminhoArquivo.Replace(NomeArquivos, "").Replace(Separador, "").Replace("\\", "/");


                lock (processLock)
                {
                    // The last argument tells the script the input type: "1" for .json, "0" for
                    // anything else.
                    pythonProcess = PythonService.RunScript(script, new[] {
                        CaminhoMapa,
                        NomeArquivos,
                        ArquivoSaida,
                        NomeArquivoMapa,
                        MapasVariaveisModel.TopicoCoordenadasGPS,
                        MapasVariaveisModel.TopicoSelecaoRuasMapa, MapasVariaveisModel.TopicoTrajetoriaDinamica,
                        Separador == ".json" ? "1" : "0" });
                }

                // A file URI for the map page the script produces.
                MapaUrl = new Uri(CaminhoSaida + NomeArquivoMapa).AbsoluteUri;
                CaminhoDadosMapa = CaminhoSaida + ArquivoSaida;
            }
        }
        public void CarregarMapaGPS(string nomeArquivoMapa)
        {
            NomeArquivoMapa = nomeArquivoMapa;
            // Passes "1" in the first three positions and only the map name and the GPS topic
            // after them.
            pythonProcess = PythonService.RunScript(PythonService.ScriptMapGPS, new[] {
                        "1",
                        "1",
                        "1",
                        NomeArquivoMapa,
                        MapasVariaveisModel.TopicoCoordenadasGPS
                    });

            MapaUrl = new Uri(CaminhoSaida + NomeArquivoMapa).AbsoluteUri;
            // Uses the ArquivoSaida left by an earlier CarregarMapa, or an empty name if there was
            // none.
            CaminhoDadosMapa = CaminhoSaida + ArquivoSaida;
        }

        public void CarregarDadosMapa()
        {
            // Throws if the file is missing.
            string jsonData = File.ReadAllText(CaminhoDadosMapa);
            DadosMapa = JsonConvert.DeserializeObject<MapaFeatureCollectionModel>(jsonData);

            // Adiciona o ID em cada Geometry
            int ID = 0;
            DadosMapa.features.ForEach(feature =>
            {
                feature.geometry.id = ID.ToString();
                ID++;
            });
        }

        public static void CriarArquivoMapa(List<List<GPSModel>> Trajetoria, int id = 1517, string name = "Projeto", double dist1 = 0, double dist2 = 0)
        {
            var featureCollection = ConverterPontosParaMapa(Trajetoria, id, name, dist1, dist2);

            string jsonOutput = JsonConvert.SerializeObject(featureCollection);

            //  Salva o arquivo na pasta
            File.WriteAllText(Variaveis.CaminhoMapasConvertidos + name + ".json", jsonOutput, System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// Builds one Feature per inner list, with 1-based string ids and the length from
        /// DistanciaDoTrecho. The name, dist1 and dist2 are the same on every feature. An empty
        /// Trajetoria gives an empty feature list.
        /// </summary>
        public static MapaFeatureCollectionModel ConverterPontosParaMapa(List<List<GPSModel>> Trajetoria, int id = 1517, string name = "Projeto", double dist1 = 0, double dist2 = 0)
        {
            var featureCollection = new MapaFeatureCollectionModel
            {
                type = "FeatureCollection",
                features = new List<MapaFeatureModel>()
            };

            for (int i = 0; i < Trajetoria.Count; i++)
            {
                var listaPontos = Trajetoria[i];
                var distancia = DistanciaDoTrecho(listaPontos);

                featureCollection.features.Add(new MapaFeatureModel()
                {
                    type = "Feature",
                    properties = new MapaFeaturePropertiesModel()
                    {
                        Id = (i + 1).ToString(),
                        Name = name,
                        Length = distancia,
                        Dist1 = dist1,
                        Dist2 = dist2
                    },
                    geometry = new MapaFeatureGeometryModel()
                    {
                        type = "LineString",
                        coordinates = new List<List<double>>() // Inicializa a lista de coordenadas para cada trecho
                    }
                });

                // Exactly one feature is added per pass, so index i is the feature just added.
                var coordinates = featureCollection.features[i].geometry.coordinates;

                foreach (var ponto in listaPontos)
                {
                    // Coordinates are stored as [longitude, latitude].
                    List<double> novoPonto = new List<double> { ponto.Longitude, ponto.Latitude };
                    coordinates.Add(novoPonto);
                }
            }

            return featureCollection;
        }
    }
}
