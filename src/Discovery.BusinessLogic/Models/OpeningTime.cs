namespace Discovery.BusinessLogic.Models;

public enum OpeningTimeTypes
{
    Closed,
    DayOfWeek,
    Month
}

public record DateTimeRange(DateTime StartTime, DateTime EndTime);

/// <summary>
/// Les plages d'ouverture d'un jour de la semaine ou d'un mois.
/// </summary>
public class OpeningTime
{
    public OpeningTimeTypes OpeningTimeType { get; set; }
    public DayOfWeek DayOfWeek { get; set; }
    public int Month { get; set; }
    public DateTimeRange[] OpeningTimeRanges { get; set; } = Array.Empty<DateTimeRange>();
}

public static class OpeningTimeExtensions
{
    /// <summary>
    /// Regroupe les jours ou mois qui ont les mêmes plages d'ouverture, dans l'ordre de leur première apparition.
    /// </summary>
    public static IEnumerable<IEnumerable<OpeningTime>> Group(this IEnumerable<OpeningTime> openingTimes)
        => openingTimes.Where(o => o.OpeningTimeType != OpeningTimeTypes.Closed).GroupBy(o => string.Join(";", o.OpeningTimeRanges.Select(r => $"{r.StartTime:HH:mm}-{r.EndTime:HH:mm}")));
}
