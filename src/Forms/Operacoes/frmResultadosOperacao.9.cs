/*
 * Reads one supply rail's voltage or current out of a parsed sensing message as a plain double,
 * with one method per rail and quantity. Each method follows the same chain: it takes the first
 * sensor whose ID contains the rail text, then that sensor's first reading with the wanted
 * function, then its current value. A missing link anywhere in the chain yields 0. Because 0 also
 * stands for "absent", a result of 0 cannot tell a real zero reading from a missing sensor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LanveVio.Models.Modules;
using LanveVio.Services;

namespace LanveVio.Forms.Operacoes
{
    public partial class frmResultadosOperacao : Form
    {
        private sealed partial class SeletoresLeitura
        {
            /// <summary>
            /// Worked case: if the first sensor whose ID contains "3V" has a Tensao reading whose
            /// current value is 3.29, the method returns 3.29. With no such sensor, or a null
            /// message, it returns 0.
            /// </summary>
            internal double Tensao3V(SensoriamentoMensagemJsonModel x)
            {
                // Only the first matching sensor is examined. If that sensor has no Tensao
                // reading, the method returns 0 even when a later sensor also matches and has one.
                // The cast through dynamic converts the value at run time, so a value that cannot
                // convert to double? throws there instead of failing to compile.
                return ((double?)(dynamic)((x?.Sensores == null) ? null : (from y in x.Sensores
                              where y.ID.Contains("3V")
                              select y).FirstOrDefault()?.ValoresLeituras?.FirstOrDefault((SensorValoresLeituraModel z) => z.funcao == FuncoesPinout.Tensao)?.atual?.valor)).GetValueOrDefault();
            }

            /// <summary>
            /// Same chain as Tensao3V, but it selects the Corrente reading of the first sensor
            /// whose ID contains "3V".
            /// </summary>
            internal double Corrente3V(SensoriamentoMensagemJsonModel x)
            {
                return ((double?)(dynamic)((x?.Sensores == null) ? null : (from y in x.Sensores
                              where y.ID.Contains("3V")
                              select y).FirstOrDefault()?.ValoresLeituras?.FirstOrDefault((SensorValoresLeituraModel z) => z.funcao == FuncoesPinout.Corrente)?.atual?.valor)).GetValueOrDefault();
            }

            /// <summary>
            /// The match is a case-sensitive ordinal substring test. Any ID containing "5V"
            /// anywhere qualifies, and list order decides which matching ID wins.
            /// </summary>
            internal double Tensao5V(SensoriamentoMensagemJsonModel x)
            {
                return ((double?)(dynamic)((x?.Sensores == null) ? null : (from y in x.Sensores
                              where y.ID.Contains("5V")
                              select y).FirstOrDefault()?.ValoresLeituras?.FirstOrDefault((SensorValoresLeituraModel z) => z.funcao == FuncoesPinout.Tensao)?.atual?.valor)).GetValueOrDefault();
            }

            /// <summary>
            /// Returns the current from the first "5V" match, or 0 when the message, its sensor
            /// list, the sensor, the Corrente reading or its current value is missing.
            /// </summary>
            internal double Corrente5V(SensoriamentoMensagemJsonModel x)
            {
                return ((double?)(dynamic)((x?.Sensores == null) ? null : (from y in x.Sensores
                              where y.ID.Contains("5V")
                              select y).FirstOrDefault()?.ValoresLeituras?.FirstOrDefault((SensorValoresLeituraModel z) => z.funcao == FuncoesPinout.Corrente)?.atual?.valor)).GetValueOrDefault();
            }

            /// <summary>
            /// The rail text here is "7V2", so a plain "7V" ID would not match.
            /// </summary>
            internal double Tensao7V2(SensoriamentoMensagemJsonModel x)
            {
                return ((double?)(dynamic)((x?.Sensores == null) ? null : (from y in x.Sensores
                              where y.ID.Contains("7V2")
                              select y).FirstOrDefault()?.ValoresLeituras?.FirstOrDefault((SensorValoresLeituraModel z) => z.funcao == FuncoesPinout.Tensao)?.atual?.valor)).GetValueOrDefault();
            }

            /// <summary>
            /// Current counterpart of Tensao7V2, with the same first-match and default-to-0 rules.
            /// </summary>
            internal double Corrente7V2(SensoriamentoMensagemJsonModel x)
            {
                return ((double?)(dynamic)((x?.Sensores == null) ? null : (from y in x.Sensores
                              where y.ID.Contains("7V2")
                              select y).FirstOrDefault()?.ValoresLeituras?.FirstOrDefault((SensorValoresLeituraModel z) => z.funcao == FuncoesPinout.Corrente)?.atual?.valor)).GetValueOrDefault();
            }

            /// <summary>
            /// Voltage of the first sensor whose ID contains "12V", or 0 if absent.
            /// </summary>
            internal double Tensao12V(SensoriamentoMensagemJsonModel x)
            {
                return ((double?)(dynamic)((x?.Sensores == null) ? null : (from y in x.Sensores
                              where y.ID.Contains("12V")
                              select y).FirstOrDefault()?.ValoresLeituras?.FirstOrDefault((SensorValoresLeituraModel z) => z.funcao == FuncoesPinout.Tensao)?.atual?.valor)).GetValueOrDefault();
            }

            /// <summary>
            /// Current of the first sensor whose ID contains "12V", or 0 if absent.
            /// </summary>
            internal double Corrente12V(SensoriamentoMensagemJsonModel x)
            {
                return ((double?)(dynamic)((x?.Sensores == null) ? null : (from y in x.Sensores
                              where y.ID.Contains("12V")
                              select y).FirstOrDefault()?.ValoresLeituras?.FirstOrDefault((SensorValoresLeituraModel z) => z.funcao == FuncoesPinout.Corrente)?.atual?.valor)).GetValueOrDefault();
            }

            /// <summary>
            /// Voltage of the first sensor whose ID contains "24V", or 0 if absent.
            /// </summary>
            internal double Tensao24V(SensoriamentoMensagemJsonModel x)
            {
                return ((double?)(dynamic)((x?.Sensores == null) ? null : (from y in x.Sensores
                              where y.ID.Contains("24V")
                              select y).FirstOrDefault()?.ValoresLeituras?.FirstOrDefault((SensorValoresLeituraModel z) => z.funcao == FuncoesPinout.Tensao)?.atual?.valor)).GetValueOrDefault();
            }

            /// <summary>
            /// Current of the first sensor whose ID contains "24V", or 0 if absent.
            /// </summary>
            internal double Corrente24V(SensoriamentoMensagemJsonModel x)
            {
                return ((double?)(dynamic)((x?.Sensores == null) ? null : (from y in x.Sensores
                              where y.ID.Contains("24V")
                              select y).FirstOrDefault()?.ValoresLeituras?.FirstOrDefault((SensorValoresLeituraModel z) => z.funcao == FuncoesPinout.Corrente)?.atual?.valor)).GetValueOrDefault();
            }

            /// <summary>
            /// Voltage of the first sensor whose ID contains "36V". An ID such as "3V" does not
            /// contain "36V", so the two rails' searches stay apart.
            /// </summary>
            internal double Tensao36V(SensoriamentoMensagemJsonModel x)
            {
                return ((double?)(dynamic)((x?.Sensores == null) ? null : (from y in x.Sensores
                              where y.ID.Contains("36V")
                              select y).FirstOrDefault()?.ValoresLeituras?.FirstOrDefault((SensorValoresLeituraModel z) => z.funcao == FuncoesPinout.Tensao)?.atual?.valor)).GetValueOrDefault();
            }

            /// <summary>
            /// Current of the first sensor whose ID contains "36V", or 0 when any step of the chain
            /// is missing.
            /// </summary>
            internal double Corrente36V(SensoriamentoMensagemJsonModel x)
            {
                return ((double?)(dynamic)((x?.Sensores == null) ? null : (from y in x.Sensores
                              where y.ID.Contains("36V")
                              select y).FirstOrDefault()?.ValoresLeituras?.FirstOrDefault((SensorValoresLeituraModel z) => z.funcao == FuncoesPinout.Corrente)?.atual?.valor)).GetValueOrDefault();
            }
        }
    }
}
