/*
 * Starts the kitchen and runs the number of frames given on the command line (default 600) at
 * 1/60 s each, then prints the day phase it reached.
 */
using System;
using Sushi;

namespace Sushi.Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
            Kitchen kitchen = Kitchen.Build();
            kitchen.Step();
            Console.WriteLine($"Started day {Game.CurrentSushiGameService.DayFlow.CurrentDay} in {Game.CurrentSushiGameService.SushiTime.CurrentPhase} with {PlayerStats.Me.Cash} cash.");
            kitchen.Step(frames - 1);
            Console.WriteLine($"After {frames} frames: day {Game.CurrentSushiGameService.DayFlow.CurrentDay}, phase {Game.CurrentSushiGameService.SushiTime.CurrentPhase}.");
            return 0;
        }
    }
}
