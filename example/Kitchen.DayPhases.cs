/*
 * The example's day phase station: the restaurant shutters (with their animator and the place
 * their sound plays from) and the clock beside them, each clickable to skip the day phase.
 */
using UnityEngine;

namespace Sushi.Example
{
    public partial class Kitchen
    {
        public SushiShutters Shutters { get; private set; }
        public SushiClockInteractable Clock { get; private set; }

        partial void BuildDayPhases()
        {
            Shutters = Add<SushiShutters>("Shutters", new Vector3(-4f, 0f, 4f));
            Shutters.gameObject.AddComponent<Animator>();
            Wire(Shutters, "soundPosition", Add<Transform>("ShuttersSound", new Vector3(-4f, 1f, 4f), Shutters.transform, false));
            Clock = Add<SushiClockInteractable>("Clock", new Vector3(-2.5f, 0f, 4f));
        }
    }
}
