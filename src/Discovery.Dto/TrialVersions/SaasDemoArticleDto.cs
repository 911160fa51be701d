/*
 * Demo articles for trial versions: the full list, and the articles available to a tier, which
 * also carry a country code.
 */
namespace Discovery.Dto.TrialVersions;

public class SaasDemoArticleDto
{
    public string ArtCode { get; set; }
    public string Label { get; set; }
    public string ShortName { get; set; }
}

public class SaasDemoArticleAvailableDto
{
    public string ArtCode { get; set; }
    public string Label { get; set; }
    public string ShortName { get; set; }
    public string CountryCode { get; set; }
}
