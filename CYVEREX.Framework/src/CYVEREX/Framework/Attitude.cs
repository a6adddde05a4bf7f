/*
 * Keeps a game object's position and rotation as dependency property values and derives its world
 * matrix lazily. Changes to position or rotation only raise a dirty flag through value-changed
 * callbacks. The world matrix is rebuilt, rotation first and then translation, only when the game
 * update command is previewed, so WorldMatrix lags behind until the next update. Movement and turn
 * commands reach the public Move, Turn and Rotate methods through a dispatcher that matches each
 * command by reference. Those methods either translate along axes relative to the current rotation
 * or compose an axis-angle rotation onto it.
 */
namespace CYVEREX.Framework
{
    using System.Diagnostics.CodeAnalysis;
    using Bindings;
    using Commands;
    using TalriTia.Net.Annotations;
    using Hierarchy;
    using Microsoft.Xna.Framework;
    using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;


    /// <summary>Provides attitude functionality for a game object.</summary>
    public class Attitude : Functionality
    {
        /// <summary>
        /// The default factories give a new object position zero, identity rotation and identity
        /// world matrix, so the world matrix already agrees with position and rotation before any
        /// update runs.
        /// </summary>
        static Attitude( )
        {
            PositionProperty = DependencyProperty.Register<Vector3>( "Position", typeof( Attitude ), ( ) => Vector3.Zero );
            RotationProperty = DependencyProperty.Register<Quaternion>( "Rotation", typeof( Attitude ), ( ) => Quaternion.Identity );
            WorldMatrixProperty = DependencyProperty.Register<Matrix>( "WorldMatrix", typeof( Attitude ), ( ) => Matrix.Identity );
        }

        /// <summary>The dependency property for <see cref="Position" /> value.</summary>
        public static readonly DependencyProperty<Vector3> PositionProperty;

        /// <summary>The dependency property for <see cref="Rotation" /> value.</summary>
        public static readonly DependencyProperty<Quaternion> RotationProperty;

        /// <summary>The dependency property for <see cref="WorldMatrix" /> value.</summary>
        public static readonly DependencyProperty<Matrix> WorldMatrixProperty;

        /// <summary>Initializes a new instance of the <see cref="Attitude" /> class.</summary>
        public Attitude( )
        {
            // Only position and rotation get change callbacks; in this class only the update
            // handler writes the world matrix, so it needs none.
            _position = GetDependencyPropertyValue( PositionProperty );
            _position.AddValueChangedCallback( OnCoordinatesChanged );
            _rotation = GetDependencyPropertyValue( RotationProperty );
            _rotation.AddValueChangedCallback( OnCoordinatesChanged );
            _worldMatrix = GetDependencyPropertyValue( WorldMatrixProperty );

            // The movement commands move and turn the attitude; each update rebuilds the world matrix.
            CreateCommandBinding( MovementCommands.MoveBackwardsCommand ).PreviewExecuted += OnCoordinatesChanged;
            CreateCommandBinding( MovementCommands.MoveDownCommand ).PreviewExecuted += OnCoordinatesChanged;
            CreateCommandBinding( MovementCommands.MoveForwardCommand ).PreviewExecuted += OnCoordinatesChanged;
            CreateCommandBinding( MovementCommands.MoveLeftCommand ).PreviewExecuted += OnCoordinatesChanged;
            CreateCommandBinding( MovementCommands.MoveRightCommand ).PreviewExecuted += OnCoordinatesChanged;
            CreateCommandBinding( MovementCommands.MoveUpCommand ).PreviewExecuted += OnCoordinatesChanged;
            CreateCommandBinding( MovementCommands.TurnDownCommand ).PreviewExecuted += OnCoordinatesChanged;
            CreateCommandBinding( MovementCommands.TurnLeftCommand ).PreviewExecuted += OnCoordinatesChanged;
            CreateCommandBinding( MovementCommands.TurnRightCommand ).PreviewExecuted += OnCoordinatesChanged;
            CreateCommandBinding( MovementCommands.TurnUpCommand ).PreviewExecuted += OnCoordinatesChanged;
            CreateCommandBinding( MovementCommands.RotateClockwiseCommand ).PreviewExecuted += OnCoordinatesChanged;
            CreateCommandBinding( MovementCommands.RotateCounterclockwiseCommand ).PreviewExecuted += OnCoordinatesChanged;
            // The update command carries GameTime, so C# binds the GameTime overload of
            // OnCoordinatesChanged here, while the movement bindings above resolve to the float
            // overload by their delegate types.
            CreateCommandBinding( GameCommands.UpdateCommand ).PreviewExecuted += OnCoordinatesChanged;
        }

        /// <summary>Gets or sets the position.</summary>
        /// <value>The position.</value>
        public Vector3 Position
        {
            get { return _position.Value; }
            // Assignment goes through the dependency value, whose change callback registered in
            // the constructor marks the world matrix for rebuilding on the next update.
            set { _position.Value = value; }
        }

        /// <summary>Gets or sets the rotation.</summary>
        /// <value>The rotation.</value>
        public Quaternion Rotation
        {
            get { return _rotation.Value; }
            set { _rotation.Value = value; }
        }

        /// <summary>Gets the world matrix.</summary>
        /// <value>The world matrix.</value>
        public Matrix WorldMatrix
        {
            // Reflects position and rotation as of the last update command, not necessarily the
            // current Position and Rotation.
            get { return _worldMatrix.Value; }
        }

        /// <summary>Moves backward.</summary>
        /// <param name="distance">The distance.</param>
        public void MoveBackward( float distance )
        {
            // Backward, down, right, counterclockwise, turn right and turn up are each written as
            // the negated call of their counterpart, so only forward, left, up and the three axis
            // rotations hold real logic.
            MoveForward( -distance );
        }

        /// <summary>Moves down.</summary>
        /// <param name="distance">The distance.</param>
        public void MoveDown( float distance )
        {
            MoveUp( -distance );
        }

        /// <summary>Moves forward.</summary>
        /// <param name="distance">The distance.</param>
        public void MoveForward( float distance )
        {
            // Vector3.Forward is (0, 0, -1), so MoveForward(2) passes (0, 0, -2) before the
            // current rotation is applied.
            OnCoordinatesChanged( Vector3.Forward * distance );
        }

        /// <summary>Moves left.</summary>
        /// <param name="distance">The distance.</param>
        public void MoveLeft( float distance )
        {
            OnCoordinatesChanged( Vector3.Left * distance );
        }

        /// <summary>Moves right.</summary>
        /// <param name="distance">The distance.</param>
        public void MoveRight( float distance )
        {
            MoveLeft( -distance );
        }

        /// <summary>Moves up.</summary>
        /// <param name="distance">The distance.</param>
        public void MoveUp( float distance )
        {
            OnCoordinatesChanged( Vector3.Up * distance );
        }

        /// <summary>Rotates clockwise.</summary>
        /// <param name="angle">The angle.</param>
        public void RotateClockwise( float angle )
        {
            // Angles go to Quaternion.CreateFromAxisAngle and are therefore in radians; clockwise
            // rotation is about the forward axis, turning down about the left axis and turning
            // left about the up axis.
            OnCoordinatesChanged( Vector3.Forward, ref angle );
        }

        /// <summary>Rotates counterclockwise.</summary>
        /// <param name="angle">The angle.</param>
        public void RotateCounterclockwise( float angle )
        {
            RotateClockwise( -angle );
        }

        /// <summary>Turns down.</summary>
        /// <param name="angle">The angle.</param>
        [SuppressMessage( "Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "TurnDown", Justification = "Not a single word." )]
        public void TurnDown( float angle )
        {
            OnCoordinatesChanged( Vector3.Left, ref angle );
        }

        /// <summary>Turns left.</summary>
        /// <param name="angle">The angle.</param>
        public void TurnLeft( float angle )
        {
            OnCoordinatesChanged( Vector3.Up, ref angle );
        }

        /// <summary>Turns right.</summary>
        /// <param name="angle">The angle.</param>
        public void TurnRight( float angle )
        {
            TurnLeft( -angle );
        }

        /// <summary>Turns up.</summary>
        /// <param name="angle">The angle.</param>
        public void TurnUp( float angle )
        {
            TurnDown( -angle );
        }

        /// <summary>
        /// Converts a shift given in the object's own frame into world space by multiplying it as a
        /// row vector with the upper 3x3 block of the rotation matrix, then adds it to Position.
        /// Example: after TurnLeft(π/2) the matrix has M31 = 1 and M33 = 0, so MoveForward(1)'s (0,
        /// 0, -1) becomes (-1, 0, 0), a step along world left.
        /// </summary>
        private void OnCoordinatesChanged( Vector3 shift )
        {
            var rotation = Matrix.CreateFromQuaternion( Rotation );
            var localShift = new Vector3( );
            localShift.X = shift.X * rotation.M11 + shift.Y * rotation.M21 + shift.Z * rotation.M31;
            localShift.Y = shift.X * rotation.M12 + shift.Y * rotation.M22 + shift.Z * rotation.M32;
            localShift.Z = shift.X * rotation.M13 + shift.Y * rotation.M23 + shift.Z * rotation.M33;
            Position = Position + localShift;
        }

        /// <summary>
        /// Dispatches all twelve movement bindings by comparing the previewed command against each
        /// movement command by reference. It forwards the float parameter, as a distance or an
        /// angle, to the matching method. The checks are independent ifs, so a command that matches
        /// none of them does nothing.
        /// </summary>
        private void OnCoordinatesChanged( [NotNull] object sender, [NotNull] PreviewExecutedEventArgs<float> e )
        {
            if ( ReferenceEquals( e.Command, MovementCommands.MoveBackwardsCommand ) )
            {
                MoveBackward( e.Parameter );
            }

            if ( ReferenceEquals( e.Command, MovementCommands.MoveDownCommand ) )
            {
                MoveDown( e.Parameter );
            }

            if ( ReferenceEquals( e.Command, MovementCommands.MoveForwardCommand ) )
            {
                MoveForward( e.Parameter );
            }

            if ( ReferenceEquals( e.Command, MovementCommands.MoveLeftCommand ) )
            {
                MoveLeft( e.Parameter );
            }

            if ( ReferenceEquals( e.Command, MovementCommands.MoveRightCommand ) )
            {
                MoveRight( e.Parameter );
            }

            if ( ReferenceEquals( e.Command, MovementCommands.MoveUpCommand ) )
            {
                MoveUp( e.Parameter );
            }

            if ( ReferenceEquals( e.Command, MovementCommands.TurnDownCommand ) )
            {
                TurnDown( e.Parameter );
            }

            if ( ReferenceEquals( e.Command, MovementCommands.TurnLeftCommand ) )
            {
                TurnLeft( e.Parameter );
            }

            if ( ReferenceEquals( e.Command, MovementCommands.TurnRightCommand ) )
            {
                TurnRight( e.Parameter );
            }

            if ( ReferenceEquals( e.Command, MovementCommands.TurnUpCommand ) )
            {
                TurnUp( e.Parameter );
            }

            if ( ReferenceEquals( e.Command, MovementCommands.RotateClockwiseCommand ) )
            {
                RotateClockwise( e.Parameter );
            }

            if ( ReferenceEquals( e.Command, MovementCommands.RotateCounterclockwiseCommand ) )
            {
                RotateCounterclockwise( e.Parameter );
            }
        }

        /// <summary>
        /// The position and rotation callbacks only set the dirty flag. Rebuilding is deferred to
        /// the update command, so several moves in one frame cost one matrix computation.
        /// </summary>
        private void OnCoordinatesChanged( Vector3 oldValue, Vector3 newValue )
        {
            _isWorldMatrixChanged = true;
        }

        private void OnCoordinatesChanged( Quaternion oldValue, Quaternion newValue )
        {
            _isWorldMatrixChanged = true;
        }

        /// <summary>
        /// With XNA's row-vector convention, rotation * shift rotates a point about the object's
        /// origin first and then translates it to Position. The flag is cleared after every update,
        /// whether or not a rebuild happened.
        /// </summary>
        private void OnCoordinatesChanged( [NotNull] object sender, [NotNull] PreviewExecutedEventArgs<GameTime> e )
        {
            if ( _isWorldMatrixChanged )
            {
                var shift = Matrix.CreateTranslation( _position.Value );
                var rotation = Matrix.CreateFromQuaternion( _rotation.Value );
                _worldMatrix.Value = rotation * shift;
            }

            _isWorldMatrixChanged = false;
        }

        /// <summary>
        /// A quaternion of length zero cannot be composed onto, since any product with it stays
        /// zero, so it is replaced by the axis-angle rotation. The registered default is identity,
        /// so this matters only if Rotation was set to a zero quaternion. Otherwise the new
        /// rotation is multiplied onto the current one.
        /// </summary>
        private void OnCoordinatesChanged( Vector3 axis, ref float angle )
        {
            if ( Rotation.Length( ) == 0 )
            {
                Rotation = Quaternion.CreateFromAxisAngle( axis, angle );
            }
            else
            {
                Rotation *= Quaternion.CreateFromAxisAngle( axis, angle );
            }
        }

        private readonly DependencyPropertyValue<Vector3> _position;
        private readonly DependencyPropertyValue<Quaternion> _rotation;
        private readonly DependencyPropertyValue<Matrix> _worldMatrix;
        /// <summary>
        /// True when position or rotation changed since the last update command rebuilt the world
        /// matrix. It starts false, which matches the identity default world matrix for zero
        /// position and identity rotation.
        /// </summary>
        private bool _isWorldMatrixChanged;
    }
}
