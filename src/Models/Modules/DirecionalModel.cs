using LanveVio.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using static LanveVio.Models.Enums;

namespace LanveVio.Models.Modules
{
    /// <summary>
    /// One steering motor, addressed by its Tx and Rx bytes. It turns mode and direction into an
    /// absolute-angle target and finds its zero from the IN1 magnetic input.
    /// </summary>
    public class DirecionalModel
    {
        public string ID { get; set; } = Enums.T_Code.Dir.ToString();
        public byte _EnderecoCAN_Tx { get; set; }
        public byte _EnderecoCAN_Rx { get; set; }
        /// <summary>
        /// This is looked up on every read by matching the Tx address. When no module matches, it
        /// yields an empty string, and SentidoReal then takes its else branch.
        /// </summary>
        public string Mod_ID { get => Variaveis.OperacaoEmAndamento.DispMvd?.Dados?.Modulos?.FirstOrDefault(x => x.DirMotor._EnderecoCAN_Tx == _EnderecoCAN_Tx)?.Modulo_ID ?? ""; }

        public int Velocidade
        {
            // VelocidadeMP is treated as a percentage of Velocidade_Max. For example, 50 with a
            // maximum of 600 gives 300; with no control object the speed is 0.
            get => Convert.ToInt32((Variaveis.OperacaoEmAndamento.Controle?.VelocidadeMP ?? 0) / 100.0 * Velocidade_Max);
        }
        public Enums.Sentido Sentido
        {
            get { return Angulo > 0 ? Enums.Sentido.Horario : Angulo < 0 ? Enums.Sentido.Antihorario : Enums.Sentido.Parado; }
        }
        public Enums.Sentido SentidoReal
        {
            get
            {
                // Matriz Pinout Genérica
                // Caso ponha no pinout apenas 1 motor direcional, a leitura pode estar invertida pois o modulo base é o traseiro.
                // Como todo o código foi feito pensando que o base seria o dianteiro(como os originais sempre foram os dianteiros) acaba invertendo os sentidos
                // Atuador Dir Dianteiro Esquerdo = IN1 - alvo - Horário(Se olhar pelo laser, senti reverso pra ver a borda), IN2 - alvo - Anti-Horário
                // Atuador Dir Dianteiro Direito = IN1 - alvo - Anti Horário, IN2 - alvo - Horário
                // Atuador Dir Traseiro Esquerdo = IN1 - origem - Horário, IN2 - origem - Anti-Horário
                // Atuador Dir Traseiro Direito = IN1 - origem - Anti-Horário, IN2 - origem - Horário

                // Código foi escrito inicialmente supondo que IN1-Atuado retorna TRUE quando atuado, mas por questões de pinout foi invertido

                if (Mod_ID == "EF" || Mod_ID == "DT")
                {
                    // Foi feito pensando nos dianteiros como em LanveVio V1, inverte caso seja um traseiro
                    return IN1_Atuado ? Enums.Sentido.Antihorario : Enums.Sentido.Horario;
                }
                else
                {
                    // Caso Dir Traseiro, na matriz genérica não identificamos como T na string, apenas E ou D
                    return IN1_Atuado ? Enums.Sentido.Horario : Enums.Sentido.Antihorario;
                }
            }
        }
        public double Angulo { get => Leitura?.AnguloPulsos ?? 0; }
        public double RPM { get => Leitura?.RPM?.valor ?? 0; }
        public bool IN1_Atuado
        {
            // External Encoder Zero- Pin 11 on the expansion plug
            get
            {
                var status = Leitura?.Entradas?[0];
                // The input is active low. A missing reading becomes false and is then negated, so
                // IN1 reads as actuated whenever there is no data.
                return !(status ?? false);
            }
        }
        public bool IN2_Atuado
        {
            // External Encoder Zero- Pin 12 on the expansion plug
            get
            {
                var status = Leitura?.Entradas?[1];
                return !(status ?? false);
            }
        }
        public DateTime UltimoReferenciamento { get; set; } // Guarda a ultima vez que o munhao foi referenciado

        private MKS057DModel? _leitura = null;
        public bool Inicializado { get => Leitura?.Iniciado ?? false; } // Verifica se a leitura é valida ou não(Veiculo ligado ou desligado, por exemplo, que sem alimentaçao nao responde ao radar)
        public MKS057DModel? Leitura
        {
            // Each read queries the service again, under the lock its writer takes, and overwrites
            // _leitura, so a value assigned through the setter lasts only until the next read.
            get { lock (MKS057DCanService.DadosLeitura) { return _leitura = MKS057DCanService.DadosLeitura?.FirstOrDefault(x => x.EnderecoTx == _EnderecoCAN_Tx); } }
            set => _leitura = value;
        }    // Guarda a leitura do módulo



        public bool RetornandoAzero
        {
            // Verifica se não esta na origem, e se a ultima direção foi Parado - Retorno a zero está acontecendo
            get
            {
                // Angulo atual diferente de 0, e ultima Direcao é Parado, quer dizer que não passou na origem ainda.
                return !((Angulo).ValorEstaEntre(0, 1)) && UltimaDirecao == Enums.Direcao.Parado;
            }
        }
        public bool EmMovimento { get => RPM != 0; }         // Verifica se o motor está em movimento
        public bool AtingiuAnguloSP
        {
            // Verifica se o angulo atual está dentro da margem do angulo de SP
            // Não leva em consideração se a direcao não estiver acionada, pois nesse caso não esta lidando com um angulo especifico
            get
            {
                // When the motor is not commanded, the target it is checked against is 0.
                var valor = Comandar ? Angulo_SP : 0;
                return Angulo.ValorEstaEntre(valor, 1);
            }
        }
        public bool PosicaoTipoMovimentoConcluido(Direcao DirecaoAtual)
        {
            // Confere se a direcional esta no movimento certo com base no tipo de movimento selecionado na interface
            var TipoMovimento = Variaveis.OperacaoEmAndamento.Controle.TipoMovimento;

            switch (TipoMovimento)
            {
                case TipoMovimentoDirecional.RotacionarNoEixo:
                case TipoMovimentoDirecional.MovimentoLateral:
                    {
                        // A stopped direction targets 0. Otherwise the fixed angle for the mode is
                        // used.
                        int angulo = DirecaoAtual != Direcao.Parado ? VariaveisEquipamento.AnguloMovimento[TipoMovimento] : 0;

                        bool _comparacao = angulo == Angulo;
                        if (!_comparacao)
                        {
                            if (angulo != 0)
                            {
                                // Overshooting counts as reached, in the direction of the sign. A
                                // target of 90 is met at 95, and a target of -90 is met at -95.
                                if (angulo > 0) _comparacao = Angulo >= angulo;
                                else _comparacao = Angulo <= angulo;
                            }
                        }

                        // A motor that is not commanded is always reported as complete.
                        return !Comandar || _comparacao;
                    }

                default:
                    // Other modes need the angle to lie within 1 of Angulo_SP.
                    return !Comandar || Angulo.ValorEstaEntre(Angulo_SP, 1);
            }
        }

        public Dictionary<TipoMovimentoDirecional, ConfiguracaoSentidoMotor> ConfigSentidos { get; set; }

        public List<FuncoesPinout> Funcoes { get; set; } // Guarda a lista de funçoes que a direcional pode exercer

        /// <summary>
        /// Mod_ID is the two-letter module code. Codes containing "E" get Horario for Direita in
        /// most modes, while only "EF" and "DT" do so in the diagonal and lateral modes.
        /// </summary>
        public static DirecionalModel CarregarParametrosIniciais(string Mod_ID, byte _EnderecoTx, byte _EnderecoRx)
        {
            // ModID -> Modulo na base de 2 digitos, ex: ED, DT, EF
            return new DirecionalModel
            {
                ID = Enums.T_Code.Dir.ToString(),
                _EnderecoCAN_Tx = _EnderecoTx,
                _EnderecoCAN_Rx = _EnderecoRx,
                Funcoes = [FuncoesPinout.PUL, FuncoesPinout.DIR, FuncoesPinout.ENA, FuncoesPinout.EncoderAbsoluto],
                ConfigSentidos = new Dictionary<TipoMovimentoDirecional, ConfiguracaoSentidoMotor> {
                    {
                        TipoMovimentoDirecional.RodasDianteiras, new ConfiguracaoSentidoMotor
                        {
                            // Se o modulo base estiver na frente, e o modulo em uso for Dianteiro (ED ou DT), o sentido direito dele será o mesmo do base (1).
                            // Se o modulo em uso for traseiro, e o modulo base estiver na frente, o sentido direito será o contrário (2).
                            Direita = Mod_ID.Contains("E") ? Enums.Sentido.Horario : Enums.Sentido.Antihorario,
                            Esquerda = Mod_ID.Contains("E") ? Enums.Sentido.Antihorario : Enums.Sentido.Horario,
                            Frente = Enums.Sentido.Parado,
                            Tras = Enums.Sentido.Parado
                        }
                    },
                    {
                        TipoMovimentoDirecional.RodasTraseiras, new ConfiguracaoSentidoMotor
                        {
                            // Se o modulo base estiver na frente, e o modulo em uso for Dianteiro (ED ou DT), o sentido direito dele será o mesmo do base (1).
                            // Se o modulo em uso for traseiro, e o modulo base estiver na frente, o sentido direito será o contrário (2).
                            Direita = Mod_ID.Contains("E") ? Enums.Sentido.Horario : Enums.Sentido.Antihorario,
                            Esquerda = Mod_ID.Contains("E") ? Enums.Sentido.Antihorario : Enums.Sentido.Horario,
                            Frente = Enums.Sentido.Parado,
                            Tras = Enums.Sentido.Parado
                        }
                    },
                    {
                        TipoMovimentoDirecional.MovimentoDiagonal, new ConfiguracaoSentidoMotor
                        {
                            // Se o modulo base estiver na frente, e o modulo em uso for Dianteiro alvo (ED ou DT), o sentido direito dele será o contrario do base (1).
                            // Se o modulo em uso for traseiro origem, e o modulo base estiver na frente, o sentido direito será o mesmo (2).
                            Direita = Mod_ID == "EF" || Mod_ID == "DT" ? Enums.Sentido.Horario : Enums.Sentido.Antihorario,
                            Esquerda = Mod_ID == "EF" || Mod_ID == "DT" ? Enums.Sentido.Antihorario : Enums.Sentido.Horario,
                            Frente = Enums.Sentido.Parado,
                            Tras = Enums.Sentido.Parado
                        }
                    },
                    {
                        TipoMovimentoDirecional.MovimentoArco, new ConfiguracaoSentidoMotor
                        {
                            // Se o modulo base estiver na frente, e o modulo em uso for Dianteiro (ED ou DT), o sentido Direita e Esquerda dele será o mesmo do base (1).
                            // Se o modulo em uso for traseiro, e o modulo base estiver na frente, o sentido será o contrário (2).
                            Direita = Mod_ID.Contains("E") ? Enums.Sentido.Horario : Enums.Sentido.Antihorario,
                            Esquerda = Mod_ID.Contains("E") ? Enums.Sentido.Antihorario : Enums.Sentido.Horario,
                            Frente = Enums.Sentido.Parado,
                            Tras = Enums.Sentido.Parado
                        }
                    },
                    {
                        TipoMovimentoDirecional.RotacionarNoEixo, new ConfiguracaoSentidoMotor
                        {
                            // Sentido direito sempre Horario para Rotacionar no eixo
                            Direita = Enums.Sentido.Horario,
                            Esquerda = Enums.Sentido.Horario,
                            Frente = Enums.Sentido.Parado,
                            Tras = Enums.Sentido.Parado
                        }
                    },
                    {
                        TipoMovimentoDirecional.MovimentoLateral, new ConfiguracaoSentidoMotor
                        {
                            // Se o modulo base estiver na frente,e o modulo em uso seja Dianteiro alvo(ED ou DT), o sentido direito dele será o contrário do base (1).
                            // Se o modulo em uso for traseiro, e o modulo base estiver na frente, o sentido será o mesmo (2).
                            Direita = Mod_ID == "EF" || Mod_ID == "DT" ? Enums.Sentido.Horario : Enums.Sentido.Antihorario,
                            Esquerda = Mod_ID == "EF" || Mod_ID == "DT" ? Enums.Sentido.Antihorario : Enums.Sentido.Horario,
                            Frente = Enums.Sentido.Parado,
                            Tras = Enums.Sentido.Parado
                        }
                    },
                    {
                        TipoMovimentoDirecional.Diagnostico, new ConfiguracaoSentidoMotor
                        {
                            Direita = Enums.Sentido.Horario,
                            Esquerda = Enums.Sentido.Antihorario,
                            Frente = Enums.Sentido.Parado,
                            Tras = Enums.Sentido.Parado
                        }
                    }
                }
            };

        }

        public void EnviarComandoControle(Enums.Direcao Direcao)
        {
            bool Simulador = Variaveis.OperacaoEmAndamento.Simulando;

            // Caso esteja comandando, mesmo zerado, ou sem comandar mas ainda não atingiu o SP, envia dados
            if (Inicializado && (Comandar || !AtingiuAnguloSP) || Simulador)
            {
                // Define sentido com base se é pra esquerda ou pra direita
                // Executa controle apenas se não estiver comandando, ou o angulo SP não for igual ao angulo atual
                var controle = Variaveis.OperacaoEmAndamento.Controle;
                var anguloTipoMovimento = VariaveisEquipamento.AnguloMovimento[controle.TipoMovimento];

                if (!Comandar)
                {
                    Sentido_SP = Sentido.Parado;
                }
                else if (Direcao == Direcao.Direita)
                {
                    Sentido_SP = ConfigSentidos[controle.TipoMovimento].Direita;
                }
                else if (Direcao == Direcao.Esquerda)
                {
                    Sentido_SP = ConfigSentidos[controle.TipoMovimento].Esquerda;
                }
                else
                {
                    Sentido_SP = Sentido.Parado;
                }

                // This is overwritten with Parado below whenever the resulting sense is Parado.
                UltimaDirecao = Direcao;

                if (Sentido_SP == Enums.Sentido.Parado)
                {
                    // Caso Sentido_SP seja parado, define SP como 0 e Última Direção como Parado
                    Angulo_SP = 0;
                    UltimaDirecao = Enums.Direcao.Parado;
                }
                else if (anguloTipoMovimento != -1)
                {
                    // Caso obtenha um ângulo no dicionario de tipo de anguloTipoMovimento, usa ele como parametro
                    Angulo_SP = anguloTipoMovimento;
                }
                else
                {
                    // Caso angulo None, usa o angulo no controle
                    Angulo_SP = controle.Angulo;
                }

                // The simulation receives the target before its sign is applied.
                if(Comandar)
                {
                    // Atualiza os dados da simulação
                    Variaveis.OperacaoEmAndamento.SimulacaoAnguloControle = Angulo_SP;
                }
                

                int Inversao = Sentido_SP == Enums.Sentido.Antihorario ? -1 : 1;
                // Only the sense sets the sign. For example, a target of 30 with Antihorario
                // becomes -30, and -30 with Horario becomes 30.
                Angulo_SP = Math.Abs(Angulo_SP) * Inversao; // Multiplica o angulo por +1(sentido horario) ou -1(sentido antihorario)

                if (Simulador)
                {
                    // Se estiver simulando, não precisa enviar comando
                    return;
                }

                // The command is sent on every call while the conditions hold, not only when the
                // target changes.
                MKS057DCanService.Movimento(_EnderecoCAN_Tx, _EnderecoCAN_Rx, Angulo_SP, Velocidade, Sentido_SP, ModosControle.AnguloAbsoluto);
                UltimoComandoEnviado = DateTime.Now;
            }
        }

        /// <summary>
        /// Zeroes the motor, turns until IN1 changes (entry), reverses until IN1 returns (exit),
        /// then moves to the compensated centre and zeroes there.
        /// </summary>
        public async Task ReferenciaMotor()
        {
            // Devolve a barra ao ponto zero, depois passa pelo ponto de referenciamento e mapeia os pontos de entrada e saída de cada sensor de movimento
            Referenciando = true;

            // Delay para dar tempo do strap fisico ler a informação de IN1
            await Task.Delay(1000);

            Referenciado = false;
            await SetZero();

            bool Sucesso = false;
            // The reference state is taken after the first zero, and each edge is judged against
            // it.
            bool EstadoInicial = IN1_Atuado;

            // 9999 marks an edge not yet found. A real edge exactly at 9999 would therefore be
            // missed.
            double AnguloEntrada = 9999;
            double AnguloSaida = 9999;
            var verificacoesAngulo = 0;
            var anguloAnterior = 0d;

            // After two minutes the loop stops. Referenciado then stays false, but
            // UltimoReferenciamento is still updated.
            DateTime TimeoutGeral = DateTime.Now.AddMinutes(2);
            var _sentido = SentidoReal == Sentido.Horario ? Sentido.Antihorario : Sentido.Horario; // Verifica qual o sentido real da direcional, e salva o sentido contrario
            // The target is a full turn, +360 or -360, so the magnet is passed within one
            // revolution.
            double _anguloSP = 360 * (_sentido == Sentido.Antihorario ? -1 : 1);                    // Verifica se o sentido do angulo de SP, e salva o angulo positivo(Horario) ou angulo negativo(Antihorario)

            double _anguloSpAnterior = 0;
            while (!Sucesso && TimeoutGeral > DateTime.Now)
            {
                int VelocidadeGiro = DefineVelocidadeReferenciamento();

                // Verifica se o angulo de SP mudou, para atualizar o angulo de destino
                // Executa a cada momento caso a verificação seja feita, mas o angulo esteja travado,(possível bloqueio físico)
                if (_anguloSP != _anguloSpAnterior || (verificacoesAngulo > 5) && (Angulo == anguloAnterior))
                {
                    MKS057DCanService.Movimento(_EnderecoCAN_Tx, _EnderecoCAN_Rx, _anguloSP, VelocidadeGiro, _sentido, ModosControle.AnguloAbsoluto);

                    _anguloSpAnterior = _anguloSP;
                    verificacoesAngulo = 0;
                }

                // Se mudar o estado não "referenciado" do IN1, então esta no ponto de entrada do ímã
                if (IN1_Atuado != EstadoInicial && AnguloEntrada == 9999)
                {
                    AnguloEntrada = Leitura.AnguloEstimado(); // Angulo Entrada em steps do motor
                    Console.WriteLine($"[DIR {Mod_ID}] - Angulo de Entrada Definido: {AnguloEntrada} (Leitura: {Angulo})");
                    // Reconfigura o sentido para sair do ímã
                    _sentido = _sentido == Sentido.Horario ? Sentido.Antihorario : Sentido.Horario;
                    // The sign of the target is flipped together with the sense, so the motor
                    // heads back across the magnet.
                    _anguloSP *= -1;
                    Console.WriteLine($"[DIR {Mod_ID}] - Invertendo Sentido de Giro para {_sentido.ToString()}");
                }

                // Caso esteja no estado contrário da leitura inicial e o ângulo da entrada já havia sido alcançado, determina como o ângulo de saída
                if (IN1_Atuado == EstadoInicial && AnguloEntrada != 9999 && AnguloSaida == 9999)
                {
                    AnguloSaida = Leitura.AnguloEstimado(); // Angulo Saida em steps do motor
                    Console.WriteLine($"[DIR {Mod_ID}] - Angulo de Saída Definido: {AnguloSaida} (Leitura: {Angulo})");

                    // Reconfigura o sentido para voltar ao centro do ímã
                    _sentido = _sentido == Sentido.Horario ? Sentido.Antihorario : Sentido.Horario;
                    Console.WriteLine($"[DIR {Mod_ID}] - Invertendo Sentido de Giro para {_sentido.ToString()}");

                    // Calcula o meio para parar no ângulo de comparação
                    _anguloSP = CalcularCentroCompensado(AnguloEntrada, AnguloSaida, FolgaMecanica, _sentido);
                }

                verificacoesAngulo++;
                anguloAnterior = Angulo;

                // Success needs both edges and the estimated angle within 0.5 of the centre. The
                // motor is then zeroed at that point.
                Sucesso = AnguloEntrada != 9999 && AnguloSaida != 9999 && Leitura.AnguloEstimado().ValorEstaEntre(_anguloSP, 0.5);
                if (Sucesso)
                {
                    await SetZero();
                    Console.WriteLine($"[DIR {Mod_ID}] - Referenciamento Concluído!");
                    Referenciado = true;
                }

                // Aguarda a próxima leitura do sensor de posição
                var Inicio = DateTime.Now;
                // Waits for a reading newer than Inicio, so every pass evaluates fresh data.
                await FuncoesGlobais.AguardarCondicaoAsync(
                        () => MKS057DCanService.DadosLeitura.Any(x =>
                                x.EnderecoRx == _EnderecoCAN_Rx
                                && x.UltimoComandoRecebido > Inicio),
                        500, 100
                    );
            }
            Referenciando = false;
            UltimoReferenciamento = DateTime.Now;
        }

        private int DefineVelocidadeReferenciamento()
        {
            // Velocidade fixa de referenciamento
            var VelocidadeRef = 10;

            return VelocidadeRef;
        }

        private double CalcularCentroCompensado(double entrada, double saida, double folga, Enums.Sentido sentido)
        {
            // Calcula o centro entre entrada e saída
            double centro = (entrada + saida) / 2;

            // Inverte compensação de acordo com o sentido
            // Realiza calculo para chegar mais perto do angulo de entrada no ima, aproximando a folga da barra.
            double multiplicador = sentido == Enums.Sentido.Horario ? -1 : 1;
            // For example, entry 100, exit 140, slack 4 and Horario give a centre of 120, a
            // compensation of -2, and a stop at 118.
            double compensacao = (folga / 2) * multiplicador;


            // Ajusta o ângulo de parada com a folga
            double anguloParada = centro + compensacao;

            Console.WriteLine($"[DIR {Mod_ID}] - Folga: {FolgaMecanica}, Entrada: {entrada}, Saida: {saida}, Centro: {centro}, Compensacao: {compensacao}, Centro Compensado: {anguloParada}");

            return anguloParada;
        }
        private async Task SetZero()
        {
            // Se o angulo atual já está próximo a 0, para o comando de set zero enviado mais de uma vez
            // Força comando de Zero e confere até que o motor responda
            MKS057DCanService.SetZero(_EnderecoCAN_Tx, _EnderecoCAN_Rx);
            // Sends up to five retries, each after waiting for a newer reading. The loop stops
            // early once the angle lies in the band around 0.
            for (int i = 0; i < 5; i++)
            {
                // Aguarda confirmar a chegada no alvo, caso não chegue, envia os comandos novamente
                var Inicio = DateTime.Now;
                await FuncoesGlobais.AguardarCondicaoAsync(
                        () => MKS057DCanService.DadosLeitura.Any(x =>
                                x.EnderecoRx == _EnderecoCAN_Rx
                                && x.UltimoComandoRecebido > Inicio),
                        500, 100
                );

                // Verifica se atualizou o angulo e, se chegou perto do 0
                if (Angulo.ValorEstaEntre(0, 1))
                {
                    Console.WriteLine($"[DIR {Mod_ID}] - Set Zero");
                    break;
                }

                // After this the move to 0 is sent whether or not the zero was confirmed.
                MKS057DCanService.SetZero(_EnderecoCAN_Tx, _EnderecoCAN_Rx);
            }

            // Após comando de Zero, envia comando de velocidade 0 para interromper eventual movimento
            MKS057DCanService.Movimento(_EnderecoCAN_Tx, _EnderecoCAN_Rx, 0, 10, Enums.Sentido.Parado, ModosControle.AnguloAbsoluto);

            Console.WriteLine($"[DIR {Mod_ID}] - Comando Angulo Zero: {Angulo}");
        }

        public Sentido Sentido_SP { get; set; } = Sentido.Parado;
        public double Angulo_SP { get; set; } = 0;
        public double FolgaMecanica { get; set; } = 0;
        public Direcao UltimaDirecao { get; set; } = Enums.Direcao.Parado; // Guarda aqui a ultima direção selecionada
        public double Velocidade_Max { get; set; } = 600;                  // Velocidade Configurada máxima
        public bool Referenciando { get; set; } = false;
        public bool Referenciado { get; set; } = false;
        /// <summary>
        /// While this is false, EnviarComandoControle only drives the motor back to 0.
        /// </summary>
        public bool Comandar { get; set; } = false;                        // Comandar: Usado quando o operador esta ativando e desativando a barra, para efetivamente enivar ou não os comandos de direção
        public DateTime UltimoComandoEnviado { get; set; } = DateTime.MinValue;   // Armazena o tempo do ultimo comando enviado
    }
}
