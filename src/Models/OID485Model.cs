/*
 * Decodes a motor controller's values from a list of raw register readings. Each typed getter
 * finds its register number by key in OIDRs485Service.Parametros, looks that number up in
 * parametros, and turns the bytes into an int or a float; the measured values are also divided by
 * the reading's Escala. Nothing is cached, so every read repeats both lookups against whatever
 * parametros holds at that moment. parametros must be assigned before any getter except Iniciado
 * is read. Reading Iniciado also clears Configurado once communication goes stale.
 */
using LanveVio.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanveVio.Models
{
    public class OID485Model
    {
        public byte EnderecoTx { get; set; }
        public byte EnderecoRx { get; set; }
        //true se um comando foi recebido nos últimos dez segundos. Caso contrário, desconfigura o motor
        public bool Iniciado {
            // Reading this getter is what resets Configurado. With UltimoComandoRecebido left at
            // its default the result is false, and the comparison uses local time through
            // DateTime.Now.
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
        public OIDModoControle ModoControle
        {
            get
            {
                // First throws when the key is absent from OIDRs485Service.Parametros. A register
                // missing from parametros instead decodes as 0, so the cast yields enum value 0.
                return (OIDModoControle)ConvertByteArrayToInt(GetParametroValue(OIDRs485Service.Parametros.First(x => x.Chave == "ModoControle").Registro));
            }
        }
        public int ControleCorrente
        {
            get
            {
                return ConvertByteArrayToInt(GetParametroValue(OIDRs485Service.Parametros.First(x => x.Chave == "ControleCorrente").Registro));
            }
        }
        public int ControleVelocidade
        {
            get
            {
                return ConvertByteArrayToInt(GetParametroValue(OIDRs485Service.Parametros.First(x => x.Chave == "ControleVelocidade").Registro));
            }
        }
        public int ControleCicloTrabalho
        {
            get
            {
                return ConvertByteArrayToInt(GetParametroValue(OIDRs485Service.Parametros.First(x => x.Chave == "ControleCicloTrabalho").Registro));
            }
        }
        public int ControleCorrenteFreio
        {
            get
            {
                return ConvertByteArrayToInt(GetParametroValue(OIDRs485Service.Parametros.First(x => x.Chave == "ControleCorrenteFreio").Registro));
            }
        }
        public int RampaSubidaVelocidade
        {
            get
            {
                return ConvertByteArrayToInt(GetParametroValue(OIDRs485Service.Parametros.First(x => x.Chave == "RampaSubidaVelocidade").Registro));
            }
        }
        public int RampaDescidaVelocidade
        {
            get
            {
                return ConvertByteArrayToInt(GetParametroValue(OIDRs485Service.Parametros.First(x => x.Chave == "RampaDescidaVelocidade").Registro));
            }
        }
        public int CodigoAlarme
        {
            get
            {
                // Reads the register keyed CodErro. As with the other integer getters, an absent
                // reading returns 0, which cannot be told apart from a real zero.
                return ConvertByteArrayToInt(GetParametroValue(OIDRs485Service.Parametros.First(x => x.Chave == "CodErro").Registro));
            }
        }
        public int Heartbeat
        {
            get
            {
                return ConvertByteArrayToInt(GetParametroValue(OIDRs485Service.Parametros.First(x => x.Chave == "Heartbeat").Registro));
            }
        }
        public double Torque_Max
        {
            get
            {
                // Decoded with the float layout but, unlike the measured values below, not divided
                // by any Escala.
                return ConvertByteArrayToFloat(GetParametroValue(OIDRs485Service.Parametros.First(x => x.Chave == "CorrenteTorqueMaximo").Registro));
            }
        }
        public int ERPM
        {
            get
            {
                // Raw signed value of the VelocidadeAngular register; RPM and Direcao both derive
                // from it.
                return ConvertByteArrayToInt(GetParametroValue(OIDRs485Service.Parametros.First(x => x.Chave == "VelocidadeAngular").Registro));
            }
        }
        public double CorrenteMotor
        {
            get
            {
                // Returns -1 when the register has no reading. Otherwise the decoded value is
                // divided by Escala and made positive: bytes 00 0C 13 88 decode to 12.5, and with
                // Escala 10 give 1.25. A zero Escala yields infinity or NaN rather than an
                // exception.
                OIDParametrosRequisitar temp = parametros.FirstOrDefault(x => x.Registro == OIDRs485Service.Parametros.First(y => y.Chave=="CorrenteMotor").Registro);
                if (temp == null)
                    return -1;
                else
                {
                    var correnteMotor = (ConvertByteArrayToFloat(temp.Valor) / temp.Escala);
                    return Math.Abs(correnteMotor);
                }
            }
        }
        public double CorrenteBarramento
        {
            get
            {
                OIDParametrosRequisitar temp = parametros.FirstOrDefault(x => x.Registro == OIDRs485Service.Parametros.First(y => y.Chave == "CorrenteBarramento").Registro);
                if (temp == null)
                    return -1;
                else
                {
                    var correnteBarramento = (ConvertByteArrayToFloat(temp.Valor) / temp.Escala);
                    return Math.Abs(correnteBarramento);
                }
            }
        }
        public Enums.Sentido Direcao
        {
            get
            {
                // Each comparison reruns the ERPM lookup; a missing reading decodes as 0 and gives
                // Indefinido.
                return ERPM > 0 ? Enums.Sentido.Horario : ERPM < 0 ? Enums.Sentido.Antihorario : Enums.Sentido.Indefinido;
            }
        }
        public double RPM
        {
            get
            {
                // Returns 0 rather than -1 when absent. Otherwise it returns the magnitude of ERPM
                // over the pole count, so ERPM -3000 with 6 poles gives 500.
                OIDParametrosRequisitar temp = parametros.FirstOrDefault(x => x.Registro == OIDRs485Service.Parametros.First(y => y.Chave == "VelocidadeAngular").Registro);
                if (temp == null)
                    return 0;
                else
                {
                    return Math.Abs((double)ERPM / VariaveisEquipamento.NumeroPolosMotor);
                }
            }
        }
        public double Tensao
        {
            get
            {
                OIDParametrosRequisitar temp = parametros.FirstOrDefault(x => x.Registro == OIDRs485Service.Parametros.First(y => y.Chave == "Tensao").Registro);
                if (temp == null)
                    return -1;
                else
                {
                    // Unlike the currents, power and duty cycle, Tensao and Temperatura keep their
                    // sign.
                    return ConvertByteArrayToFloat(temp.Valor) / temp.Escala;
                }
            }
        }
        public double Temperatura
        {
            get
            {
                OIDParametrosRequisitar temp = parametros.FirstOrDefault(x => x.Registro == OIDRs485Service.Parametros.First(y => y.Chave == "Temperatura").Registro);
                if (temp == null)
                    return -1;
                else
                {
                    return ConvertByteArrayToFloat(temp.Valor) / temp.Escala;
                }
            }
        }
        public double Potencia
        {
            get
            {
                OIDParametrosRequisitar temp = parametros.FirstOrDefault(x => x.Registro == OIDRs485Service.Parametros.First(y => y.Chave == "Potencia").Registro);
                if (temp == null)
                    return -1;
                else
                {
                    var potencia = (ConvertByteArrayToFloat(temp.Valor) / temp.Escala);
                    return Math.Abs(potencia);
                }
            }
        }
        public double CicloTrabalho
        {
            get
            {
                OIDParametrosRequisitar temp = parametros.FirstOrDefault(x => x.Registro == OIDRs485Service.Parametros.First(y => y.Chave == "CicloTrabalho").Registro);
                if (temp == null)
                    return -1;
                else
                {
                    var CicloTrabalho = (ConvertByteArrayToFloat(temp.Valor) / temp.Escala);
                    return Math.Abs(CicloTrabalho);
                }
            }
        }
        public bool Freado
        {
            get
            {
                // Reads ModoControle, and so repeats its lookup, up to twice.
                return ModoControle == OIDModoControle.Freio || ModoControle == OIDModoControle.FreioDeMao;
            }
        }
        /// <summary>
        /// Every getter searches this list linearly by register and takes the first match, so any
        /// later entry with the same register is ignored.
        /// </summary>
        public List<OIDParametrosRequisitar> parametros { get; set; }

        //Converter um array de bytes em um inteiro
        private int ConvertByteArrayToInt(byte[] bytes)
        {
            // Bytes are read high byte first; reversing them gives the little-endian order
            // BitConverter uses on little-endian hosts. Null and any length other than 2 or 4
            // decode as 0, and FF FE gives -2.
            if (bytes == null)
                return 0;
            else if (bytes.Length == 2)
            {
                return BitConverter.ToInt16(bytes.Reverse().ToArray(), 0);
            }
            else if (bytes.Length == 4)
            {
                return BitConverter.ToInt32(bytes.Reverse().ToArray(), 0);
            }

            return 0;
        }

        //Converter um array de bytes em um float
        private static float ConvertByteArrayToFloat(byte[] bytes)
        {
            // A 2-byte value is one signed register; any other length but 4 decodes as 0.
            if (bytes != null && bytes.Length == 2)
                return BitConverter.ToInt16(bytes.Reverse().ToArray(), 0);
            if (bytes == null || bytes.Length != 4)
                return 0;
            // Four bytes are two high-byte-first signed halves: the first is the whole part and
            // the second counts ten-thousandths, so 00 0C 13 88 gives 12 + 5000/10000 = 12.5.
            short valor1 = BitConverter.ToInt16(bytes.Take(2).Reverse().ToArray(), 0);
            short valor2 = BitConverter.ToInt16(bytes.Skip(2).Reverse().ToArray(), 0);

            // A negative second half lowers the result, so 00 01 FF FF gives 1 - 0.0001 = 0.9999.
            return valor1 + (valor2 / 10000.0f);
        }

        //Buscar valor dos parametros pelo registro
        private byte[] GetParametroValue(ushort registro)
        {
            // Returns null when no reading has this register, which both decoders turn into 0.
            OIDParametrosRequisitar temp = parametros.FirstOrDefault(x => x.Registro == registro);
            return temp != null ? temp.Valor : null;
        }
    }
}
