using Discovery.BusinessLogic.Models;
using Discovery.ViewModels.Helpers;

namespace Discovery.ViewModels.Tests;

public class OpeningTimeHelperTests
{
    /// <summary>
    /// Hour pairs become ranges on DateTime.MinValue. DayOfWeek and Month get the same number, and
    /// OpeningTimeType decides which one is read.
    /// </summary>
    private static OpeningTime Open(int dayOrMonth, bool month, params int[] hours) => new()
    {
        OpeningTimeType = month ? OpeningTimeTypes.Month : OpeningTimeTypes.DayOfWeek, DayOfWeek = (DayOfWeek)dayOrMonth, Month = dayOrMonth,
        OpeningTimeRanges = hours.Chunk(2).Select(h => new DateTimeRange(DateTime.MinValue.AddHours(h[0]), DateTime.MinValue.AddHours(h[1]))).ToArray()
    };

    [Fact]
    public void Describes_days_and_months_in_French()
    {
        // Days 1 to 5 share the same hours and merge into one range. A Closed entry adds nothing
        // to the text.
        var days = new[] { 1, 2, 3, 4, 5 }.Select(d => Open(d, false, 9, 12, 14, 18)).Append(Open(6, false, 9, 12)).Append(new OpeningTime { OpeningTimeType = OpeningTimeTypes.Closed });
        var months = new[] { 1, 2, 3, 8 }.Select(m => Open(m, true, 8, 17));

        Assert.Equal("du lundi au vendredi de 9h00 à 12h00 et de 14h00 à 18h00 et le samedi de 9h00 à 12h00", OpeningTimeHelper.GetOpeningTimeString(days));
        // Months 1 to 3 merge into a range, while August stays on its own.
        Assert.Equal("de janvier à mars et en août de 8h00 à 17h00", OpeningTimeHelper.GetOpeningTimeString(months));
    }
}
