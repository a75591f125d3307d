/*
 * What the kitchen code reads as Game.X: the input, the configuration, the running sushi game's
 * services, the shared coroutine runner, the save manager and the kitchen services. The bootstrap
 * sets them at start.
 */
using Sushi.Configuration;

namespace Sushi
{
    public static class Game
    {
        public static GameInput Input { get; set; }
        public static GameConfigurations Configurations { get; set; }
        public static SushiGameService CurrentSushiGameService { get; set; }
        public static CoroutineRunner Coroutines { get; set; }
        public static SaveLoadManager SaveLoadManager { get; set; }
        public static KitchenServices KitchenServices { get; set; }
    }
}
