/*
 * Formats a time span for labels: minutes and seconds, with hours and days in front when there
 * are any.
 */
namespace CS
{
    public static class TimeCounterUI
    {
        public static string GetTimeText(int days, int hours, int minutes, int seconds)
        {
            if (days > 0)
            {
                return $"{days}d {hours:D2}:{minutes:D2}:{seconds:D2}";
            }

            return hours > 0 ? $"{hours}:{minutes:D2}:{seconds:D2}" : $"{minutes:D2}:{seconds:D2}";
        }
    }
}
