/*
 * Keeps a snapshot of the robot: the current state assembled from the running operation's
 * trajectory, a copy of the previous state, the differences between the two, and short histories
 * of positions and controls. AddPosition and AddControl feed the current position and control,
 * UpdateCurrentRobotState fills in the rest from the trajectory globals and stamps the time, and
 * SavePreviousState copies the current state and recomputes Deltas. Deltas stay empty until both
 * states carry a timestamp set by UpdateCurrentRobotState. The remaining classes are plain data
 * containers for these states.
 */
using System.Collections.Generic;
using System.Linq;

namespace LanveVio.Models
{
    public class TreinamentoIAModel
    {
        /// <summary>
        /// Builds up to ten next points, starting at the trajectory's next point index; there are
        /// fewer when the dynamic trajectory ends sooner.
        /// </summary>
        public void UpdateCurrentRobotState() {
            List<NextPoint> nextPoints = new List<NextPoint>() { };
            var Trajetoria = Variaveis.OperacaoEmAndamento.Trajetoria;
            var pontoAtual = new GPSModel() { Latitude = this.Current_State.Position.Latitude, Longitude = this.Current_State.Position.Longitude, CursoVerdadeiro = this.Current_State.Position.Orientation };
            nextPoints = Trajetoria.TrajetoriaDinamica.Skip(Trajetoria.ProximoPonto.idxPonto).Take(10).Select(
                x =>
                {
                    // Each dynamic point is matched to a fixed point by exact latitude and
                    // longitude equality; First throws when nothing matches, so both lists must
                    // share coordinates.
                    var noPonto = Trajetoria._TrajetoriaFixa.First(
                            y =>
                            y.Posicao.Latitude == x.Latitude &&
                            y.Posicao.Longitude == x.Longitude
                        );
                    // EstimatedTime divides the path distance by speed (20 at speed 4 gives 5) and
                    // uses 999999 for zero or negative speed; Orientation is the bearing from the
                    // robot's current position, not from the previous point.
                    return new NextPoint()
                    {
                        Distance = noPonto.DistanciaTrajeto,
                        EstimatedTime = this.Current_State.Control.Speed > 0 ? noPonto.DistanciaTrajeto/ this.Current_State.Control.Speed : 999999,
                        Latitude = x.Latitude,
                        Longitude = x.Longitude,
                        Orientation = GPSUtils.CalcularOrientacao(pontoAtual, x),
                        Approaching = noPonto.Aproximando
                        
                    };
                }
            ).ToList();

            // Setting Timestamp here is what lets UpdateDeltas treat this state as filled in.
            this.Current_State.Timestamp = System.DateTime.Now;

            this.Current_State.Status = Variaveis.OperacaoEmAndamento.Trajetoria.StatusAtual;

            // The end position falls back to the robot's own position when there are no corridors.
            this.Current_State.Street = new StreetStatus()
            {
                Orientation = Variaveis.OperacaoEmAndamento.Trajetoria.AnguloCaminho,
                EdgeStreet = Variaveis.OperacaoEmAndamento.Trajetoria.NaMargemDoCorredor,
                InsideStreet = Variaveis.OperacaoEmAndamento.Trajetoria.CorredorAtual.Dentro,
                Street_End_Position = new Position()
                {
                    Latitude = Trajetoria.Corredores.LastOrDefault()?.LastOrDefault().Latitude ?? this.Current_State.Position.Latitude,
                    Longitude = Trajetoria.Corredores.LastOrDefault()?.LastOrDefault().Longitude ?? this.Current_State.Position.Longitude
                }
            };

            this.Current_State.DistanceToEdges.Right = Variaveis.OperacaoEmAndamento.Trajetoria.DistanciaDireita;
            this.Current_State.DistanceToEdges.Left = Variaveis.OperacaoEmAndamento.Trajetoria.DistanciaEsquerda;
            this.Current_State.NextPoints = nextPoints;
            // Obstacles are reset to an empty list on every update.
            this.Current_State.Obstacles = new List<RobotObstacle>() { };

            
        }

        /// <summary>
        /// NextPoints and Obstacles become new lists that hold the same element objects;
        /// Street_End_Position is not copied and stays a new default Position.
        /// </summary>
        public void SavePreviousState()
        {
            var prevState = new RobotState()
            {
                Control = new RobotControl()
                {
                    Speed = this.Current_State.Control.Speed,
                    MovementType = this.Current_State.Control.MovementType,
                    Angle = this.Current_State.Control.Angle
                },
                DistanceToEdges = new DistanceToEdges()
                {
                    Left = this.Current_State.DistanceToEdges.Left,
                    Right = this.Current_State.DistanceToEdges.Right
                },
                NextPoints = new List<NextPoint>(this.Current_State.NextPoints),
                Obstacles = new List<RobotObstacle>(this.Current_State.Obstacles),
                Position = new Position()
                {
                    Latitude = this.Current_State.Position.Latitude,
                    Longitude = this.Current_State.Position.Longitude,
                    Orientation = this.Current_State.Position.Orientation
                },
                Status = this.Current_State.Status,
                Street = new StreetStatus()
                {
                    EdgeStreet = this.Current_State.Street.EdgeStreet,
                    Orientation = this.Current_State.Street.Orientation,
                    InsideStreet = this.Current_State.Street.InsideStreet
                },
                Timestamp = this.Current_State.Timestamp
            };
            this.PrevioustState = prevState;
            // Deltas are recomputed from Current_State and the snapshot just taken; later changes
            // to Current_State need another UpdateDeltas call to show up.
            UpdateDeltas();
        }

        /// <summary>
        /// Both states must be non-null with timestamps later than DateTime.MinValue; otherwise
        /// Deltas is reset to an all-zero object.
        /// </summary>
        public void UpdateDeltas()
        {
            if (this.Current_State != null && this.Current_State.Timestamp > System.DateTime.MinValue && this.PrevioustState != null && this.PrevioustState.Timestamp > System.DateTime.MinValue)
            {
                double deltaLatitude = this.Current_State.Position.Latitude - this.PrevioustState.Position.Latitude;
                double deltaLongitude = this.Current_State.Position.Longitude - this.PrevioustState.Position.Longitude;
                // Compares the first next point's path distance; if either list is empty the
                // distance delta is 0. Example: 12.5 now and 15 before gives -2.5.
                double? num = ((IEnumerable<NextPoint>)this.Current_State.NextPoints).FirstOrDefault()?.Distance;
                double? num2 = ((IEnumerable<NextPoint>)this.PrevioustState.NextPoints).FirstOrDefault()?.Distance;
                double valueOrDefault = (num.HasValue & num2.HasValue) ? (num.GetValueOrDefault() - num2.GetValueOrDefault()) : 0;

                // num and num2 are reused as scratch for the edge deltas; a null DistanceToEdges
                // on either side gives 0. DeltaTimestamp is the elapsed time in seconds.
                this.Deltas = new RobotDeltas()
                {
                    PositionDelta = new PositionDelta()
                    {
                        DeltaLatitude = deltaLatitude,
                        DeltaLongitude = deltaLongitude,
                        DeltaPositionDistance = valueOrDefault
                    },
                    DeltaAngle = this.Current_State.Control.Angle - this.PrevioustState.Control.Angle,
                    DeltaSpeed = this.Current_State.Control.Speed - this.PrevioustState.Control.Speed,
                    DeltaOrientation = GPSUtils.NormalizarAngulo(this.Current_State.Position.Orientation - this.PrevioustState.Position.Orientation),
                    DeltaDistanceToEdgesLeft = ((num = this.Current_State.DistanceToEdges?.Left) != null && (num2 = this.PrevioustState.DistanceToEdges?.Left) != null) ? (num.GetValueOrDefault() - num2.GetValueOrDefault()) : 0,
                    DeltaDistanceToEdgesRight = ((num2 = this.Current_State.DistanceToEdges?.Right) != null && (num = this.PrevioustState.DistanceToEdges?.Right) != null) ? (num2.GetValueOrDefault() - num.GetValueOrDefault()) : 0,
                    DeltaTimestamp = (this.Current_State.Timestamp - this.PrevioustState.Timestamp).TotalSeconds
                };
            }
            else
            {
                this.Deltas = new RobotDeltas();
            }
        }

        /// <summary>
        /// Keeps the ten latest positions and drops the oldest; the history stores the caller's
        /// object, while Current_State gets its own copy.
        /// </summary>
        public void AddPosition(Position position) {
            this.PositionHistory.Add(position);
            if (this.PositionHistory.Count > 10) {
                this.PositionHistory.RemoveAt(0);
            }
            this.Current_State.Position = new Position()
            {
                Latitude = position.Latitude,
                Longitude = position.Longitude,
                Orientation = position.Orientation
            };
        }

        /// <summary>
        /// Keeps the five latest controls; Reset is not carried into Current_State.
        /// </summary>
        public void AddControl(RobotControl control) {
            this.LastControls.Add(control);
            if (this.LastControls.Count > 5)
            {
                this.LastControls.RemoveAt(0);
            }
            // Any movement type other than RodasTraseiras becomes TodasOsLadosIndependente, and
            // Speed comes from the operation's SimulacaoRpmControle, not from the control passed
            // in.
            Current_State.Control = new RobotControl()
            {
                Angle = control.Angle,
                MovementType = (Enums.TipoMovimentoDirecional)(control.MovementType == Enums.TipoMovimentoDirecional.RodasTraseiras ? Enums.TipoMovimentoDirecional.RodasTraseiras : Enums.TipoMovimentoDirecional.TodasOsLadosIndependente),
                Speed = Variaveis.OperacaoEmAndamento.SimulacaoRpmControle
            };
        }

        public RobotState Current_State { get; set; } = new RobotState();
        /// <summary>
        /// Starts with Timestamp at MinValue, which keeps UpdateDeltas from computing deltas before
        /// a first snapshot.
        /// </summary>
        public RobotState PrevioustState { get; set; } = new RobotState();
        public RobotDeltas Deltas { get; set; } = new RobotDeltas();
        public List<Position> PositionHistory { get; set; } = new List<Position>();
        public List<RobotControl> LastControls { get; set; } = new List<RobotControl>();


        
    }

    /// <summary>
    /// Defaults create every nested object, so reads through a fresh state do not hit null.
    /// </summary>
    public class RobotState
    {
        public Enums.StatusCarroMapa Status { get; set; }
        public Position Position { get; set; } = new Position();
        public StreetStatus Street { get; set; } = new StreetStatus() { };
        public RobotControl Control { get; set; } = new RobotControl() { };
        public List<RobotObstacle> Obstacles { get; set; } = new List<RobotObstacle>() { };
        public DistanceToEdges DistanceToEdges { get; set; } = new DistanceToEdges() { };
        public List<NextPoint> NextPoints { get; set; } = new List<NextPoint>() { };
        /// <summary>
        /// MinValue marks a state not yet filled in by UpdateCurrentRobotState.
        /// </summary>
        public System.DateTime Timestamp { get; set; } = System.DateTime.MinValue;
    }

    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Orientation { get; set; }
    }
    public class StreetStatus
    {
        public bool InsideStreet { get; set; }
        public bool EdgeStreet { get; set; }
        public double Orientation { get; set; }
        public Position Street_End_Position { get; set; } = new Position() { };
    }
    public class RobotControl
    {
        public double Speed { get; set; }
        public double Angle { get; set; }
        public Enums.TipoMovimentoDirecional MovementType { get; set; }
        public bool Reset { get; set; }
    }
    public class DistanceToEdges
    {
        public double Left { get; set; }
        public double Right { get; set; }
    }

    public class RobotObstacle
    {
        public double Distance { get; set; }
        public double Width { get; set; }
        public double SidePercentual { get; set; }
    }

    /// <summary>
    /// Filled in by UpdateCurrentRobotState: Distance is the point's signed path distance,
    /// Orientation the bearing from the robot, and EstimatedTime that distance divided by speed.
    /// </summary>
    public class NextPoint
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Orientation { get; set; }
        public double Distance { get; set; }
        public double EstimatedTime { get; set; }
        public bool Approaching { get; set; }
    }

    /// <summary>
    /// Each field is current minus previous, as computed in UpdateDeltas.
    /// </summary>
    public class RobotDeltas
    {
        public PositionDelta PositionDelta { get; set; } = new PositionDelta() { };
        public double DeltaSpeed { get; set; }
        public double DeltaAngle { get; set; }
        public double DeltaOrientation { get; set; }
        public double DeltaDistanceToEdgesLeft { get; set; }
        public double DeltaDistanceToEdgesRight { get; set; }
        public double DeltaTimestamp { get; set; }
    }
    public class PositionDelta
    {
        public double DeltaLatitude { get; set; }
        public double DeltaLongitude { get; set; }
        public double DeltaPositionDistance { get; set; }
    }
}
