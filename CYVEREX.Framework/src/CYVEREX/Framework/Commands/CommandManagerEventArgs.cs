/*
 * Event data pairing an entity with one of its command bindings; both are stored at construction
 * and can only be read afterwards.
 */
using System;
using TalriTia.Net.Annotations;
using CYVEREX.Framework.Hierarchy;

namespace CYVEREX.Framework.Commands
{
    public class CommandManagerEventArgs : EventArgs
    {
        public CommandManagerEventArgs( [NotNull] GameEntity entity, [NotNull] CommandBinding commandBinding )
        {
            this.entity = entity;
            this.commandBinding = commandBinding;
        }

        /// <summary>
        /// Typed as the non-generic base, so consumers can enable or dispose the binding without
        /// knowing its parameter type.
        /// </summary>
        public CommandBinding CommandBinding
        {
            get
            {
                return commandBinding;
            }
        }

        public GameEntity Entity
        {
            get
            {
                return entity;
            }
        }

        private readonly CommandBinding commandBinding;
        private readonly GameEntity entity;
    }
}
