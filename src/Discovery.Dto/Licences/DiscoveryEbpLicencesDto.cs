/*
 * A licence with its article label and a ServSaasUsers count.
 */
namespace Discovery.Dto.Licences;

public class DiscoveryEbpLicencesDto
{
    public int LicNumero { get; set; }
    public string ArtLib { get; set; }
    public int ServSaasUsers { get; set; }
}
