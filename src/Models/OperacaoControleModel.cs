/*
 * Holds the control state of the running operation: speed and steering setpoints and limits,
 * nozzle states, and the chosen steering controller. The setters of TipoMovimento and
 * PulverizadorAutomatico reach into Variaveis.OperacaoEmAndamento and command its modules, while
 * Clone copies the backing fields directly so it does not trigger those commands.
 * ControladorMPCModel gets a steering command from an external Python script.
 * OperacaoModulosMandatoriosModel.Liberado combines each device's connection with the status its
 * device data reports. The other types only carry data.
 */
using LanveVio.Comum;
using LanveVio.Models.Modules;
using LanveVio.Services;
using OpenTK.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Threading.Tasks;
using LanveVio.Models.Operadores;
using Newtonsoft.Json;

namespace LanveVio.Models
{
	public class OperacaoControleModel
	{
		/// <summary>
		/// RPM_Max and RPM_Min are mapped onto the 0–100 percentage scale against
		/// VariaveisEquipamento.RPM_Max_Roda to give PercentualVelocidadeMax and
		/// PercentualVelocidadeMin.
		/// </summary>
		public int RPM_Max { get; set; } = 100;

		public int RPM_Min { get; set; } = 20;

		private double _angulo_sp = 0;

		private double _velocidade_sp = 0;


		public double Angulo_Max { get; set; } = 30;

		public double Angulo_Min { get; set; } = -30;

		public double Angulo { get; set; }

		/// <summary>
		/// The setpoint is a percentage of the wheel's maximum RPM. For example, with RPM_Max_Roda
		/// 200 and PercentualVelocidadeSP 37.5 the result is 75. Convert.ToInt32 rounds to the
		/// nearest integer, with ties going to the even one.
		/// </summary>
		public int RPM_SP => Convert.ToInt32(VariaveisEquipamento.RPM_Max_Roda * (PercentualVelocidadeSP / 100));

		/// <summary>
		/// Scales the wheel setpoint by VariaveisEquipamento.RelacaoRPM. For example, 75 × 2 gives
		/// 150.
		/// </summary>
		public int RPM_Motor => Convert.ToInt32(RPM_SP * VariaveisEquipamento.RelacaoRPM);

		public double PercentualVelocidadeSP { get; set; }

		/// <summary>
		/// Velocidade mínima em funcçao da RPM minima
		/// </summary>
		public double PercentualVelocidadeMin { get => FuncoesMatematicas.Map(RPM_Min, 0, VariaveisEquipamento.RPM_Max_Roda, 0, 100); }

		/// <summary>
		/// Velocidade Maxima em funcçao da RPM Máxima
		/// </summary>
		public double PercentualVelocidadeMax { get => FuncoesMatematicas.Map(RPM_Max, 0, VariaveisEquipamento.RPM_Max_Roda, 0, 100); }

		public double VelocidadeMP { get; set; } = 50;

		public Enums.Direcao Direcao { get; set; } = Enums.Direcao.Parado;

		public double PercentualInicioPulverizacao { get; set; } = 0.3;

		public List<AtuadorBicoModel> BicosAtuados { get; set; } = new List<AtuadorBicoModel>();

		public int TempoAtuacao { get; set; } = 200;

		public double PressaoLinha { get; set; } = 85;

		public List<OperacaoControleTipoModel> TiposControle { get; set; } = new List<OperacaoControleTipoModel>();
		private Enums.TipoMovimentoDirecional _tipoMovimento;
		/// <summary>
		/// Commands are sent only when the movement device exists and the value actually changes.
		/// Every module keeps its drive motor commanded, and the value chooses which modules also
		/// steer.
		/// </summary>
		public Enums.TipoMovimentoDirecional TipoMovimento
		{
			get => _tipoMovimento;
			set
			{
				// Reads Variaveis.OperacaoEmAndamento without a null check, so an operation must
				// be in progress before this property is set.
				var dispMvd = Variaveis.OperacaoEmAndamento.DispMvd;
				if (dispMvd != null)
				{
					if (value != _tipoMovimento)
					{
						switch (value)
						{
							case Enums.TipoMovimentoDirecional.RodasDianteiras:
								dispMvd.Dados.Modulos.ForEach(x =>
								{
									x.MovMotor.Comandar = true;
									// For front-wheel steering, only modules whose Modulo_ID
									// contains "F" steer. The rear case below works the same way
									// with "T".
									x.DirMotor.Comandar = x.Modulo_ID.Contains("F");
								});
								break;
							case Enums.TipoMovimentoDirecional.RodasTraseiras:
								dispMvd.Dados.Modulos.ForEach(x =>
								{
									x.MovMotor.Comandar = true;
									x.DirMotor.Comandar = x.Modulo_ID.Contains("T");
								});
								break;
							// Any other movement type makes every module steer.
							default:
								dispMvd.Dados.Modulos.ForEach(x =>
								{
									x.MovMotor.Comandar = true;
									x.DirMotor.Comandar = true;
								});
								break;
						}
					}
				}
				// The value is stored even when DispMvd is null. If the same value is set again
				// once the device exists, it is treated as unchanged and no commands are sent.
				_tipoMovimento = value;
			}
		}

		public bool SonarAtivado { get; set; } = true;

		private bool _pulverizadorAutomatico = false;
		public bool MovimentoAutomatico { get; set; }
		/// <summary>
		/// Setting this to false clears ComandoAtuar on the nozzles of
		/// Variaveis.OperacaoEmAndamento.Controle, which may be another instance than this one, and
		/// then pushes an Atu update. Setting it to true only stores the flag.
		/// </summary>
		public bool PulverizadorAutomatico
		{
			get => _pulverizadorAutomatico;
			set
			{
				_pulverizadorAutomatico = value;
				if (!_pulverizadorAutomatico)
				{
					Variaveis.OperacaoEmAndamento.Controle.BicosAtuados.ForEach(bico => bico.ComandoAtuar = false);
					Variaveis.OperacaoEmAndamento.AtualizarDadosControle(true, new List<Enums.T_Code> { Enums.T_Code.Atu });
				}
			}
		}
		public Enums.TiposControladorDirecional TipoControleDirecional { get; set; } = Enums.TiposControladorDirecional.PID;

		public List<MPCSimulacaoModel> SimulacaoMPC { get; set; } = new List<MPCSimulacaoModel>();
		public double Latencia { get; set; }

		public double ErroLateral { get; set; } = 0;
		public Dictionary<string, ManagerWorkerMessageResponseDebugCustoModel> DebugCustoMpc { get; set; } = new Dictionary<string, ManagerWorkerMessageResponseDebugCustoModel>();

		/// <summary>
		/// Clone does not copy PIDdirecional, FiltroVelocidade, ControladorMPC or
		/// MovimentoAutomatico. A copy starts with fresh instances and defaults for these.
		/// </summary>
		public PIDModel PIDdirecional { get; set; } = new PIDModel();

		public KalmanFilter FiltroVelocidade { get; set; } = new KalmanFilter();

		public ControladorMPCModel ControladorMPC { get; set; } = new ControladorMPCModel();

		/// <summary>
		/// Sets _tipoMovimento before TipoMovimento, so the setter sees an unchanged value and
		/// sends no steering commands. BicosAtuados items are cloned one by one, but TiposControle
		/// and SimulacaoMPC get new lists that share the same items. _pulverizadorAutomatico is
		/// copied directly, so the PulverizadorAutomatico setter does not run and no nozzles of
		/// Variaveis.OperacaoEmAndamento are cleared.
		/// </summary>
		public OperacaoControleModel Clone() => new OperacaoControleModel
		{
			Angulo = Angulo,
			Angulo_Max = Angulo_Max,
			Angulo_Min = Angulo_Min,
			BicosAtuados = BicosAtuados.Select(x => x.Clone()).ToList(),
			Direcao = Direcao,
			PercentualInicioPulverizacao = PercentualInicioPulverizacao,
			PercentualVelocidadeSP = PercentualVelocidadeSP,
			_tipoMovimento = this._tipoMovimento,
			PressaoLinha = PressaoLinha,
			RPM_Max = RPM_Max,
			RPM_Min = RPM_Min,
			SonarAtivado = SonarAtivado,
			TempoAtuacao = TempoAtuacao,
			TipoControleDirecional = TipoControleDirecional,
			TipoMovimento = TipoMovimento,
			TiposControle = new List<OperacaoControleTipoModel>(TiposControle),
			VelocidadeMP = VelocidadeMP,
			SimulacaoMPC = new List<MPCSimulacaoModel>(SimulacaoMPC),
			Latencia = this.Latencia,
			ErroLateral = this.ErroLateral,
			DebugCustoMpc = new Dictionary<string, ManagerWorkerMessageResponseDebugCustoModel>(DebugCustoMpc ?? new Dictionary<string, ManagerWorkerMessageResponseDebugCustoModel>()),
			_pulverizadorAutomatico = this._pulverizadorAutomatico
		};
	}

	/// <summary>
	/// Runs the MPC_Controller script with the robot's pose and speed and reads back the command it
	/// prints as JSON (tipo, angulo). Gives null when the script prints nothing.
	/// </summary>
	public class ControladorMPCModel
	{
		public async Task<MPCComandoModel> Compute(double latitude, double longitude, double orientacao, double velocidade)
		{
			// The invariant culture always writes a dot as the decimal separator, whatever the
			// machine's culture is. For example, -23.5 becomes "-23.5", never "-23,5".
			var argumentos = new[] { latitude, longitude, orientacao, velocidade }.Select(x => x.ToString(CultureInfo.InvariantCulture)).ToArray();
			// Task.Run moves the blocking script call off the caller's thread.
			var saida = await Task.Run(() => PythonService.RunScriptWithCallback(PythonService.ScriptMPCController, argumentos));
			// Output that is empty or only whitespace gives null. Any other text goes straight to
			// JsonConvert, which throws on malformed JSON.
			return string.IsNullOrWhiteSpace(saida) ? null : JsonConvert.DeserializeObject<MPCComandoModel>(saida);
		}
	}

	public class OperacaoControleTipoModel
	{
		public Enums.T_Code Tipo { get; set; }

		public Enums.Direcao UltimaDirecao { get; set; } = Enums.Direcao.Parado;

		public int DelayEnvioComando { get; set; }

		public DateTime UltimoComando { get; set; }

		public List<string> Comandos { get; set; }
	}

	public class OperacaoModulosMandatoriosModel
	{
		public Enums.T_Code Dispositivo { get; set; }

		public bool Mandatorio { get; set; }

		public bool Utilizar { get; set; }

		public bool Conectado { get; set; }

		/// <summary>
		/// A device that is not mandatory, or not in use, counts as released even when it is
		/// disconnected. Otherwise it needs Conectado and a passing status check.
		/// </summary>
		public bool Liberado
		{
			get
			{

				var _liberado = true;

				if (!Mandatorio || !Utilizar)
					return _liberado;

				var dispMvd = Variaveis.OperacaoEmAndamento.DispMvd;

				switch (Dispositivo)
				{
					case Enums.T_Code.Mov:
						// Both sides must pass. When the device or its data is missing, the
						// fallback (true, empty) leaves the decision to Conectado alone.
						var (liberadoE, _) = dispMvd?.Dados?.StatusModulosMOV(Enums.Direcao.Esquerda) ?? (true, new());
						var (liberadoD, _) = dispMvd?.Dados?.StatusModulosMOV(Enums.Direcao.Direita) ?? (true, new());
						_liberado = liberadoE && liberadoD;
						break;
					case Enums.T_Code.Dir:
						// The steering check depends on the current movement type, so changing
						// TipoMovimento can change this result.
						var (liberado, erros) = dispMvd?.Dados?.StatusModulosDIR(Variaveis.OperacaoEmAndamento.Controle.TipoMovimento) ?? (true, new());
						_liberado = liberado;
						break;
					case Enums.T_Code.Atu:
						var (liberadoATU, errosATU) = Variaveis.OperacaoEmAndamento.DispAtu?.Dados?.StatusModulosATU() ?? (true, new());
						_liberado = liberadoATU;
						break;
					case Enums.T_Code.Sen:
						var (liberadoSEN, errosSEN) = Variaveis.OperacaoEmAndamento.DispSen?.Dados?.StatusModulosSEN() ?? (true, new());
						_liberado = liberadoSEN;
						break;
					case Enums.T_Code.Gps:
						// Passes only when PrecisaoCm is strictly below
						// GPSService.PrecisaoMinimaCm. A missing Gps reading counts as 0, which
						// passes whenever that limit is positive.
						_liberado = (Variaveis.OperacaoEmAndamento.Sensoriamento.Gps?.PrecisaoCm ?? 0) < GPSService.PrecisaoMinimaCm;
						break;
					// Any other device type is judged only by Conectado.
					default:
						break;
				}

				return Conectado && _liberado;

			}
		}
	}

	public class OperacaoParametrosMandatoriosModel
	{
		public Enums.ParametrosOperacao Parametro { get; set; }
		public bool Mandatorio { get; set; }
		public bool Utilizar { get; set; }
	}

	/// <summary>
	/// Snapshot of one control input: the time it happened, the Windows Forms key, the target
	/// device and the manual speed, angle and emergency values.
	/// </summary>
	public class OperacaoControleBaseModel
	{
		public DateTime Momento { get; set; }

		public System.Windows.Forms.Keys Tecla { get; set; }

		public Enums.T_Code Dispositivo { get; set; }

		public double PercentualVelocidadeSP { get; set; }

		public double AnguloMP { get; set; }

		public double VelocidadeMP { get; set; }

		public bool Emergencia { get; set; }

		public Enums.TipoMovimentoDirecional TipoMovimento { get; set; }
	}

	/// <summary>
	/// The property names stay lower-case, so Newtonsoft.Json reads and writes fields with exactly
	/// these names by default.
	/// </summary>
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
