/*
 * Flat text record with an id, an operation label and several string fields, plus a string list;
 * every field stays null until assigned.
 */
using System.Collections.Generic;
using static LanveVio.Models.Enums;

namespace LanveVio.Models
{
    public class OperacaoDadosModel
    {
        public string id { get; set; }
        public string operacao { get; set; }
        public string dir { get; set; }
        public string mov { get; set; }
        public string atu { get; set; }
        public string sen { get; set; }
        public string cam_caminho { get; set; }
        public List<string> cam_solo { get; set; }
    }
}
