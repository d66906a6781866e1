/*
 * Describes the pins of several boards and two kinds of expander as PinoutModel records, stores a
 * device's pin map as a JSON file, and packs chosen pins into bytes. Each CarregarPinoutPadrao_*
 * method builds a fresh hard-coded list on every call. CarregarPinout wraps the ESP32_S3 list in a
 * PinoutDataModel as the default. It writes that default to the device's file only when the file
 * is missing, and otherwise returns whatever the file holds. SalvarPinout writes an edited map
 * back with the same Newtonsoft.Json defaults, so the next CarregarPinout returns it.
 * PinoProtocolo then finds, for each requested function, the first pin that has it and emits its
 * bus and number, or an invalid-pin marker when no usable pin is found.
 */
using static LanveVio.Models.Enums;
using LanveVio.Services;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace LanveVio.Models.Modules
{
    /// <summary>
    /// One row of a pin map. It records which controller and bus the pin belongs to, its number
    /// there, a text label, the function assigned to it, whether it is enabled and which component
    /// uses it. The properties are plain and mutable, and they are serialized one by one by
    /// Newtonsoft.Json as part of PinoutDataModel.Pinos.
    /// </summary>
    public class PinoutModel
    {
        public TiposControladores Controlador { get; set; }
        /// <summary>
        /// PinoProtocolo always accepts a CONTROLADOR pin. It accepts an EXPANSOR_GPIO or
        /// EXPANSOR_ADS pin only when the matching flag on the PinoutDataModel is true. When bus
        /// bytes are requested, it also writes this value, cast to byte. The _2 lists leave it at
        /// the enum default, so how those entries are treated depends on which TiposBarramentos
        /// member has the value zero.
        /// </summary>
        public TiposBarramentos Barramento { get; set; }

        /// <summary>
        /// GPIO do ESP/Number no Expansor
        /// </summary>
        public int Pino { get; set; }
        /// <summary>
        /// The contents vary by list. In the _2 lists it is a signal name such as GPIO4, GND_1 or
        /// RX. In the S3 and Wrover lists it is a number written as text. In the expander lists it
        /// is a port bit such as A0 or B7.
        /// </summary>
        public string Descricao { get; set; }
        /// <summary>
        /// PinoProtocolo matches on this value alone and takes the first entry in list order that
        /// has it. When two entries share a function, the earlier entry wins and the later one is
        /// never reported.
        /// </summary>
        public FuncoesPinout Funcao { get; set; }
        /// <summary>
        /// This is false on entries such as 3V3, 5V and RST. It is also false on some GPIO entries:
        /// GPIO6 to GPIO11 in both Wrover lists, and RX and TX in the _2 lists. No method in this
        /// class reads it, including PinoProtocolo.
        /// </summary>
        public bool Habilitado { get; set; }
        /// <summary>
        /// Every built-in entry starts with an empty string rather than null. A default list
        /// therefore has no component recorded against any pin.
        /// </summary>
        public string ComponenteID { get; set; }

        /// <summary>
        /// Builds a new 44-entry list on each call, so a caller can edit the result without
        /// affecting any other copy. Controlador and Barramento are not set here. Descricao holds
        /// signal names. The entries that are not GPIO (3V3_1, 3V3_2, RST, 5V, GND_1 to GND_4) take
        /// Pino values counting down from 99 to 92. That keeps them clear of the GPIO numbers,
        /// which in this list go no higher than 48.
        /// </summary>
        public static List<PinoutModel> CarregarPinoutPadrao_S3_2()
        {
            // GPIO46, GPIO10 to GPIO14, GPIO20, GPIO39 to GPIO42, GPIO2 and GPIO1 start as
            // Desabilitado but enabled. Most other GPIOs start as NaoConectado. RX and TX are
            // already given to pins 44 and 43, and those two entries are the only ones with those
            // functions.
            List<PinoutModel> pinos = new List<PinoutModel>
            {
                new PinoutModel { ComponenteID="", Pino = 99, Descricao = "3V3_1", Funcao = FuncoesPinout.Desabilitado, Habilitado=false },
                new PinoutModel { ComponenteID="", Pino = 98, Descricao = "3V3_2", Funcao = FuncoesPinout.Desabilitado, Habilitado=false },
                new PinoutModel { ComponenteID="", Pino = 97, Descricao = "RST", Funcao = FuncoesPinout.NaoConectado, Habilitado=false },

                new PinoutModel { ComponenteID="", Pino = 4, Descricao = "GPIO4", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 5, Descricao = "GPIO5", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 6, Descricao = "GPIO6", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 7, Descricao = "GPIO7", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 15, Descricao = "GPIO15", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 16, Descricao = "GPIO16", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 17, Descricao = "GPIO17", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 18, Descricao = "GPIO18", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 8, Descricao = "GPIO8", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 3, Descricao = "GPIO3", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 46, Descricao = "GPIO46", Funcao = FuncoesPinout.Desabilitado, Habilitado=true },

                new PinoutModel { ComponenteID="", Pino = 9, Descricao = "GPIO9", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 10, Descricao = "GPIO10", Funcao = FuncoesPinout.Desabilitado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 11, Descricao = "GPIO11", Funcao = FuncoesPinout.Desabilitado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 12, Descricao = "GPIO12", Funcao = FuncoesPinout.Desabilitado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 13, Descricao = "GPIO13", Funcao = FuncoesPinout.Desabilitado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 14, Descricao = "GPIO14", Funcao = FuncoesPinout.Desabilitado, Habilitado=true },

                new PinoutModel { ComponenteID="", Pino = 96, Descricao = "5V", Funcao = FuncoesPinout.Desabilitado, Habilitado=false },
                new PinoutModel { ComponenteID="", Pino = 95, Descricao = "GND_1", Funcao = FuncoesPinout.Desabilitado, Habilitado=false },
                new PinoutModel { ComponenteID="", Pino = 94, Descricao = "GND_2", Funcao = FuncoesPinout.Desabilitado, Habilitado=false },
                new PinoutModel { ComponenteID="", Pino = 93, Descricao = "GND_3", Funcao = FuncoesPinout.Desabilitado, Habilitado=false },


                new PinoutModel { ComponenteID="", Pino = 19, Descricao = "GPIO19", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 20, Descricao = "GPIO20", Funcao = FuncoesPinout.Desabilitado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 21, Descricao = "GPIO21", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 47, Descricao = "GPIO47", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 48, Descricao = "GPIO48", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 45, Descricao = "GPIO45", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 0, Descricao = "GPIO0", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 35, Descricao = "GPIO35", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 36, Descricao = "GPIO36", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 37, Descricao = "GPIO37", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 38, Descricao = "GPIO38", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 39, Descricao = "GPIO39", Funcao = FuncoesPinout.Desabilitado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 40, Descricao = "GPIO40", Funcao = FuncoesPinout.Desabilitado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 41, Descricao = "GPIO41", Funcao = FuncoesPinout.Desabilitado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 42, Descricao = "GPIO42", Funcao = FuncoesPinout.Desabilitado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 2, Descricao = "GPIO2", Funcao = FuncoesPinout.Desabilitado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 1, Descricao = "GPIO1", Funcao = FuncoesPinout.Desabilitado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 44, Descricao = "RX", Funcao = FuncoesPinout.RX, Habilitado=false },
                new PinoutModel { ComponenteID="", Pino = 43, Descricao = "TX", Funcao = FuncoesPinout.TX, Habilitado=false },

                new PinoutModel { ComponenteID="", Pino = 92, Descricao = "GND_4", Funcao = FuncoesPinout.Desabilitado, Habilitado=false },
                

            };
            return pinos;
        }

        /// <summary>
        /// Builds a new 38-entry list for the Wrover layout, labelled by signal name, with
        /// Controlador and Barramento left at their defaults. The entries that are not GPIO take
        /// Pino values 99 down to 94. GPIO6 to GPIO11 are Desabilitado and not enabled. GPIO22 and
        /// GPIO23 start as Desabilitado but enabled. RX is on pin 3 and TX on pin 1; each is the
        /// only entry with its function, and both are disabled.
        /// </summary>
        public static List<PinoutModel> CarregarPinoutPadrao_Wrover_2()
        {
            // The pin sequence here matches CarregarPinoutPadrao_Wrover exactly, but several
            // Funcao and Habilitado values differ from it. For example, pins 16 and 17 are
            // NaoConectado here, whereas that list makes them RX and TX.
            List<PinoutModel> pinos = new List<PinoutModel>
            {
                new PinoutModel { ComponenteID="", Pino = 99, Descricao = "3V3", Funcao = FuncoesPinout.Desabilitado, Habilitado = false },
                new PinoutModel { ComponenteID="", Pino = 98, Descricao = "EN", Funcao = FuncoesPinout.Desabilitado, Habilitado=false }, 

                new PinoutModel { ComponenteID="", Pino = 36, Descricao = "GPIO36", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
                new PinoutModel { ComponenteID="", Pino = 39, Descricao = "GPIO39", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 34, Descricao = "GPIO34", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 35, Descricao = "GPIO35", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 32, Descricao = "GPIO32", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 33, Descricao = "GPIO33", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 25, Descricao = "GPIO25", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 26, Descricao = "GPIO26", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 27, Descricao = "GPIO27", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 14, Descricao = "GPIO14", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 12, Descricao = "GPIO12", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 97, Descricao = "GND_1", Funcao = FuncoesPinout.Desabilitado, Habilitado = false },

              
                new PinoutModel { ComponenteID="", Pino = 13, Descricao = "GPIO13", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 9, Descricao = "GPIO9", Funcao = FuncoesPinout.Desabilitado, Habilitado=false },
                new PinoutModel { ComponenteID="", Pino = 10, Descricao = "GPIO10", Funcao = FuncoesPinout.Desabilitado, Habilitado=false },
                new PinoutModel { ComponenteID="", Pino = 11, Descricao = "GPIO11", Funcao = FuncoesPinout.Desabilitado, Habilitado=false },

                new PinoutModel { ComponenteID="", Pino = 96, Descricao = "5V", Funcao = FuncoesPinout.Desabilitado, Habilitado = false },
                new PinoutModel { ComponenteID="", Pino = 6, Descricao = "GPIO6", Funcao = FuncoesPinout.Desabilitado, Habilitado=false },
                new PinoutModel { ComponenteID="", Pino = 7, Descricao = "GPIO7", Funcao = FuncoesPinout.Desabilitado, Habilitado=false },
                new PinoutModel { ComponenteID="", Pino = 8, Descricao = "GPIO8", Funcao = FuncoesPinout.Desabilitado, Habilitado=false },

                new PinoutModel { ComponenteID="", Pino = 15, Descricao = "GPIO15", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 2, Descricao = "GPIO2", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 0, Descricao = "GPIO0", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 4, Descricao = "GPIO4", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 16, Descricao = "GPIO16", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 17, Descricao = "GPIO17", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },

                new PinoutModel { ComponenteID="", Pino = 5, Descricao = "GPIO5", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },

                new PinoutModel { ComponenteID="", Pino = 18, Descricao = "GPIO18", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 19, Descricao = "GPIO19", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 95, Descricao = "GND_2", Funcao = FuncoesPinout.Desabilitado, Habilitado=false },
                new PinoutModel { ComponenteID="", Pino = 21, Descricao = "GPIO21", Funcao = FuncoesPinout.NaoConectado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 3, Descricao = "RX", Funcao = FuncoesPinout.RX, Habilitado=false },
                new PinoutModel { ComponenteID="", Pino = 1, Descricao = "TX", Funcao = FuncoesPinout.TX, Habilitado=false },
                new PinoutModel { ComponenteID="", Pino = 22, Descricao = "GPIO22", Funcao = FuncoesPinout.Desabilitado, Habilitado=true },
                new PinoutModel { ComponenteID="", Pino = 23, Descricao = "GPIO23", Funcao = FuncoesPinout.Desabilitado, Habilitado=true },

                new PinoutModel { ComponenteID="", Pino = 94, Descricao = "GND_3", Funcao = FuncoesPinout.Desabilitado, Habilitado=true }
               
            };
            return pinos;
        }


        /// <summary>
        /// Gives the same 44 pins as CarregarPinoutPadrao_S3_2, in the same order and with the same
        /// Funcao and Habilitado values. The differences are that every entry is tagged ESP32_S3 on
        /// the CONTROLADOR bus, and Descricao holds the entry's 1-based position as text: the first
        /// entry is "1" and the last, pin 92, is "44". CarregarPinout uses this list as its default
        /// for every device.
        /// </summary>
        public static List<PinoutModel> CarregarPinoutPadrao_S3()
        {
            // Every entry uses the CONTROLADOR bus, so PinoProtocolo accepts any of these pins
            // whatever the expander flags say. For example, a request for RX yields pin 44 and a
            // request for TX yields pin 43.
            List<PinoutModel> pinos = new List<PinoutModel>
            {
              new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 99, ComponenteID = "", Descricao = "1", Funcao = FuncoesPinout.Desabilitado, Habilitado = false },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 98, ComponenteID = "", Descricao = "2", Funcao = FuncoesPinout.Desabilitado, Habilitado = false },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 97, ComponenteID = "", Descricao = "3", Funcao = FuncoesPinout.NaoConectado, Habilitado = false },

new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 4, ComponenteID = "", Descricao = "4", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 5, ComponenteID = "", Descricao = "5", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 6, ComponenteID = "", Descricao = "6", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 7, ComponenteID = "", Descricao = "7", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 15, ComponenteID = "", Descricao = "8", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 16, ComponenteID = "", Descricao = "9", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 17, ComponenteID = "", Descricao = "10", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 18, ComponenteID = "", Descricao = "11", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 8, ComponenteID = "", Descricao = "12", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 3, ComponenteID = "", Descricao = "13", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 46, ComponenteID = "", Descricao = "14", Funcao = FuncoesPinout.Desabilitado, Habilitado = true },

new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 9, ComponenteID = "", Descricao = "15", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 10, ComponenteID = "", Descricao = "16", Funcao = FuncoesPinout.Desabilitado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 11, ComponenteID = "", Descricao = "17", Funcao = FuncoesPinout.Desabilitado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 12, ComponenteID = "", Descricao = "18", Funcao = FuncoesPinout.Desabilitado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 13, ComponenteID = "", Descricao = "19", Funcao = FuncoesPinout.Desabilitado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 14, ComponenteID = "", Descricao = "20", Funcao = FuncoesPinout.Desabilitado, Habilitado = true },

new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 96, ComponenteID = "", Descricao = "21", Funcao = FuncoesPinout.Desabilitado, Habilitado = false },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 95, ComponenteID = "", Descricao = "22", Funcao = FuncoesPinout.Desabilitado, Habilitado = false },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 94, ComponenteID = "", Descricao = "23", Funcao = FuncoesPinout.Desabilitado, Habilitado = false },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 93, ComponenteID = "", Descricao = "24", Funcao = FuncoesPinout.Desabilitado, Habilitado = false },


new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 19, ComponenteID = "", Descricao = "25", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 20, ComponenteID = "", Descricao = "26", Funcao = FuncoesPinout.Desabilitado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 21, ComponenteID = "", Descricao = "27", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 47, ComponenteID = "", Descricao = "28", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 48, ComponenteID = "", Descricao = "29", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 45, ComponenteID = "", Descricao = "30", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 0, ComponenteID = "", Descricao = "31", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 35, ComponenteID = "", Descricao = "32", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 36, ComponenteID = "", Descricao = "33", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 37, ComponenteID = "", Descricao = "34", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 38, ComponenteID = "", Descricao = "35", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 39, ComponenteID = "", Descricao = "36", Funcao = FuncoesPinout.Desabilitado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 40, ComponenteID = "", Descricao = "37", Funcao = FuncoesPinout.Desabilitado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 41, ComponenteID = "", Descricao = "38", Funcao = FuncoesPinout.Desabilitado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 42, ComponenteID = "", Descricao = "39", Funcao = FuncoesPinout.Desabilitado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 2, ComponenteID = "", Descricao = "40", Funcao = FuncoesPinout.Desabilitado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 1, ComponenteID = "", Descricao = "41", Funcao = FuncoesPinout.Desabilitado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 44, ComponenteID = "", Descricao = "42", Funcao = FuncoesPinout.RX, Habilitado = false },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 43, ComponenteID = "", Descricao = "43", Funcao = FuncoesPinout.TX, Habilitado = false },
new PinoutModel { Controlador= TiposControladores.ESP32_S3, Barramento=TiposBarramentos.CONTROLADOR, Pino = 92, ComponenteID = "", Descricao = "44", Funcao = FuncoesPinout.Desabilitado, Habilitado = false }
            };
            return pinos;
        }         

        /// <summary>
        /// Builds 38 entries tagged ESP32_WROVER on the CONTROLADOR bus, in the same pin order as
        /// CarregarPinoutPadrao_Wrover_2. Descricao runs from 1 to 19 and then from 26 to 44, so
        /// after the nineteenth entry the label cannot be computed from the list index. Pins 36, 39
        /// and 0 are not enabled here, while pins 3 and 1 are.
        /// </summary>
        public static List<PinoutModel> CarregarPinoutPadrao_Wrover()
        {
            // This list has two RX entries and two TX entries, and PinoProtocolo's first-match
            // lookup picks the earlier of each. A request for RX therefore resolves to pin 16
            // rather than 3, and a request for TX to pin 17 rather than 1, as long as pins 16 and
            // 17 keep those functions.
            List<PinoutModel> pinos = new List<PinoutModel>
            {
              new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 99, ComponenteID = "", Descricao = "1", Funcao = FuncoesPinout.Desabilitado, Habilitado = false },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 98, ComponenteID = "", Descricao = "2", Funcao = FuncoesPinout.Desabilitado, Habilitado = false },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 36, ComponenteID = "", Descricao = "3", Funcao = FuncoesPinout.NaoConectado, Habilitado = false },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 39, ComponenteID = "", Descricao = "4", Funcao = FuncoesPinout.NaoConectado, Habilitado = false },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 34, ComponenteID = "", Descricao = "5", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 35, ComponenteID = "", Descricao = "6", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 32, ComponenteID = "", Descricao = "7", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 33, ComponenteID = "", Descricao = "8", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 25, ComponenteID = "", Descricao = "9", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 26, ComponenteID = "", Descricao = "10", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 27, ComponenteID = "", Descricao = "11", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 14, ComponenteID = "", Descricao = "12", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 12, ComponenteID = "", Descricao = "13", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 97, ComponenteID = "", Descricao = "14", Funcao = FuncoesPinout.Desabilitado, Habilitado = false },

new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 13, ComponenteID = "", Descricao = "15", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 9, ComponenteID = "", Descricao = "16", Funcao = FuncoesPinout.Desabilitado, Habilitado = false },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 10, ComponenteID = "", Descricao = "17", Funcao = FuncoesPinout.Desabilitado, Habilitado = false },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 11, ComponenteID = "", Descricao = "18", Funcao = FuncoesPinout.Desabilitado, Habilitado = false },


new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 96, ComponenteID = "", Descricao = "19", Funcao = FuncoesPinout.Desabilitado, Habilitado = false },

new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 6, ComponenteID = "", Descricao = "26", Funcao = FuncoesPinout.Desabilitado, Habilitado = false },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 7, ComponenteID = "", Descricao = "27", Funcao = FuncoesPinout.Desabilitado, Habilitado = false },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 8, ComponenteID = "", Descricao = "28", Funcao = FuncoesPinout.Desabilitado, Habilitado = false },


new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 15, ComponenteID = "", Descricao = "29", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 2, ComponenteID = "", Descricao = "30", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 0, ComponenteID = "", Descricao = "31", Funcao = FuncoesPinout.NaoConectado, Habilitado = false },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 4, ComponenteID = "", Descricao = "32", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 16, ComponenteID = "", Descricao = "33", Funcao = FuncoesPinout.RX, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 17, ComponenteID = "", Descricao = "34", Funcao = FuncoesPinout.TX, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 5, ComponenteID = "", Descricao = "35", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 18, ComponenteID = "", Descricao = "36", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 19, ComponenteID = "", Descricao = "37", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 95, ComponenteID = "", Descricao = "38", Funcao = FuncoesPinout.Desabilitado, Habilitado = false },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 21, ComponenteID = "", Descricao = "39", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 3, ComponenteID = "", Descricao = "40", Funcao = FuncoesPinout.RX, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 1, ComponenteID = "", Descricao = "41", Funcao = FuncoesPinout.TX, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 22, ComponenteID = "", Descricao = "42", Funcao = FuncoesPinout.Desabilitado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 23, ComponenteID = "", Descricao = "43", Funcao = FuncoesPinout.Desabilitado, Habilitado = true },
new PinoutModel { Controlador= TiposControladores.ESP32_WROVER,Barramento=TiposBarramentos.CONTROLADOR,Pino = 94, ComponenteID = "", Descricao = "44", Funcao = FuncoesPinout.Desabilitado, Habilitado = false }

            };
            return pinos;
        }

        public static List<PinoutModel> CarregarPinoutPadrao_MCP()
        {
            // All 16 entries are enabled. A0, A1, B5 and B7 start as Desabilitado and the other
            // twelve as NaoConectado.
            List<PinoutModel> pinos = new List<PinoutModel>                 
            {                
                new PinoutModel { Controlador= TiposControladores.TODOS, Barramento= TiposBarramentos.EXPANSOR_GPIO, Pino = 0, ComponenteID = "", Descricao = "A0", Funcao = FuncoesPinout.Desabilitado, Habilitado = true },
                new PinoutModel { Controlador= TiposControladores.TODOS, Barramento= TiposBarramentos.EXPANSOR_GPIO, Pino = 1, ComponenteID = "", Descricao = "A1", Funcao = FuncoesPinout.Desabilitado, Habilitado = true  },
                new PinoutModel { Controlador= TiposControladores.TODOS, Barramento= TiposBarramentos.EXPANSOR_GPIO, Pino = 2, ComponenteID = "", Descricao = "A2", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
                new PinoutModel { Controlador= TiposControladores.TODOS, Barramento= TiposBarramentos.EXPANSOR_GPIO, Pino = 3, ComponenteID = "", Descricao = "A3", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
                new PinoutModel { Controlador= TiposControladores.TODOS, Barramento= TiposBarramentos.EXPANSOR_GPIO, Pino = 4, ComponenteID = "", Descricao = "A4", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
                new PinoutModel { Controlador= TiposControladores.TODOS, Barramento= TiposBarramentos.EXPANSOR_GPIO, Pino = 5, ComponenteID = "", Descricao = "A5", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
                new PinoutModel { Controlador= TiposControladores.TODOS, Barramento= TiposBarramentos.EXPANSOR_GPIO, Pino = 6, ComponenteID = "", Descricao = "A6", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
                new PinoutModel { Controlador= TiposControladores.TODOS, Barramento= TiposBarramentos.EXPANSOR_GPIO, Pino = 7, ComponenteID = "", Descricao = "A7", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },

                new PinoutModel { Controlador= TiposControladores.TODOS, Barramento= TiposBarramentos.EXPANSOR_GPIO, Pino = 8, ComponenteID = "", Descricao = "B0", Funcao = FuncoesPinout.NaoConectado, Habilitado = true  },
                new PinoutModel { Controlador= TiposControladores.TODOS, Barramento= TiposBarramentos.EXPANSOR_GPIO, Pino = 9, ComponenteID = "", Descricao = "B1", Funcao = FuncoesPinout.NaoConectado, Habilitado = true  },
                new PinoutModel { Controlador= TiposControladores.TODOS, Barramento= TiposBarramentos.EXPANSOR_GPIO, Pino = 10, ComponenteID = "", Descricao = "B2", Funcao = FuncoesPinout.NaoConectado, Habilitado = true  },
                new PinoutModel { Controlador= TiposControladores.TODOS, Barramento= TiposBarramentos.EXPANSOR_GPIO, Pino = 11, ComponenteID = "", Descricao = "B3", Funcao = FuncoesPinout.NaoConectado, Habilitado = true  },
                new PinoutModel { Controlador= TiposControladores.TODOS, Barramento= TiposBarramentos.EXPANSOR_GPIO, Pino = 12, ComponenteID = "", Descricao = "B4", Funcao = FuncoesPinout.NaoConectado, Habilitado = true  },
                new PinoutModel { Controlador= TiposControladores.TODOS, Barramento= TiposBarramentos.EXPANSOR_GPIO, Pino = 13, ComponenteID = "", Descricao = "B5", Funcao = FuncoesPinout.Desabilitado, Habilitado = true  },
                new PinoutModel { Controlador= TiposControladores.TODOS, Barramento= TiposBarramentos.EXPANSOR_GPIO, Pino = 14, ComponenteID = "", Descricao = "B6", Funcao = FuncoesPinout.NaoConectado, Habilitado = true  },
                new PinoutModel { Controlador= TiposControladores.TODOS, Barramento= TiposBarramentos.EXPANSOR_GPIO, Pino = 15, ComponenteID = "", Descricao = "B7", Funcao = FuncoesPinout.Desabilitado, Habilitado = true  }

            };

            return pinos;
        }

        public static List<PinoutModel> CarregarPinoutPadrao_ADS()
        {
            List<PinoutModel> pinos = new List<PinoutModel>
            {
                new PinoutModel { Controlador= TiposControladores.TODOS, Barramento= TiposBarramentos.EXPANSOR_ADS, Pino = 0, ComponenteID = "", Descricao = "A0", Funcao = FuncoesPinout.Desabilitado, Habilitado = true },
                new PinoutModel { Controlador= TiposControladores.TODOS, Barramento= TiposBarramentos.EXPANSOR_ADS, Pino = 1, ComponenteID = "", Descricao = "A1", Funcao = FuncoesPinout.Desabilitado, Habilitado = true  },
                new PinoutModel { Controlador= TiposControladores.TODOS, Barramento= TiposBarramentos.EXPANSOR_ADS, Pino = 2, ComponenteID = "", Descricao = "A2", Funcao = FuncoesPinout.NaoConectado, Habilitado = true },
                new PinoutModel { Controlador= TiposControladores.TODOS, Barramento= TiposBarramentos.EXPANSOR_ADS, Pino = 3, ComponenteID = "", Descricao = "A3", Funcao = FuncoesPinout.NaoConectado, Habilitado = true }
            };

            return pinos;
        }


        /// <summary>
        /// Returns the stored pin map for Dispositivo, creating the file on first use. If
        /// VersionamentoService.ArquivoPinout returns null, the method returns the in-memory
        /// default without touching the disk. Otherwise it seeds a missing file with the default
        /// and then reads and deserializes the file. A file that already exists is returned exactly
        /// as stored, even if it was built from another layout. File and JSON errors are not caught
        /// here.
        /// </summary>
        public static PinoutDataModel CarregarPinout(Enums.T_Code Dispositivo)
        {

            // This object is built before the lookup because it serves both as the content of a
            // new file and as the fallback result. It is the S3 list with both expander flags off
            // and an empty EnderecoGPIO, whatever Dispositivo is.
            PinoutDataModel m = new PinoutDataModel
            {
                ExpansorGPIO = false,
                ExpansorADS = false,
                EnderecoGPIO = "",
                Pinos = PinoutModel.CarregarPinoutPadrao_S3()
            };

            var pinagem = VersionamentoService.ArquivoPinout(Dispositivo);

            if (pinagem != null)
            {
                string caminhoPinagem = pinagem.CaminhoCompleto;

                // Seeding only when the file is absent keeps any map saved through SalvarPinout.
                // It also means that changing CarregarPinoutPadrao_S3 has no effect on devices
                // whose file already exists.
                if (!File.Exists(caminhoPinagem))
                {
                    File.WriteAllText(caminhoPinagem, JsonConvert.SerializeObject(m));
                }

                // The file is read back even right after it was written. This way the new-file
                // case and the existing-file case share one path, and the caller gets a freshly
                // deserialized object rather than m itself.
                string old_pinout = File.ReadAllText(caminhoPinagem);

                // Properties found in the JSON are restored onto a new PinoutDataModel. Any
                // property absent from the file keeps its default value after deserialization, so
                // adding a property to the model does not break loading of existing files.
                return JsonConvert.DeserializeObject<PinoutDataModel>(old_pinout);
            }
            else
            {
                // This branch returns the S3 default as it is and never writes it to disk.
                return m;
            }            
        }


        /// <summary>
        /// Serializes the whole map with default JsonConvert settings and overwrites nomeArquivo,
        /// creating the file if it does not exist. CarregarPinout reads with the same defaults, so
        /// passing the CaminhoCompleto it uses for a device makes the next load return this map.
        /// File.WriteAllText does not create missing directories, and write errors reach the
        /// caller.
        /// </summary>
        public static void SalvarPinout(PinoutDataModel newPinout, string nomeArquivo)
        {

            File.WriteAllText(nomeArquivo, JsonConvert.SerializeObject(newPinout));
        }


        /// <summary>
        /// Turns a list of requested functions into a byte array with one slot per entry of
        /// _funcoes, in the same order. Each slot is one byte (pin) or two bytes (bus, then pin),
        /// depending on barramento. With n functions the result is always n or 2n bytes long, so a
        /// reader can find a slot by position alone. Both _pinout and _pinout.Pinos must be
        /// non-null.
        /// </summary>
        public static byte[] PinoProtocolo(PinoutDataModel _pinout, List<FuncoesPinout> _funcoes, bool barramento)
        {
            List<byte> pinos = new List<byte>();
            int fc = 0;

            // Duplicate functions in _funcoes are allowed, and each copy produces the same slot
            // again, because the lookup never removes or marks a matched pin. An empty _funcoes
            // gives an empty array.
            foreach (var funcao in _funcoes)
            {
                // Takes the first entry in list order whose Funcao equals the request. Habilitado
                // and ComponenteID are not checked, and any later entry with the same function is
                // ignored.
                PinoutModel p = _pinout.Pinos.FirstOrDefault(x => x.Funcao == funcao);
                
                // A pin that is found is used only if its bus is reachable: controller pins
                // always, expander pins only when the PinoutDataModel flag for that expander is
                // set. For example, if the entry holding a function has Barramento EXPANSOR_GPIO
                // while ExpansorGPIO is false, that function goes to the else branch and becomes
                // an invalid slot.
                if (p != null && ((p.Barramento == TiposBarramentos.CONTROLADOR) || (p.Barramento == TiposBarramentos.EXPANSOR_GPIO && _pinout.ExpansorGPIO) || (p.Barramento == TiposBarramentos.EXPANSOR_ADS && _pinout.ExpansorADS)))
                {
                    if (barramento)
                    {
                        // The bus byte is the underlying numeric value of the TiposBarramentos
                        // member, cast to byte, so reordering or renumbering that enum changes the
                        // bytes produced here.
                        pinos.Add((byte)p.Barramento);
                    }
                    // The cast keeps only the low 8 bits of Pino. Every value in the default lists
                    // is between 0 and 99, so those values pass through unchanged.
                    pinos.Add((byte)p.Pino);
                }
                else
                {
                    // A function that is missing or unreachable still fills a whole slot, so later
                    // slots keep their positions. For example, with the Wrover default map,
                    // _funcoes = [RX, TX, F] where no entry has F, and barramento true, the result
                    // is [CONTROLADOR, 16, CONTROLADOR, 17, CONTROLADOR, PINO_INVALIDO]: six bytes
                    // for three functions.
                    if (barramento)
                    {
                        // The bus byte of an invalid slot is always CONTROLADOR, even when the
                        // entry found was on an expander bus. The pin byte alone marks the slot as
                        // invalid.
                        pinos.Add((byte)TiposBarramentos.CONTROLADOR);
                    }
                    pinos.Add(PinoutUtils.PINO_INVALIDO);
                }

                fc++;
            }

            // The bytes are copied into a new array, so the caller can keep or change the result
            // without affecting anything else.
            return pinos.ToArray();
        }

    }
    
 }
