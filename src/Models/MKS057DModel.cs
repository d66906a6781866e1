/*
 * Mirrors the state of an MKS057D driver as decoded readings and hex strings, and keeps a linear
 * estimate of the angle between readings. Each write to AnguloPulsos goes through AtualizarAngulo,
 * which stores the new angle and its time and derives a rate from the change since the previous
 * write. AnguloEstimado extrapolates from the last reading with that rate. When StatusMovimento
 * becomes Complete, the estimate snaps to AnguloSP and stops moving.
 */
using LanveVio.Services;
using System;
using System.Collections.Generic;
using static LanveVio.Models.Enums;

namespace LanveVio.Models
{
    public class MKS057DModel
    {
        public byte EnderecoTx { get; set; }
        public byte EnderecoRx { get; set; }
        public CanCommandFreqModel<int> RPM { get; set; } = new CanCommandFreqModel<int>();
        /// <summary>
        /// True only while the last received command is less than 10 seconds old; with
        /// UltimoComandoRecebido left at its default DateTime.MinValue it stays false.
        /// </summary>
        public bool Iniciado { get { return UltimoComandoRecebido.AddSeconds(10) > DateTime.Now; } }
        public DateTime UltimoComandoRecebido { get; set; }
        public double ErroCarregado { get; set; }
        public string ErroCarregado_Hex { get; set; }
        public double ErroAcumulado { get; set; }
        public string ErroAcumulado_Hex { get; set; }
        public string RPM_Hex { get; set; }

        // Propriedade pública que a UI usa
        // Ao setar, acionamos o interpolador para garantir a transição diferencial
        private double _anguloPulsos;
        public double AnguloPulsos
        {
            get => _anguloPulsos;
            set
            {
                // The field is stored before the rate update, and every set reruns it even with an
                // unchanged value, so a repeated equal reading drives the estimated rate to zero.
                _anguloPulsos = value; 
                AtualizarAngulo(_anguloPulsos);
            }
        }
        public string NumeroPulsos_Hex { get; set; }
        public int NumeroPulsosAbsoluto { get; set; }
        public double AnguloPulsosAbsoluto { get; set; }
        public int NumeroPulsosRelativo { get; set; }
        public double AnguloPulsosRelativo { get; set; }
        public double ErroAngulo { get; set; }
        public string ErroAngulo_Hex { get; set; }
        public Estado StatusDriver { get; set; }

        public double AnguloSP { get; set; } = 0;

        // --- VARIÁVEIS PARA INTERPOLAÇÃO ---
        private double AnguloAtual { get; set; } = 0;
        private double AnguloAnterior { get; set; } = 0;
        private DateTime MomentoUltimaLeitura { get; set; } = DateTime.MinValue;
        private double VelocidadeEstimada { get; set; } = 0; // Graus por milissegundo
        public StatusComando StatusModoLimiteZero { get; set; }
        public Estado StatusTravaMotor { get; set; }
        public StatusComando StatusBloqueioMotor { get; set; }
        public StatusComando StatusMovimentoMotor { get; set; }
        public Sentido Sentido { get; set; }
        public double Velocidade { get; set; }
        public double Aceleracao { get; set; }
        public string Mensagem { get; set; }
        public string HV { get; set; }
        public string FV { get; set; }
        public List<bool> Entradas { get; set; }
        public List<bool> Saidas { get; set; }
        
        public CanCommandFreqModel<int> NumeroPulsos { get; set; } = new CanCommandFreqModel<int>();
        public CanCommandFreqModel<bool> EntradaIN1 { get; set; } = new CanCommandFreqModel<bool>();

        // Atualiza o motor do cálculo dinâmico baseado em tempo passado
        private void AtualizarAngulo(double novoAngulo)
        {
            DateTime agora = DateTime.Now;
            double delta = novoAngulo - AnguloAtual;
            // On the first reading MomentoUltimaLeitura is still DateTime.MinValue, so the elapsed
            // time is enormous and the first rate comes out close to zero.
            double msPassados = (agora - MomentoUltimaLeitura).TotalMilliseconds;

            // When two readings share a clock tick the previous rate is kept instead of dividing
            // by zero; otherwise, for example, a move from 10 to 30 read 40 ms apart gives 20 / 40
            // = 0.5 per millisecond.
            if (msPassados > 0)
            {
                VelocidadeEstimada = delta / msPassados;
            }

            AnguloAnterior = AnguloAtual;
            AnguloAtual = novoAngulo;
            MomentoUltimaLeitura = agora;
        }

        // Requisição da estimativa neste exato momento por outro sistema
        public double AnguloEstimado()
        {
            DateTime agora = DateTime.Now;
            double msDecorridos = (agora - MomentoUltimaLeitura).TotalMilliseconds;
            // With AnguloAtual 30, rate 0.5 and 10 ms elapsed, the estimate is 35; it keeps
            // growing for as long as no new reading arrives, and each call also writes the
            // calculation to the console.
            double anguloEstimado = AnguloAtual + (VelocidadeEstimada * msDecorridos);
            Console.WriteLine($"[Estimativa] {AnguloAtual:F2}° + ({VelocidadeEstimada:F4} * {msDecorridos:F0}ms) = {anguloEstimado:F2}°");
            return anguloEstimado;
        }

        /// <summary>
        /// Only the Complete status touches the estimator; any other status is just stored.
        /// </summary>
        public MksMovimentStatus StatusMovimento
        {
            get => _statusMovimento;
            set
            {
                _statusMovimento = value;
                if (_statusMovimento == MksMovimentStatus.Complete)
                {
                    // The first call moves the angle to the setpoint; the second refreshes the
                    // reading time, and the velocity is then set to zero so the estimate
                    // stops drifting.
                    AtualizarAngulo(AnguloSP);
                    AtualizarAngulo(AnguloSP);
                    VelocidadeEstimada = 0;
                }
            }
        }
        private MksMovimentStatus _statusMovimento;
    }
}
