namespace CYVEREX.Framework
{
    /// <summary>
    /// An object whose deferred work runs once the current operation has finished (command bindings whose handlers
    /// changed while their own command was routing; see CommandManager.ExecuteCommand).
    /// </summary>
    internal interface IInitializer
    {
        /// <summary>
        /// Runs the deferred work.
        /// </summary>
        void Initialize();
    }
}
