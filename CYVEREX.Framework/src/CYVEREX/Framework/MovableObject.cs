/*
 * Gives a game object a movement API by forwarding position, rotation and every move and turn call
 * to its Attitude functionality. The Attitude comes from the base's condition evaluator, which
 * must be a FunctionalityExistsConditionEvaluator. When that evaluator reports a different
 * functionality, the field is replaced, so later calls reach the new Attitude. The explicit cast
 * from GameObject looks up or creates the wrapper in a weak table, which keeps one wrapper per
 * object for as long as the object is alive.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Hierarchy;
using CYVEREX.Framework.Typing;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework
{
    public class MovableObject : GameObjectInterface
    {
        public MovableObject([NotNull] GameObject gameEntity)
            : base(BaseGameObjectTypes.MovableObjectType, gameEntity)
        {
            // The cast throws if the base supplies another evaluator type, so construction fails
            // for such objects.
            this.conditionEvaluator = (FunctionalityExistsConditionEvaluator)ConditionEvaluator;
            this.conditionEvaluator.FunctionalityChanged += HandleFunctionalityChanged;
            // This holds the functionality present at construction. HandleFunctionalityChanged
            // keeps it current afterwards.
            this.attitude = (Attitude)this.conditionEvaluator.Functionality;
        }

        public Vector3 Position
        {
            get { return attitude.Position; }
            set { attitude.Position = value; }
        }

        public Quaternion Rotation
        {
            get { return attitude.Rotation; }
            set { attitude.Rotation = value; }
        }

        /// <summary>
        /// This is read-only here. It is whatever Attitude derives from its position and rotation.
        /// </summary>
        public Matrix WorldMatrix
        {
            get { return attitude.WorldMatrix; }
        }

        public static explicit operator MovableObject([NotNull] GameObject gameObject)
        {
            // Each game object gets one wrapper, which is reused by later casts.
            return movableObjects.GetValue(gameObject, CreateMovableObject);
        }
        
        public void MoveBackward(float distance)
        {
            // Each move and turn method forwards to the current attitude, so units, directions and
            // sign are those of Attitude.
            this.attitude.MoveBackward(distance);
        }

        public void MoveDown(float distance)
        {
            this.attitude.MoveDown(distance);
        }

        public void MoveForward(float distance)
        {
            this.attitude.MoveForward(distance);
        }

        public void MoveLeft(float distance)
        {
            this.attitude.MoveLeft(distance);
        }

        public void MoveRight(float distance)
        {
            this.attitude.MoveRight(distance);
        }

        public void MoveUp(float distance)
        {
            this.attitude.MoveUp(distance);
        }

        public void RotateClockwise(float angle)
        {
            this.attitude.RotateClockwise(angle);
        }

        public void RotateCounterclockwise(float angle)
        {
            this.attitude.RotateCounterclockwise(angle);
        }

        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "TurnDown", Justification = "Not a single word.")]
        public void TurnDown(float angle)
        {
            this.attitude.TurnDown(angle);
        }

        public void TurnLeft(float angle)
        {
            this.attitude.TurnLeft(angle);
        }

        public void TurnRight(float angle)
        {
            this.attitude.TurnRight(angle);
        }

        public void TurnUp(float angle)
        {
            this.attitude.TurnUp(angle);
        }

        /// <summary>
        /// A static factory matching the table's callback shape, used as the GetValue fallback.
        /// </summary>
        private static MovableObject CreateMovableObject([NotNull] GameObject gameObject)
        {
            return new MovableObject(gameObject);
        }

        private void HandleFunctionalityChanged([NotNull] object sender, [NotNull] FunctionalityExistsConditionEvaluatorEventArgs e)
        {
            // The cast requires the new functionality to be an Attitude.
            attitude = (Attitude)e.NewFunctionality;
        }

        /// <summary>
        /// Entries disappear with their game objects, so a wrapper lives only as long as the object
        /// it wraps.
        /// </summary>
        private static readonly ConditionalWeakTable<GameObject, MovableObject> movableObjects = new ConditionalWeakTable<GameObject, MovableObject>();

        private readonly FunctionalityExistsConditionEvaluator conditionEvaluator;
        private Attitude attitude;
    }
}
