/*
 * Works out, for one game entity, the single functionality of the condition's type found beneath
 * it, and reports whether exactly one was found. It keeps one child evaluator per child entity,
 * obtained from the condition, and listens both to the entity's child collection and to each child
 * evaluator's state. Any such change reruns UpdateCondition, which combines the children's results
 * and sets ConditionIsMet, which in turn notifies a parent evaluator listening to this one.
 */
using System;
using System.Collections.Generic;
using TalriTia.Net.Annotations;
using CYVEREX.Framework.Collections;
using CYVEREX.Framework.Hierarchy;

namespace CYVEREX.Framework.Typing {
    public class FunctionalityExistsConditionEvaluator : ConditionEvaluator {
        private readonly FunctionalityExistsCondition _condition;
        private readonly List<ConditionEvaluator> _childEvaluators;

        private Functionality _functionality;

        private EventHandler<FunctionalityExistsConditionEvaluatorEventArgs> _functionalityChanged;

        public FunctionalityExistsConditionEvaluator(
            [NotNull] FunctionalityExistsCondition condition,
            [NotNull] GameEntity gameEntity) : base(gameEntity)
        {
            _condition = condition;
            _childEvaluators = new List<ConditionEvaluator>();
            // Existing children are wrapped before subscribing. No UpdateCondition runs here, so
            // Functionality stays null and ConditionIsMet false until the first collection or
            // child state change.
            AddChildEvaluators(gameEntity.ChildEntities);
            gameEntity.ChildEntities.CollectionChanged += CollectionHandler;
        }

        public event EventHandler<FunctionalityExistsConditionEvaluatorEventArgs> FunctionalityChanged {
            add { _functionalityChanged += value; }
            remove { _functionalityChanged -= value; }
        }

        public FunctionalityExistsCondition Condition {
            get { return _condition; }
        }

        [CanBeNull]
        public Functionality Functionality {
            get { return _functionality; }
        }

        /// <summary>
        /// Raises FunctionalityChanged on every call with the previous and new values, including
        /// when the value is unchanged or set to null.
        /// </summary>
        private void SetFunctionality([CanBeNull] Functionality functionality) {
            Functionality oldFunctionality = _functionality;
            _functionality = functionality;

            //fire functionality changed
            if (_functionalityChanged != null) {
                var args = new FunctionalityExistsConditionEvaluatorEventArgs(oldFunctionality, _functionality);
                _functionalityChanged(this, args);
            }
        }

        internal override void UpdateCondition() {
            // Starts from no result. A match is a child whose runtime type equals
            // FunctionalityType exactly, or a child evaluator that found one itself. A second
            // match from either source is ambiguous, so the result is cleared and the loop stops.
            // Example: child A has the exact type and child B's evaluator found F; A sets the
            // result to A, then B clears it, so ConditionIsMet becomes false.
            SetFunctionality(null);
            foreach (FunctionalityExistsConditionEvaluator childEvaluator in _childEvaluators) {
                if (childEvaluator.GameEntity.GetType() == Condition.FunctionalityType) {
                    if (Functionality != null) {
                        SetFunctionality(null);
                        break;
                    }
                    else {
                        SetFunctionality((Functionality) childEvaluator.GameEntity);
                        continue;
                    }
                }
                if (childEvaluator.Functionality != null) {
                    if (Functionality == null) {
                        SetFunctionality(childEvaluator.Functionality);
                        continue;
                    }
                    else {
                        SetFunctionality(null);
                        break;
                    }
                }
            }
            // Assigning always raises ConditionStateChanged, so a listening parent evaluator
            // recomputes as well.
            ConditionIsMet = Functionality != null;
        }

        private void CollectionHandler(
            [NotNull] object sender,
            [NotNull] NotifyCollectionChangedEventArgs<GameEntity> args)
        {
            // Other actions change no child evaluators but still lead to the recompute below.
            switch (args.Action) {
                case NotifyCollectionChangedAction.Add:
                    this.AddChildEvaluators(args.NewItems);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    this.RemoveChildEvaluators(args.OldItems);
                    break;

                case NotifyCollectionChangedAction.Replace:
                    this.RemoveChildEvaluators(args.OldItems);
                    this.AddChildEvaluators(args.NewItems);
                    break;
            }
            UpdateCondition();
        }

        private void OnChildConditionStateChanged(
            [NotNull] object sender,
            [NotNull] EventArgs args)
        {
            UpdateCondition();
        }

        private void AddChildEvaluators(
            [NotNull] IEnumerable<GameEntity> gameEntities)
        {
            foreach (var gameEntity in gameEntities) {
                // Each evaluator is subscribed, so any state change below this child reruns
                // UpdateCondition here.
                var evaluator = _condition.CreateEvaluator2(gameEntity);
                evaluator.ConditionStateChanged += OnChildConditionStateChanged;
                _childEvaluators.Add(evaluator);
            }
        }

        private void RemoveChildEvaluators(
            [NotNull] IEnumerable<GameEntity> gameEntities)
        {
            foreach (var gameEntity in gameEntities) {
                // The evaluator for the removed entity is obtained from the condition again, then
                // unsubscribed and taken out of the list.
                var evaluator = _condition.CreateEvaluator2(gameEntity);
                evaluator.ConditionStateChanged -= OnChildConditionStateChanged;
                _childEvaluators.Remove(evaluator);
            }
        }
    }

    /// <summary>
    /// Carries the previous and the new functionality of a FunctionalityChanged notification;
    /// either may be null.
    /// </summary>
    public sealed class FunctionalityExistsConditionEvaluatorEventArgs : EventArgs {
        [CanBeNull]
        private readonly Functionality _newFunctionality;
        [CanBeNull]
        private readonly Functionality _oldFunctionality;

        internal FunctionalityExistsConditionEvaluatorEventArgs(
            [CanBeNull] Functionality oldFunctionality,
            [CanBeNull] Functionality newFunctionality)
        {
            _oldFunctionality = oldFunctionality;
            _newFunctionality = newFunctionality;
        }

        [CanBeNull]
        public Functionality NewFunctionality {
            get { return _newFunctionality; }
        }

        [CanBeNull]
        public Functionality OldFunctionality {
            get { return _oldFunctionality; }
        }
    }
}
