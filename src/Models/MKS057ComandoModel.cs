/*
 * Holds one command for an MKS057 motor driver: the command byte, register, address, target angle,
 * speed and rotation sense, plus flags a sender can set as the command is sent, fails or is
 * answered. Momento is stamped when the object is built, control mode defaults to absolute angle,
 * and reply waiting is off by default, with a timeout of 1000 and a 4-byte expected reply.
 */
using LanveVio.Services;
using LanveVio.Services.Operadores;
using System;

namespace LanveVio.Models
{
    public class MKS057ComandoModel
    {
        public bool Get { get; set; }
        public byte Comando { get; set; }
        public DateTime Momento { get; set; } = DateTime.Now;
        public ModosComando ModoComando { get; set; }
        public ModosControle ModoControle { get; set; } = ModosControle.AnguloAbsoluto;
        public byte Registro { get; set; }
        public byte Endereco { get; set; }
        public double Angulo { get; set; }
        public double Velocidade { get; set; }
        public Enums.Sentido _Sentido { get; set; } = Enums.Sentido.Parado;

        public bool AguardaResposta { get; set; } = false;
        public int TimeoutResposta { get; set; } = 1000;
        public int TamanhoResposta { get; set; } = 4;

        public bool Enviado { get; set; } = false;
        public bool ErroEnvio { get; set; } = false;
        public bool Respondido { get; set; } = false;
    }
}
