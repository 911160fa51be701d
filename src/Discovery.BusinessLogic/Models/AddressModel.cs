/*
 * Postal address fields exchanged with IAddressService, and the country entries from
 * ICountryService. PayCode links an address to a PaysModel.
 */
namespace Discovery.BusinessLogic.Models;

public class AddressModel
{
    public string AdrNom { get; set; }
    public string AdrRue { get; set; }
    public string AdrComp { get; set; }
    public string AdrBatiment { get; set; }
    public string AdrCp { get; set; }
    public string AdrVille { get; set; }
    public string PayCode { get; set; }
    public string Country { get; set; }
    public string AdrModificator { get; set; }
}

public class PaysModel
{
    public string PayCode { get; set; }
    public string PayNom { get; set; }
}
