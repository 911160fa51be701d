/*
 * Loads, edits and saves one address of the current user. OnCreateAsync reads the address for the
 * user's PcfCode and AdrType and fills Countries and a code-to-name dictionary. PayCode and
 * Country each rewrite the other's backing field so the code and the name stay matched. Zip code,
 * city and street lookups go to the address service only for a French PayCode, and assigning
 * Feature copies its city, postcode and street into the fields. CanSave compares the fields with
 * the loaded Model, and OnSaveAsync stamps the record before sending it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Discovery.BusinessLogic.Helper;
using Discovery.ViewModels.Forms;
using System.Collections.Generic;
using System.Linq;
using Discovery.BusinessLogic.Services;
using Discovery.Dto.Address;
using Microsoft.AspNetCore.Components.Forms;
using ZalnoMex.Blazor.MVVM;
using Discovery.BusinessLogic.Models;

namespace Discovery.ViewModels.ViewModel
{
    public class AddressViewModel : WithFormViewModelBase<AddressModel>, IAddressViewModel, IWithFormViewModel
    {
        private const string ClientResourceQualifiedName = "Components.DiscoveryAddress.Address";
        private readonly IUserService _userService;
        private readonly IAddressService _addressService;
        private readonly IErrorsService _errorsService;
        private readonly ICountryService _countryService;
        /// <summary>
        /// Stays null until OnCreateAsync runs; CountriesAsDataSourceAsync and IsValidCountry read
        /// it, so they need that call first.
        /// </summary>
        private IReadOnlyDictionary<string,string> _countriesAsDataSource;
        /// <summary>
        /// One shared empty result for skipped or fruitless searches, so the search methods never
        /// return null.
        /// </summary>
        private static readonly IReadOnlyDictionary<Feature, string> EmptyFeatureDictionary = new Dictionary<Feature, string>();
        private string _adrRue;
        private string _adrCp;
        private string _adrVille;
        private string _payCode;
        private string _adrComp;
        private string _adrBatiment;
        private string _country;                // Pays mentionné dans les infos de l'adresse
        /// <summary>
        /// Last chosen search result; SearchAsync also passes it to the address service as the
        /// bounding area.
        /// </summary>
        private Feature _feature;
        public AddressViewModel(IUserService userService,
                                 IAddressService addressService,
                                 IErrorsService errorsService,
                                 ICountryService countryService)
        {
            _userService = userService;
            _addressService = addressService;
            _errorsService = errorsService;
            _countryService = countryService;
        }
        public string AdrRue
        {
            get { return _adrRue; }
            set { SetProperty(ref _adrRue, value); }
        }
        public string AdrCp
        {
            get { return _adrCp; }
            set { SetProperty(ref _adrCp, value); }
        }
        public string AdrVille
        {
            get { return _adrVille; }
            set { SetProperty(ref _adrVille, value); }
        }
        public string PayCode
        {
            get => _payCode;
            set
            {
                // The country name is looked up only when SetProperty reports a change.
                if (SetProperty(ref _payCode, value))
                {
                    // Synchroniser le pays pour afficher immédiatement le nouveau pays saisi
                    _country = Countries.FirstOrDefault(f => f.PayCode == _payCode)?.PayNom;
                    StateHasChanged();
                }
            }
        }
        public string AdrComp
        {
            get { return _adrComp; }
            set { SetProperty(ref _adrComp, value); }
        }
        public string AdrBatiment
        {
            get { return _adrBatiment; }
            set { SetProperty(ref _adrBatiment, value); }
        }
        public string AdrType { get; set; }
        public bool ReadOnly { get; set; }
        public string Country
        {
            get => _country;
            set
            {
                // A null value is ignored, so this setter cannot clear the country, and assigning
                // the same text does nothing.
                if (value == null || _country == value)
                {
                    return;
                }
                _country = StringHelper.NormalizeSpace(value);
                //résolution du champ updatedPaysCode
                var updatedPaysCode = Countries.FirstOrDefault(f => StringHelper.Flatten(f.PayNom) == StringHelper.Flatten(_country))?.PayCode ?? string.Empty;
                // Writes _payCode directly so the PayCode setter does not replace the typed name
                // with the list's name. When the code is unchanged, for example two unrecognized
                // names in a row both giving "", Country is raised by hand so the view still
                // refreshes.
                if (!SetProperty(ref _payCode, updatedPaysCode))
                {
                    // Pays non reconnu, venant du fournisseur d'adresse, on passe par un champ procy   pour déclencher l'affectation du code pays
                    OnPropertyChanged(new ViewModelPropertyChangedEventArgs(nameof(Country)));
                }
            }
        }
        public Feature Feature
        {
            get
            {
                return _feature;
            }
            // ApplyFeatureValues reads Feature.Properties, so the value assigned here has to be
            // non-null.
            set
            {
                _feature = value;
                ApplyFeatureValues();
            }
        }
        public IEnumerable<PaysModel> Countries { get; set; }
        public int SearchMillisSpan => 150;
        /// <summary>
        /// The view must pass its EditContext before the first render; Reset also relies on it.
        /// </summary>
        public override void OnAfterRender(bool firstRender)
        {
            if (firstRender && ((IWithFormViewModel)this).EditContext == null)
            {
                throw new InvalidOperationException($"Vous devez fournir une valeur à la propriété '{nameof(IWithFormViewModel.EditContext)}'." +
                                                    $"Propager le '{typeof(EditContext)}' associé à la vue.");
            }
            base.OnAfterRender(firstRender);
        }
        /// <summary>
        /// Explicit interface member, reachable only through a cast to IWithFormViewModel, as in
        /// OnAfterRender and Reset.
        /// </summary>
        EditContext IWithFormViewModel.EditContext { get; set; }

        /// <summary>
        /// Initialiser l'objet CompanyAddressModel et la liste des Countries
        /// </summary>
        /// <returns>
        /// L'objet CompanyAddressModel instancié et alimenté par les informations de l'utilisateur authentifié
        /// </returns>
        public override async Task<object> OnCreateAsync()
        {
            var pcfCode = _userService.PcfCode;
            // The address is fetched by the current user's code and the AdrType set on this
            // instance, so AdrType must be assigned before creation.
            var companyAddressModel = await _addressService.GetAddressByType(pcfCode, AdrType);
            Countries = await _countryService.Get();
            // ToDictionary throws if two countries share a PayCode.
            _countriesAsDataSource = Countries.ToDictionary(k => k.PayCode, v => v.PayNom);
            // The stored record carries only a code, so the display name is added here; an unknown
            // code leaves Country null.
            companyAddressModel.Country = Countries.FirstOrDefault(f => f.PayCode == companyAddressModel.PayCode)?.PayNom;
            return companyAddressModel;
        }

        public override bool CanSave()
        {
            // False when no model has been loaded, whatever the fields hold.
            return Model != null && HasPendingChanges();
        }

        /// <summary>
        /// Déterminer si l'utilisateur à effectué au moins une modificaation des informations de l'adresse
        /// </summary>
        /// <returns>
        /// True: Au moins une info à changé
        /// False: Aucune information changée
        /// </returns>
        private bool HasPendingChanges()
        {
            // True as soon as one field differs. AdrCp is compared as typed while the others pass
            // through StringHelper.Flatten. PayCode is not compared itself; a country change shows
            // through Country.
            return 
                !IsStringPropertyEquivalent(StringHelper.Flatten(AdrComp), StringHelper.Flatten(Model.AdrComp)) ||
                !IsStringPropertyEquivalent(StringHelper.Flatten(AdrBatiment), StringHelper.Flatten(Model.AdrBatiment)) ||
                !IsStringPropertyEquivalent(AdrCp, Model.AdrCp) ||
                !IsStringPropertyEquivalent(StringHelper.Flatten(AdrRue), StringHelper.Flatten(Model.AdrRue)) ||
                !IsStringPropertyEquivalent(StringHelper.Flatten(AdrVille), StringHelper.Flatten(Model.AdrVille))||
                !IsStringPropertyEquivalent(StringHelper.Flatten(Country), StringHelper.Flatten(Model.Country))
                ;
        }

        private static bool IsStringPropertyEquivalent(string viewModelProperty, string modelProperty)
        {
            // Empty and null are treated alike, so AdrComp "" against a model value of null counts
            // as unchanged; a lone space is not empty and counts as a value.
            return (string.IsNullOrEmpty(viewModelProperty) ? null : viewModelProperty) ==
                   (string.IsNullOrEmpty(modelProperty) ? null : modelProperty);
        }

        /// <summary>
        /// Sauvegarder l'objet coté serveur (WS)
        /// </summary>
        /// <param name="model">L'objet à sauvegarder</param>
        /// <returns>
        /// L'objet sauvegardé notifiant ainsi la réussite à l'appelant
        /// </returns>

        public override async Task<object> OnSaveAsync(object model)
        {
            //Récupérer le pcfCode et l'objet à sauvegarder
            var pcfCode = _userService.PcfCode;
            // The object to save is expected to be an AddressModel.
            var objModel = model as AddressModel;
            
            
            // The postcode comes from the view model field, with whitespace removed by
            // StringHelper.RemoveWhiteSpace, not from the passed model.
            objModel.AdrCp = StringHelper.RemoveWhiteSpace(AdrCp);

            // Each of these three address types gets a fixed AdrNom; any other type keeps the
            // AdrNom already on the model.
            if (AdrType == AddressService.AddressTypeToString(BusinessLogic.Enumerations.AddressTypes.SocietePhysique))
            {
                objModel.AdrNom = "Société";
            }

            if (AdrType == AddressService.AddressTypeToString(BusinessLogic.Enumerations.AddressTypes.Livraison))
            {
                objModel.AdrNom = "Livraison";
            }
            if (AdrType == AddressService.AddressTypeToString(BusinessLogic.Enumerations.AddressTypes.Facturation))
            {
                objModel.AdrNom = "Facturation";
            }

            // The country name saved is the view model's, which may differ from the list's
            // spelling.
            objModel.Country = Country;
            var authentifiedUserEmail = _userService.AuthentifiedUser.Email;
            // The modifier is cut to at most 20 characters: a 25-character email keeps only its
            // first 20.
            objModel.AdrModificator = authentifiedUserEmail.Length > 20 ? authentifiedUserEmail.Substring(0, 20) : authentifiedUserEmail;

            //Appel de la methode de sauvegarde cote serveur
            if (!await _addressService.UpdateAddress(pcfCode, objModel))
            {
                // A failed update returns an ErrorReturn instead of throwing, so the caller must
                // check the result's type.
                return new ErrorReturn
                {
                    HasErrors = true,
                    ErrorTitle = "Erreur lors de la mise à jour de l'adresse",
                    ErrorMessage = $"Une erreur est suvenue empêchant la sauvegarde des données.<br/>Veuillez réessayer ultérieurement "
                };
            }
            // retourner l'objet ordonnant ainsi le changement d'état
            return model;
        }

        /// <summary>
        /// Annule tout modification apportées par l'utilisateur.
        /// </summary>
        /// <returns></returns>
        public async Task Reset()
        {
            // Changes are discarded first, then the validation messages are cleared; this needs
            // the EditContext set by the view.
            await DiscardChangeAsync();
            ((IWithFormViewModel) this).EditContext.ResetValidation();
        }
        
        /// <summary>
        /// The search text, count and token are ignored; every call returns the full country
        /// dictionary loaded in OnCreateAsync.
        /// </summary>
        public async Task<IReadOnlyDictionary<string, string>> CountriesAsDataSourceAsync(string _, int resultCount, CancellationToken token)
        {
            return await Task.FromResult(_countriesAsDataSource);
        }
        
        public async Task<IReadOnlyDictionary<Feature, string>> ZipCodeDataSourceAsync(string word, int resultCount, CancellationToken token)
        {
            // Zip code and city both run a municipality search and differ only in which property
            // becomes the displayed value.
            return await SearchByMunicipalityAsync(word, resultCount, token, ZipCodeValueSelector);
        }
        
        public async Task<IReadOnlyDictionary<Feature, string>> CityDataSourceAsync(string word, int resultCount, CancellationToken token)
        {
            return await SearchByMunicipalityAsync(word, resultCount, token, CityValueSelector);
        }
        
        public async Task<IReadOnlyDictionary<Feature, string>> StreetDataSourceAsync(string word, int resultCount, CancellationToken token)
        {
            return await SearchByHouseNumberAsync(word, resultCount, token);
        }
        
        private async Task<IReadOnlyDictionary<Feature, string>> SearchByMunicipalityAsync(string searchWord,
            int resultCount,
            CancellationToken token,
            Func<Feature, string> valueSelector)
        {
            return await SearchAsync("municipality", searchWord, resultCount, token, valueSelector);
        }
        private async Task<IReadOnlyDictionary<Feature, string>> SearchByHouseNumberAsync(string searchWord,
            int resultCount,
            CancellationToken token)
        {
            return await SearchAsync("housenumber", searchWord, resultCount, token, StreetValueSelector);
        }
        private async Task<IReadOnlyDictionary<Feature, string>> SearchAsync(string searchType,
            string searchWord,
            int resultCount, 
            CancellationToken token,
            Func<Feature, string> valueSelector)
        {
            // A non-French PayCode skips the service call entirely.
            if (!_addressService.IsFrenchCountry(PayCode))
            {
                return EmptyFeatureDictionary;
            }
            // Without a chosen feature, an empty Feature is sent as the bounding value.
            var bounding = Feature ?? new Feature();
            var searchResult = await _addressService.Search(searchType, searchWord, resultCount, bounding, token);
            if (searchResult?.Features == null || !searchResult.Features.Any())
            {
                return EmptyFeatureDictionary;
            }
            // While nothing has been chosen yet, the first result whose city or postcode matches
            // the current fields is adopted. The Feature setter then overwrites AdrVille, AdrCp
            // and, for a housenumber result, AdrRue.
            if (Feature == null)
            {
                var matching = searchResult.Features.FirstOrDefault(MatchingMunicipalityPredicate);
                if (matching != null)
                {
                    Feature = matching;
                }
            }
            // Results whose display value is null are dropped; the keys are the Feature objects
            // themselves.
            return searchResult.Features.Where(w => valueSelector(w) != null).ToDictionary(k => k, valueSelector);
        }

        private static string ZipCodeValueSelector(Feature feature)
        {
            return feature.Properties.Postcode;
        }
        private static string CityValueSelector(Feature feature)
        {
            return feature.Properties.City;
        }
        /// <summary>
        /// A result with a blank street shows its Name; otherwise it shows the house number and the
        /// street, such as "12 Rue Nationale".
        /// </summary>
        private static string StreetValueSelector(Feature feature)
        {
            if (string.IsNullOrWhiteSpace(feature.Properties.Street))
            {
                return feature.Properties.Name;
            }
            return $"{feature.Properties.Housenumber} {feature.Properties.Street}";
        }
        private bool MatchingMunicipalityPredicate(Feature feature)
        {
            return feature.Properties.City == AdrVille ||
                   feature.Properties.Postcode == AdrCp;
        }
        private void ApplyFeatureValues()
        {
            AdrVille = Feature.Properties.City;
            AdrCp = Feature.Properties.Postcode;
            // Only housenumber results change the street; a municipality result sets only the city
            // and the postcode.
            if (Feature.Properties.Type == "housenumber")
            {
                if (Feature.Properties.Street != null)
                {
                    AdrRue = $"{Feature.Properties.Housenumber} {Feature.Properties.Street}";
                }
                else 
                {
                    AdrRue = Feature.Properties.Name;
                }
            }
            StateHasChanged();
        }

        /// <summary>
        /// Donne le format d'affichage d'une adresse résumée au style [Code postal]_Commune
        /// Exemple: 74230_Talloires-Montmin
        /// </summary>
        /// <param name="dataPair">Une paire code postal-commume</param>
        /// <returns>une chaine représentant la paire formatté</returns>
        public string FormatMunicipalityData(KeyValuePair<Feature, string> dataPair)
        {
            // Built from the Feature key, not from the dictionary value, and separated by a space,
            // for example "37000 Tours".
            return $"{dataPair.Key.Properties.Postcode} {dataPair.Key.Properties.City}";
        }

        /// <summary>
        /// Donne le format d'affichage d'une voie résumée au style [Nom de Voie] [Code postal] [Commune]
        /// Exemple: Rue Nationale <fond déférent> 37000 Tours 
        /// </summary>
        /// <param name="dataPair">La paire tronçon-commune</param>
        /// <returns>une chaine de caractère représentant la paire formatté</returns>
        public string FormatStreetData(KeyValuePair<Feature, string> dataPair)
        {
            // The markup holds two spans: the street, or the name when the street is blank, then a
            // nested pair with the postcode and the city.
            if (String.IsNullOrWhiteSpace(dataPair.Key.Properties.Street))
            {
                return $@"<span>{dataPair.Key.Properties.Name}</span>" +
                       $@"<span><span>{dataPair.Key.Properties.Postcode}</span><span>{dataPair.Key.Properties.City}</span></span>";
            }
            return $@"<span>{dataPair.Key.Properties.Housenumber} {dataPair.Key.Properties.Street}</span>" +
                   $@"<span><span>{dataPair.Key.Properties.Postcode}</span><span>{dataPair.Key.Properties.City}</span></span>";

        }

        /// <summary>
        /// Vérifie si le code du pays est valide
        /// </summary>
        /// <param name="countryCode">Le code du pays à verifier ( Code ISO : 3 caractères)</param>
        /// <returns>True si le pays est valide, False sinon</returns>
        public bool IsValidCountry(string countryCode)
        {
            // Null or blank codes are rejected before the dictionary is checked.
            if( string.IsNullOrWhiteSpace(countryCode))
            {
                return false;
            }
            // The match is exact and case-sensitive against the codes loaded in OnCreateAsync.
            return _countriesAsDataSource.Keys.Contains(countryCode);
        }
    }
}
