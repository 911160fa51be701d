/*
 * Declares an address form view model with bindable address fields, a selected Feature and a
 * country list. Async lookups return suggestion dictionaries for country, zip code, city and
 * street; each takes a search word, a result count and a cancellation token. A country-code check
 * and a Reset round out the contract, and form validation comes from IWithFormViewModel.
 */
using Discovery.BusinessLogic.Models;
using Discovery.Dto.Address;
using Discovery.ViewModels.Forms;
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.ViewModel;
public interface IAddressViewModel : IViewModel<AddressModel>, IWithFormViewModel
{

    //Fields and Data bindings
    string AdrRue { get; set; }
    string AdrCp { get; set; }
    string AdrVille { get; set; }
    string PayCode { get; set; }
    string AdrComp { get; set; }
    string AdrBatiment { get; set; }
    string AdrType { get; set; }
    string Country { get; set; }
    Feature Feature { get; set; }
    IEnumerable<PaysModel> Countries { get; set; }
    int SearchMillisSpan { get; }
    bool ReadOnly { get; set; }



    //Methods
    Task<IReadOnlyDictionary<string, string>> CountriesAsDataSourceAsync(string word, int resultCount, CancellationToken token);
    /// <summary>
    /// Each entry of the returned dictionary is a KeyValuePair&lt;Feature, string&gt;, which is the
    /// parameter type of FormatMunicipalityData and FormatStreetData.
    /// </summary>
    Task<IReadOnlyDictionary<Feature, string>> ZipCodeDataSourceAsync(string word, int resultCount, CancellationToken token);
    Task<IReadOnlyDictionary<Feature, string>> CityDataSourceAsync(string word, int resultCount, CancellationToken token);
    Task<IReadOnlyDictionary<Feature, string>> StreetDataSourceAsync(string word, int resultCount, CancellationToken token);
    string FormatMunicipalityData(KeyValuePair<Feature, string> dataPair);
    string FormatStreetData(KeyValuePair<Feature, string> dataPair);
    /// <summary>
    /// Checks a country code; IsValidCountry takes a code string, while CountriesAsDataSourceAsync
    /// returns string-keyed entries.
    /// </summary>
    bool IsValidCountry(string countryCode);
    Task Reset();
}
