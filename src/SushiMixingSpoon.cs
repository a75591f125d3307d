/*
 * Movable tool that adds nothing to MovableTool except registering itself with the save-load
 * manager after base initialisation, so its state is saved with the kitchen.
 */
namespace Sushi
{
    using global::Game;

    /// <summary>
    ///     Dedicated class for the Sushi Mixing Spoon base game tool. Inherits from <see cref="MovableTool"/>.
    /// </summary>
    public class SushiMixingSpoon : MovableTool
    {
        #region Unity lifecycle

        /// <summary>
        ///     Registers the Sushi Mixing Spoon to be saved by the Game's save load manager.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            Game.SaveLoadManager.RegisterToSave(this);
        }

        #endregion
    }
}
