/*
 * Tracks whether a condition holds for one game entity: a subclass recomputes the state in
 * UpdateCondition and stores it through ConditionIsMet, whose setter raises ConditionStateChanged
 * so listeners can react.
 */
using System;
using TalriTia.Net.Annotations;
using CYVEREX.Framework.Hierarchy;

namespace CYVEREX.Framework.Typing {
    public abstract class ConditionEvaluator {
        private readonly GameEntity _gameEntity;
        private bool _conditionIsMet;

        private EventHandler _conditionStateChanged;

        protected ConditionEvaluator([NotNull] GameEntity gameEntity) {
            _gameEntity = gameEntity;
        }
        
        public event EventHandler ConditionStateChanged {
            add { _conditionStateChanged += value; }
            remove { _conditionStateChanged -= value; }
        }

        public bool ConditionIsMet {
            get { return _conditionIsMet; }
            // The event fires on every assignment, even when the value is unchanged, so listeners
            // must cope with repeated notifications.
            set {
                _conditionIsMet = value;
                if (_conditionStateChanged != null)
                    _conditionStateChanged(this, EventArgs.Empty);
            }
        }

        public GameEntity GameEntity {
            get { return _gameEntity; }
        }

        internal abstract void UpdateCondition();
    }
}
