/*
 * Contracts for reading and updating a tier's address by type, checking whether a country code is
 * French, searching the address provider, and listing countries. AddressService turns an
 * AddressTypes value into its AdrType string.
 */
using Discovery.BusinessLogic.Enumerations;
using Discovery.BusinessLogic.Models;
using Discovery.Dto.Address;

namespace Discovery.BusinessLogic.Services;

public interface IAddressService
{
    /// <summary>
    /// addressType is the enum name that AddressService.AddressTypeToString gives, for example
    /// "Facturation" for AddressTypes.Facturation.
    /// </summary>
    Task<AddressModel> GetAddressByType(string pcfCode, string addressType);
    Task<bool> UpdateAddress(string pcfCode, AddressModel address);
    bool IsFrenchCountry(string payCode);
    /// <summary>
    /// Search takes a result count, a bounding Feature and a CancellationToken along with the
    /// search type and word.
    /// </summary>
    Task<AddressSearchResult> Search(string searchType, string searchWord, int resultCount, Feature bounding, CancellationToken token);
}

public interface ICountryService
{
    Task<IEnumerable<PaysModel>> Get();
}

public interface IErrorsService
{
}

public static class AddressService
{
    /// <summary>
    /// Le code AdrType d'un type d'adresse : son nom.
    /// </summary>
    public static string AddressTypeToString(AddressTypes addressType) => addressType.ToString();
}
