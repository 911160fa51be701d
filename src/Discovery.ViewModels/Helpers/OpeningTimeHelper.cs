/*
 * Builds a French sentence describing opening periods, such as "du lundi au mercredi et le
 * vendredi de 9h00 à 12h00". The input is split by a Group extension. Within each group, runs of
 * consecutive days or months are merged into joined labels, and those labels are followed by the
 * hour ranges of the group's first element. Labels, ranges and groups are each joined with commas
 * and "et".
 */
using Discovery.BusinessLogic.Models;
using System.Text;

namespace Discovery.ViewModels.Helpers;

public static class OpeningTimeHelper
{
    public static string GetOpeningTimeString(IEnumerable<OpeningTime> openingTimes)
    {
        var builder = new StringBuilder();

        // Turned into an array so the group count is known when choosing the separator after each
        // group.
        var openingTimeGroups = openingTimes.Group().ToArray();
        var openingTimeGroupIndex = 0;
        foreach (var openingTimeGroup in openingTimeGroups)
        {
            var openingTimeType = OpeningTimeTypes.Closed;
            var firstJoinedOpeningTime = true;
            var previousTimeIndex = 0;
            // Per-group state: the run being built, the previous element's index for gap
            // detection, and the current run's kind; the null is replaced by the first element
            // before any use.
            JoinedOpeningTime joinedOpeningTime = null!;
            var joinedOpeningTimes = new List<JoinedOpeningTime>();

            foreach (var openingTime in openingTimeGroup)
            {
                if (firstJoinedOpeningTime)
                {
                    previousTimeIndex = GetTimeIndex(openingTime);
                    openingTimeType = openingTime.OpeningTimeType;
                    joinedOpeningTime = new JoinedOpeningTime { IsDayOfWeek = openingTimeType == OpeningTimeTypes.DayOfWeek };
                }

                // A switch between day-of-week and month entries closes the current run and opens
                // a new one. The gap check below is then skipped because the flag is true again.
                if (openingTimeType != openingTime.OpeningTimeType)
                {
                    firstJoinedOpeningTime = true;
                    openingTimeType = openingTime.OpeningTimeType;
                    joinedOpeningTimes.Add(joinedOpeningTime);
                    joinedOpeningTime = new JoinedOpeningTime { IsDayOfWeek = openingTimeType == OpeningTimeTypes.DayOfWeek };
                }

                var currentTimeIndex = GetTimeIndex(openingTime);
                // Any step other than exactly one closes the run. For Monday(1), Tuesday(2),
                // Friday(5), Friday gives 5 - 2 = 3, so "du lundi au mardi" is stored and Friday
                // starts a new run. Repeated or descending entries also break a run.
                if (!firstJoinedOpeningTime && currentTimeIndex - previousTimeIndex != 1)
                {
                    firstJoinedOpeningTime = true;
                    joinedOpeningTimes.Add(joinedOpeningTime);
                    joinedOpeningTime = new JoinedOpeningTime { IsDayOfWeek = openingTimeType == OpeningTimeTypes.DayOfWeek };
                }

                // The first element of a run sets its start label. Each later one overwrites the
                // end label, so the end is the last consecutive element.
                if (firstJoinedOpeningTime)
                {
                    joinedOpeningTime.StartLabel = GetTimeString(openingTime);
                }
                else
                {
                    joinedOpeningTime.EndLabel = GetTimeString(openingTime);
                }

                previousTimeIndex = currentTimeIndex;
                firstJoinedOpeningTime = false;
            }

            // Stores the last open run, which the loop itself never adds.
            joinedOpeningTimes.Add(joinedOpeningTime);

            var joinedOpeningTimesIndex = 0;
            foreach (var joinedTime in joinedOpeningTimes)
            {
                builder.Append(joinedTime.ToString());
                // Adds ", " before all but the last two, " et " between the last two, and a space
                // after the last so the hours follow; three runs give "A, B et C ".
                if (joinedOpeningTimesIndex < joinedOpeningTimes.Count - 2)
                {
                    builder.Append(", ");
                }
                else if (joinedOpeningTimesIndex == joinedOpeningTimes.Count - 2)
                {
                    builder.Append(" et ");
                }
                else
                {
                    builder.Append(' ');
                }
                joinedOpeningTimesIndex++;
            }

            var dateTimeRangesIndex = 0;
            var dateTimeRangesCount = openingTimeGroup.First().OpeningTimeRanges.Length;
            // The last range gets no separator; the group separator below follows it directly.
            foreach (var dateTimeRange in openingTimeGroup.First().OpeningTimeRanges)
            {
                builder.Append(GetTimeRangeString(dateTimeRange));
                if (dateTimeRangesIndex < dateTimeRangesCount - 2)
                {
                    builder.Append(", ");
                }
                else if (dateTimeRangesIndex == dateTimeRangesCount - 2)
                {
                    builder.Append(" et ");
                }

                dateTimeRangesIndex++;
            }

            if (openingTimeGroupIndex < openingTimeGroups.Length - 2)
            {
                builder.Append(", ");
            }
            else if (openingTimeGroupIndex == openingTimeGroups.Length - 2)
            {
                builder.Append(" et ");
            }

            openingTimeGroupIndex++;
        }

        // Trim removes the trailing space left when the last group has no hour ranges.
        return builder.ToString().Trim();
    }

    /// <summary>
    /// Gives the ordinal for the consecutiveness test. Remapping Sunday from 0 to 7 lets
    /// Saturday(6) and Sunday merge into "du samedi au dimanche", and keeps Sunday from counting as
    /// adjacent to Monday(1).
    /// </summary>
    private static int GetTimeIndex(OpeningTime openingTime)
    {
        var result = openingTime.OpeningTimeType == OpeningTimeTypes.DayOfWeek ? (int)openingTime.DayOfWeek : openingTime.Month;
        if (result == 0)
        {
            result = 7; // Sunday is associated to a zero day of week; so we need to re-associate it.
        }

        return result;
    }

    public static string GetTimeString(OpeningTime openingTime)
    {
        if (openingTime.OpeningTimeType == OpeningTimeTypes.DayOfWeek)
        {
            return GetDayString(openingTime.DayOfWeek);
        }
        else
        {
            return GetMonthString(openingTime.Month);
        }
    }

    private static string GetDayString(DayOfWeek dayOfWeek)
    {
        return dayOfWeek switch
        {
            DayOfWeek.Monday => "lundi",
            DayOfWeek.Tuesday => "mardi",
            DayOfWeek.Wednesday => "mercredi",
            DayOfWeek.Thursday => "jeudi",
            DayOfWeek.Friday => "vendredi",
            DayOfWeek.Saturday => "samedi",
            DayOfWeek.Sunday => "dimanche",
            _ => string.Empty
        };
    }

    public static string GetMonthString(int month)
    {
        return month switch
        {
            1 => "janvier",
            2 => "février",
            3 => "mars",
            4 => "avril",
            5 => "mai",
            6 => "juin",
            7 => "juillet",
            8 => "août",
            9 => "septembre",
            10 => "octobre",
            11 => "novembre",
            12 => "décembre",
            _ => string.Empty
        };
    }

    /// <summary>
    /// H'h'mm prints unpadded hours and two-digit minutes: 9:05 to 14:30 becomes "de 9h05 à 14h30".
    /// </summary>
    private static string GetTimeRangeString(DateTimeRange dateTimeRange)
    {
        return $"de {dateTimeRange.StartTime:H'h'mm} à {dateTimeRange.EndTime:H'h'mm}";
    }

    /// <summary>
    /// One merged run; ToString picks articles by kind: "le lundi", "en mars", "du lundi au
    /// mercredi", "de mars à mai".
    /// </summary>
    private class JoinedOpeningTime
    {
        public bool IsDayOfWeek { get; set; }
        public string StartLabel { get; set; }
        public string EndLabel { get; set; }

        public override string ToString()
        {
            var dayOrMonthText = IsDayOfWeek ? "le" : "en";
            var fromText = IsDayOfWeek ? "du" : "de";
            var toText = IsDayOfWeek ? "au" : "à";
            // A single-element run never gets an end label, so an empty end selects the single
            // form.
            if (string.IsNullOrEmpty(EndLabel))
            {
                return dayOrMonthText + ' ' + StartLabel;
            }

            return $"{fromText} {StartLabel} {toText} {EndLabel}";
        }
    }
}
