/*
 * Export formats, and the data the export methods return.
 */
namespace Discovery.Dto.Exports;

public enum ExportType
{
    Csv,
    Excel
}

public class ExportDataDto
{
}
