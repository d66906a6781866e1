/*
 * Holds process-wide static state: run flags, folder names relative to the application, assembly
 * name and version, shared service objects, network defaults and device ID bytes. LoraService and
 * LoraBaseParametros read through OperacaoEmAndamento each time, so they follow whichever
 * operation is assigned, and they are null when that operation has no DispSen or Dados.
 * VariaveisPortas keeps fixed port numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LanveVio.Services;
using static LanveVio.Models.Enums;

namespace LanveVio.Models
{
    public class Variaveis
    {
        public static bool Producao { get; set; } = false;
        public static bool DebugMode { get; set; } = true;
        public static bool Fechando { get; set; } = false;
        /// <summary>
        /// IsAgroMonitor is derived from this path text, so assigning a new path also changes that
        /// flag.
        /// </summary>
        public static string CaminhoSistema { get; set; } = AppDomain.CurrentDomain.BaseDirectory;
        public static string CaminhoLogsDispositivos { get; } = "Logs/";
        public static string CaminhoOperacoes { get; } = "Operacoes/";
        public static string CaminhoOperacoesSalvas { get; } = $"OperacoesSalvas/";
        public static string CaminhoMapasConvertidos { get; } = "Mapas/";
        public static string CaminhoParametros { get; } = "Parametros/";
        /// <summary>
        /// Backslashes become the platform's directory separator, so the same literal builds a path
        /// on each OS.
        /// </summary>
        public static string CaminhoModelos { get; } = @"C:\LanveVioModels\".Replace('\\', System.IO.Path.DirectorySeparatorChar);
        /// <summary>
        /// Both values are read again through reflection on every access rather than stored.
        /// </summary>
        public static string NomeAplicacao => Assembly.GetExecutingAssembly().GetName().Name.ToString();
        public static string Versao => Assembly.GetExecutingAssembly().GetName().Version.ToString();
        public static List<IDispositivosService> DispositivosConectados { get; set; } = new List<IDispositivosService>();
        public static OperacaoModel OperacaoEmAndamento { get; set; } = new OperacaoModel(ModoOperacao.Manual);
        public static MqttService MqttService { get; set; } = new MqttService("localhost", 1883);
        public static LoRaEspService LoraService => OperacaoEmAndamento.DispSen?.Dados?.loRaService;
        public static LoRaService ConexaoLoRa { get; set; } = new LoRaService();
        public static LoRaParametrosModel LoraBaseParametros => OperacaoEmAndamento.DispSen?.Dados?.LoRaParametrosBase;
        public static string FaixaIPwifi { get; set; } = "192.168.100";
        public static string FaixaIPethernet { get; set; } = "192.168.105";
        /// <summary>
        /// Interpolated once when the static fields are initialized, so a later change to
        /// FaixaIPwifi does not update IP_Host.
        /// </summary>
        public static string IP_Host { get; set; } = $"{FaixaIPwifi}.105";
        public static string NomeRedeWifiEquipamento { get; set; } = "Agrobot";
        public static string SenhaRedeWifiEquipamento { get; set; } = "<WIFI_PASSWORD>";
        public static bool IsAgroMonitor => CaminhoSistema.Contains("AgroMonitor");
        public static byte ID_Num_sMOD { get; } = 0x00; // 0 decimal - modelo
        public static byte ID_Num_sTOD { get; } = 0xFA; // 250 decimal - todos
        public static byte ID_Num_sLRA { get; } = 0xFB; // 251 decimal - lora adafruit
    }
    public static class VariaveisPortas
    {
        public static int CameraSolo { get; } = 6522; // Porta padrão para receber L e enviar V
        public static int CameraCaminho { get; } = 6544; // Porta padrão para enviar imagens do pluviometro
        public static int Ethernet_AT { get; } = 8899; // Porta padrão para receber e enviar AT
        public static int Ethernet_TCP { get; } = 8899; // Porta padrão para receber e enviar informações (deve ser a mesma de AT)
    }
}
