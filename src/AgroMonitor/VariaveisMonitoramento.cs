/*
 * Builds per-device snapshots of LoRa telemetry for monitoring. A placeholder record for the local
 * device, made from its own LoRa address and the latest GPS fix, is always included. Once the LoRa
 * service has started, recent readings from LeituraDadosOperacao are added for each vehicle
 * address. EquipamentosConectados yields the newest record per address, while
 * EquipamentosConectadosLogs yields every recent record per address in arrival order. Both getters
 * build new collections on every read and take LoRaBaseService._dadosOperacaoLock only while
 * reading the shared list.
 */
using LanveVio.Models;
using static LanveVio.Models.Enums;
using LanveVio.Services;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace AgroMonitor
{
    public class VariaveisMonitoramento
    {
        public static readonly object _EquipamentosConectadosLogsLock = new object();

        /// <summary>
        /// Rebuilt on each access, so the local entry carries the current GPS reading and
        /// DateTime.Now as both Momento and RecebidoEm, with every operation and sensor value at
        /// zero or Parado.
        /// </summary>
        static Dictionary<byte, List<LoRaProtocoloTransmissaoModel>> EquipamentosPadrao
        {
            get
            {
                var dados = new Dictionary<byte, List<LoRaProtocoloTransmissaoModel>>();

                dados.Add(
                    LoRaBaseService.parametrosModel.address,
                    [
                        new()
                        {
                            CodigoFalha = 0,
                            EnderecoCarro = LoRaBaseService.parametrosModel.address,
                            Coordenadas = new()
                            {
                                Latitude = GPSService.UltimaLeitura.Latitude,
                                Longitude = GPSService.UltimaLeitura.Longitude,
                                Orientacao = GPSService.UltimaLeitura.CursoVerdadeiro
                            },
                            Momento = DateTime.Now,
                            RecebidoEm = DateTime.Now,
                            Operacao = new()
                            {
                                idxRuaAtual = 0,
                                PercentualOperacao = 0,
                                PercentualRua = 0,
                                statusCarro = StatusCarroMapa.Parado,
                                statusOperacao = StatusOperacao.Parado,
                                TempoEstimado = "",
                                TempoOperacao = 0,
                            },
                            Sensores = new()
                            {
                                DistanciaPercorrida = 0,
                                ErvasIdentificadas = 0,
                                HerbicidaConsumido = 0,
                                HerbicidaPorErva = 0,
                                OrientacaoCaminho = 0,
                                PercentualBateria = 0,
                                PercentualReservatorio = 0,
                                PressaoLinha = 0,
                                TemperaturaCampo = 0,
                                TemperaturaMotores = 0,
                                Velocidade = 0
                            }
                        }
                    ]
                );

                return dados;
            }
        }

        public static Dictionary<byte, LoRaProtocoloTransmissaoModel> EquipamentosConectados
        {
            get
            {
                Dictionary<byte, LoRaProtocoloTransmissaoModel> dados = new();

                // Each EquipamentosPadrao access builds a new dictionary, so the key and the
                // record here come from two separate builds; both use the same local address.
                dados.Add(EquipamentosPadrao.First().Key, EquipamentosPadrao.First().Value.First());

                if (LoRaBaseService.Iniciado)
                {
                    lock (LoRaBaseService._dadosOperacaoLock)
                    {
                        // Keeps readings younger than TempoMaximoSalvarLogs milliseconds. With
                        // 5000, a reading received 3 s ago passes and one received 6 s ago is
                        // dropped.
                        var dadosConectados = LoRaBaseService.LeituraDadosOperacao.Where(x => x.RecebidoEm.AddMilliseconds(VariaveisEquipamento.TempoMaximoSalvarLogs) > DateTime.Now)
                                                                      .ToList();

                        // Groups by vehicle address and keeps only the reading with the latest
                        // RecebidoEm for each, so an address that sent three packets inside the
                        // window appears once, with its newest packet.
                        var dadosFiltrados = dadosConectados
                            .GroupBy(x => x.EnderecoCarro)
                            .OrderBy(x => x.Key)
                            .ToDictionary(
                                x => x.Key,
                                x => x.OrderByDescending(x => x.RecebidoEm)
                                      .FirstOrDefault()
                            );

                        foreach (var item in dadosFiltrados)
                            dados.Add(item.Key, item.Value);

                    }
                }

                return dados;
            }
        }

        public static Dictionary<byte, List<LoRaProtocoloTransmissaoModel>> EquipamentosConectadosLogs
        {
            get
            {
                // Starts from a fresh copy of the placeholder dictionary, so the local device's
                // entry holds a one-item list.
                Dictionary<byte, List<LoRaProtocoloTransmissaoModel>> dados = new(EquipamentosPadrao);

                if (LoRaBaseService.Iniciado)
                {
                    List<LoRaProtocoloTransmissaoModel> dadosConectados;
                    // The lock covers only the filter and ToList. Grouping then runs on the local
                    // list, so the shared collection is held for a shorter time.
                    lock (LoRaBaseService._dadosOperacaoLock)
                        dadosConectados = LoRaBaseService.LeituraDadosOperacao.Where(x => x.RecebidoEm.AddMilliseconds(VariaveisEquipamento.TempoMaximoSalvarLogs) > DateTime.Now)
                                                                          .ToList();

                    // Unlike EquipamentosConectados, this keeps every record in the window,
                    // ordered oldest first, which gives a time series per address for logging.
                    var dadosFiltrados = dadosConectados
                        .GroupBy(x => x.EnderecoCarro)
                        .ToDictionary(
                            x => x.Key,
                            x => x.OrderBy(x => x.RecebidoEm)
                                  .ToList()
                        );

                    foreach (var item in dadosFiltrados)
                        dados.Add(item.Key, item.Value);
                }

                return dados;
            }
        }
    }
}
