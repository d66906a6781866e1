/*
 * Holds a motor controller's state as already-typed values rather than raw registers. Direcao, RPM
 * and Freado are derived from stored members, and the measurements are CanCommandFreqModel
 * wrappers read through their valor member. Reading Iniciado clears Configurado when no command
 * has been recorded in the last ten seconds.
 */
using LanveVio.Services;
using System;
using static LanveVio.Services.OIDCanService;

namespace LanveVio.Models
{
    public class OIDModel
    {
        public byte EnderecoTx { get; set; }
        public byte EnderecoRx { get; set; }
        //true se um comando foi recebido nos últimos dez segundos. Caso contrário, desconfigura o motor
        public bool Iniciado {
            get
            {
                bool comunicava = UltimoComandoRecebido.AddSeconds(10) > DateTime.Now;
                if (!comunicava && Configurado)
                {
                    Configurado = false;
                }

                return comunicava;
            } 
        }
        public bool Configurado { get; set; }
        public DateTime UltimoComandoRecebido { get; set; }
        public OIDModoControle ModoControle { get; set; }
        public Enums.Sentido Direcao
        {
            get
            {
                // A zero reading gives Indefinido, a positive one Horario and a negative one
                // Antihorario.
                return ERPM.valor > 0 ? Enums.Sentido.Horario : ERPM.valor < 0 ? Enums.Sentido.Antihorario : Enums.Sentido.Indefinido;
            }
        }
        public double RPM
        {
            get
            {
                // Casting to double avoids integer division, so ERPM.valor 1000 with 6 poles gives
                // 166.67 rather than 166. The sign is dropped here; Direcao reports it.
                return Math.Abs((double)ERPM.valor / VariaveisEquipamento.NumeroPolosMotor);
            }
        }
        public bool Freado
        {
            get
            {
                return ModoControle == OIDModoControle.Freio || ModoControle == OIDModoControle.FreioDeMao;
            }
        }
        public double PosicaoAbsoluta { get; set; }
        public double PosicaoRelativa { get; set; }
        public double ModoCodificador { get; set; }
        public double ErroHistorico { get; set; }
        public double IO_Status { get; set; }
        /// <summary>
        /// Each wrapper is created with the model, so readers like RPM can dereference ERPM at
        /// once. Assigning null through a setter would make them throw.
        /// </summary>
        public CanCommandFreqModel<OidHandler.OidCodigoErro> CodigoAlarme { get; set; } = new CanCommandFreqModel<OidHandler.OidCodigoErro>();
        public CanCommandFreqModel<int> ERPM { get; set; } = new CanCommandFreqModel<int>();
        public CanCommandFreqModel<double> CorrenteMotor { get; set; } = new CanCommandFreqModel<double>();
        public CanCommandFreqModel<double> CorrenteBarramento { get; set; } = new CanCommandFreqModel<double>();
        public CanCommandFreqModel<double> Tensao { get; set; } = new CanCommandFreqModel<double>();
        public CanCommandFreqModel<double> Temperatura { get; set; } = new CanCommandFreqModel<double>();
        public CanCommandFreqModel<double> Potencia { get; set; } = new CanCommandFreqModel<double>();
        public CanCommandFreqModel<double> CicloTrabalho { get; set; } = new CanCommandFreqModel<double>();
    }
}
