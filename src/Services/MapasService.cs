/*
 * Starts a Python script that renders a shapefile or JSON map, and records the file URI of the
 * generated page and the path of its data file. CarregarMapa or CarregarMapaGPS must run before
 * CarregarDadosMapa, which reads the file named by CaminhoDadosMapa into DadosMapa and numbers
 * each geometry. Separately, the static methods turn recorded GPS segments into a LineString
 * feature collection and write it as JSON.
 */
using LanveVio.Models;
using AgroMonitor;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Design;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace LanveVio.Services
{
    /// <summary>
    /// Classe para carregar e processar mapas no formato .shp.
    /// </summary>
    public class MapasService
    {
        /// <summary>
        /// The output folder, built from the system path and the Python paths; it is the base for
        /// both MapaUrl and CaminhoDadosMapa.
        /// </summary>
        private string CaminhoSaida = Variaveis.CaminhoSistema + PythonService.CaminhoGeral + PythonService.CaminhoLeitura;
        public string NomeArquivoMapa = "";
        public string NomeArquivos = "";
        public string CaminhoMapa = "";
        public string ArquivoSaida = "";
        public string MapaUrl = "";
        public string CaminhoDadosMapa = "";
        public string CaminhoArquivo = "";
        /// <summary>
        /// Held only while CarregarMapa starts the script process.
        /// </summary>
        public readonly object processLock = new object();
        public OpenFileDialog opfMapa;
        public Process pythonProcess;
        public bool Carregado = false;
        public MapaFeatureCollectionModel DadosMapa;

        /// <summary>
        /// Carrega um mapa.
        /// </summary>
        /// <param name="script"></param>
        /// <param name="nomeArquivoMapa"></param>
        /// <param name="caminhoArquivo"></param>
        public void CarregarMapa(string script, string nomeArquivoMapa, string nomeArquivoSaida, string caminhoArquivo = "")
        {
            NomeArquivoMapa = nomeArquivoMapa;
            ArquivoSaida = nomeArquivoSaida;
            opfMapa = new OpenFileDialog
            {
                DefaultExt = ".shp",
                Filter = "Shapefile (*.shp)|*.shp|JSON Files (*.json)|*.json",
                Title = "Selecionar arquivo de mapa"
            };

            // A given path skips the dialog. If the dialog is cancelled, only NomeArquivoMapa,
            // ArquivoSaida and opfMapa have changed.
            if (!string.IsNullOrEmpty(caminhoArquivo) || opfMapa.ShowDialog() == DialogResult.OK)
            {
                CaminhoArquivo = string.IsNullOrEmpty(caminhoArquivo) ? opfMapa.FileName : caminhoArquivo;

                // The extension is the text after the last dot. The folder is the part of the
                // path up to and including the last separator.
                string extensao = "." + CaminhoArquivo.Split('.')[CaminhoArquivo.Split('.').Length - 1];
                NomeArquivos = CaminhoArquivo.Split('\\', '/')[CaminhoArquivo.Split('\\', '/').Length - 1].Replace(extensao, "");
                CaminhoMapa = CaminhoArquivo.Substring(0, CaminhoArquivo.LastIndexOfAny(new[] { '\\', '/' }) + 1).Replace("\\", "/");

                lock (processLock)
                {
                    // The last argument is "1" for a JSON input and "0" for any other extension.
                    pythonProcess = PythonService.RunScript(script, new string[] { CaminhoMapa, NomeArquivos, ArquivoSaida, NomeArquivoMapa, MapasVariaveisModel.TopicoCoordenadasGPS, MapasVariaveisModel.TopicoSelecaoRuasMapa, MapasVariaveisModel.TopicoTrajetoriaDinamica, extensao == ".json" ? "1" : "0" });
                }
                // Both outputs are expected in CaminhoSaida: the page under NomeArquivoMapa and
                // the data file under ArquivoSaida.
                MapaUrl = new Uri(CaminhoSaida + NomeArquivoMapa).AbsoluteUri;
                CaminhoDadosMapa = CaminhoSaida + ArquivoSaida;
            }
        }

        /// <summary>
        /// Carrega o mapa original com os dados de GPS.
        /// </summary>
        /// <param name="nomeArquivoMapa"></param>
        public void CarregarMapaGPS(string nomeArquivoMapa)
        {
            NomeArquivoMapa = nomeArquivoMapa;
            // The first three arguments are fixed values, in the positions where CarregarMapa
            // passes the folder and file names.
            pythonProcess = PythonService.RunScript(PythonService.ScriptMapGPS, new string[] { "1", "1", "1", NomeArquivoMapa, MapasVariaveisModel.TopicoCoordenadasGPS });
            MapaUrl = new Uri(CaminhoSaida + NomeArquivoMapa).AbsoluteUri;
            // ArquivoSaida is not set here, so the data path keeps whatever an earlier
            // CarregarMapa call left in it.
            CaminhoDadosMapa = CaminhoSaida + ArquivoSaida;
        }

        /// <summary>
        /// Carrega e processa o arquivo JSON que contém os dados do mapa para seleção dos talhões antes de cada atividade.
        /// </summary>
        public void CarregarDadosMapa()
        {
            string jsonContent = File.ReadAllText(CaminhoDadosMapa);
            DadosMapa = JsonConvert.DeserializeObject<MapaFeatureCollectionModel>(jsonContent);
            int cont = 0;
            // Geometry ids are overwritten with "0", "1" and so on in file order.
            DadosMapa.features.ForEach(feature =>
            {
                feature.geometry.id = cont.ToString();
                cont++;
            });
        }

        /// <summary>
        /// Cria um mapa json a partir dos dados do GPS.
        /// </summary>
        /// <param name="Trajetoria"></param>
        public static void CriarArquivoMapa(List<List<GPSModel>> Trajetoria, int id = 1517, string name = "Projeto", double dist1 = 0, double dist2 = 0)
        {
            MapaFeatureCollectionModel colecao = ConverterPontosParaMapa(Trajetoria, id, name, dist1, dist2);
            string json = JsonConvert.SerializeObject(colecao);
            // Writes to CaminhoMapasConvertidos under the given name with a .json extension,
            // replacing any file of that name.
            File.WriteAllText(Variaveis.CaminhoMapasConvertidos + name + ".json", json, Encoding.UTF8);
        }

        /// <summary>
        /// Gera um feature JSON com os pontos que foram capturados durante a atividade.
        /// </summary>
        /// <param name="Trajetoria"></param>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static MapaFeatureCollectionModel ConverterPontosParaMapa(List<List<GPSModel>> Trajetoria, int id = 1517, string name = "Projeto", double dist1 = 0, double dist2 = 0)
        {
            MapaFeatureCollectionModel colecao = new()
            {
                type = "FeatureCollection",
                features = new List<MapaFeatureModel>()
            };

            // Each segment becomes one feature, so features[cont] below is the feature just added.
            // An empty track gives a collection with no features.
            for (int cont = 0; cont < Trajetoria.Count; cont++)
            {
                List<GPSModel> Trecho = Trajetoria[cont];
                double length = GPSUtils.DistanciaDoTrecho(Trecho);
                colecao.features.Add(new MapaFeatureModel
                {
                    type = "Feature",
                    properties = new MapaFeaturePropertiesModel()
                    {
                        Id = ((cont + 1).ToString()),
                        Name = name,
                        Length = length,
                        Dist1 = dist1,
                        Dist2 = dist2,
                    },
                    geometry = new MapaFeatureGeometryModel()
                    {
                        type = "LineString",
                        coordinates = new List<List<double>>()
                    }
                });

                List<List<double>> lstCoordinates = colecao.features[cont].geometry.coordinates;

                foreach (var trajetoria in Trecho)
                {
                    // Coordinates are stored in longitude, latitude order, the order GeoJSON uses.
                    List<double> coord1 = new List<double>
                    {
                        trajetoria.Longitude,
                        trajetoria.Latitude
                    };
                    lstCoordinates.Add(coord1);
                }
            }

            return colecao;
        }
    }
}
