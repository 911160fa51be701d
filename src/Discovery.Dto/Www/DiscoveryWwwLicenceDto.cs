/*
 * A licence number with its article label, code and short name.
 */
namespace Discovery.Dto.Www;

public class DiscoveryWwwLicenceDto
{
    public int LicenceNumero { get; set; }
    public string ArticleLabel { get; set; }
    public string ArticleCode { get; set; }
    public string ArtShortName { get; set; }
}
