/*
 * The restaurant clock: a click is first offered to the static Clicked handlers, and unless one
 * consumes it, the current day phase is skipped. While the clock or the shutters are hovered the
 * skip hint shows.
 */
namespace Sushi
{
    public class SushiClockInteractable : RegisteredClickable
    {
        private const string SKIP_PHASE_HINT = "DLC_Sushi_skipPhase";

        public static event SushiShutters.ConsumableClickEventHandler Clicked;

        public override void OnLeftClick()
        {
            bool? processResult = Clicked?.Invoke();
            if (processResult != true)
            {
                TrySkipPhase();
            }
        }

        public bool TrySkipPhase()
        {
            SushiTime sushiTime = Game.CurrentSushiGameService.SushiTime;
            if (!sushiTime.CanSkipPhase)
            {
                return false;
            }

            sushiTime.SkipPhase();
            return true;
        }

        public void TryShowSkipPhaseHint()
        {
            Clickable hovered = Game.KitchenServices.KitchenInput.CurrentHovered;
            if ((hovered == this || hovered is SushiShutters) && Game.CurrentSushiGameService.SushiTime.CanSkipPhase)
            {
                Game.Input.LeftClick.ShowUIHint(SKIP_PHASE_HINT);
            }
        }

        private void Update()
        {
            TryShowSkipPhaseHint();
        }
    }
}
