/*
 * The same scene singleton under the older WIUtils name: Me is LanleTix.TemporalSingleton's.
 */
namespace WIUtils
{
    public abstract class TemporalSingleton<T> : LanleTix.TemporalSingleton<T> where T : TemporalSingleton<T>
    {
    }
}
