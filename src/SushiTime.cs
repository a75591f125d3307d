/*
 * The restaurant day: Preparation, then Regular (the shutters are open and guests come), then
 * Cleanup. The clock advances with the frames; with the time limit on, a phase ends when its
 * configured length is up, and a skip ends it at once. The end of Cleanup ends the day: DayFlow
 * raises DayEnded and the clock waits until the next day is started.
 */
using System;
using Sushi.Configuration;

namespace Sushi
{
    public enum SushiDayPhase
    {
        Preparation,
        Regular,
        Cleanup,
        Evening,
    }

    public class SushiTime
    {
        private SushiCommonConfiguration.DayConfiguration config;

        public event Action<SushiDayPhase, SushiDayPhase> CurrentPhaseChanged;
        internal event Action LastPhaseEnded;

        public bool Initialized { get; private set; }
        public SushiDayPhase CurrentPhase { get; internal set; }
        public float CurrentPhaseTime { get; internal set; }
        public bool TimeLimitEnabled { get; private set; }
        public bool IsDayOver { get; private set; }

        public void Initialize(SushiCommonConfiguration.DayConfiguration dayConfiguration)
        {
            config = dayConfiguration;
            TimeLimitEnabled = config.TimeLimitEnabled;
            CurrentPhase = SushiDayPhase.Preparation;
            CurrentPhaseTime = 0f;
            IsDayOver = false;
            Initialized = true;
        }

        public float GetPhaseLength(SushiDayPhase phase) => config.GetPhaseSeconds(phase);

        public bool CurrentDayPhaseReachedTimeLimit() => CurrentPhaseTime >= GetPhaseLength(CurrentPhase);

        public bool CanSkipPhase => Initialized && !IsDayOver;

        public void Update(float deltaTime)
        {
            if (!CanSkipPhase)
            {
                return;
            }

            CurrentPhaseTime += deltaTime;
            if (TimeLimitEnabled && CurrentDayPhaseReachedTimeLimit())
            {
                SkipPhase();
            }
        }

        /// <summary>
        /// Ends the current phase: Preparation and Regular move on to the next phase, and Cleanup
        /// ends the day.
        /// </summary>
        public void SkipPhase()
        {
            if (!CanSkipPhase)
            {
                return;
            }

            if (CurrentPhase == SushiDayPhase.Cleanup)
            {
                IsDayOver = true;
                LastPhaseEnded?.Invoke();
                return;
            }

            ChangePhase(CurrentPhase + 1);
        }

        internal void StartNextDay()
        {
            IsDayOver = false;
            ChangePhase(SushiDayPhase.Preparation);
        }

        private void ChangePhase(SushiDayPhase phase)
        {
            SushiDayPhase previous = CurrentPhase;
            CurrentPhase = phase;
            CurrentPhaseTime = 0f;
            CurrentPhaseChanged?.Invoke(previous, phase);
        }
    }

    /// <summary>
    /// Counts the days: DayEnded is raised when the last phase of the current day ends, and
    /// StartNextDay begins the next one.
    /// </summary>
    public class DayFlow
    {
        private readonly SushiTime sushiTime;

        public DayFlow(SushiTime sushiTime)
        {
            this.sushiTime = sushiTime;
            sushiTime.LastPhaseEnded += () => DayEnded?.Invoke();
        }

        public event Action DayEnded;

        public int CurrentDay { get; internal set; } = 1;

        public void StartNextDay()
        {
            if (sushiTime.IsDayOver)
            {
                CurrentDay++;
                sushiTime.StartNextDay();
            }
        }
    }
}
