/*
 * Shortens a number with at most one decimal and a K or M suffix, for example 1230 becomes "1.2K".
 * Invariant culture keeps the decimal point a '.' whatever the locale.
 */
using System.Globalization;

public class ConvertNumber
{
    /// <summary>
    /// 950 -> "950", 1200 -> "1.2K", 3400000 -> "3.4M".
    /// </summary>
    public static string GetAbreviation(float number)
    {
        if (number >= 1000000f)
        {
            return (number / 1000000f).ToString("0.#", CultureInfo.InvariantCulture) + "M";
        }
        if (number >= 1000f)
        {
            return (number / 1000f).ToString("0.#", CultureInfo.InvariantCulture) + "K";
        }
        return number.ToString("0.#", CultureInfo.InvariantCulture);
    }
}
