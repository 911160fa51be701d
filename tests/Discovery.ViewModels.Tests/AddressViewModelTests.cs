/*
 * Drives AddressViewModel and BillAddressViewModel against NSubstitute doubles and checks what the
 * form sends to the address service and what it shows. LoadAsync stubs the signed-in user, the
 * stored address and the country list, then takes the form through OnInitializedAsync and
 * OnAfterRender(true), the order a view uses. The substitutes are fields handed to the form, so
 * stubs a test adds after loading, such as UpdateAddress or Search, still apply to the form's
 * later calls.
 */
using Discovery.BusinessLogic.Enumerations;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.Dto.Address;
using Discovery.ViewModels.ViewModel;

namespace Discovery.ViewModels.Tests;

public class AddressViewModelTests
{
    private readonly IUserService _user = Substitute.For<IUserService>();
    private readonly IAddressService _address = Substitute.For<IAddressService>();
    private readonly ICountryService _country = Substitute.For<ICountryService>();
    private readonly UserModel _me = new() { Email = "jean.dupont@entreprise.fr" };

    private async Task<AddressViewModel> LoadAsync(string type = "Company", BillAddressViewModel page = null)
    {
        _user.PcfCode.Returns("PCF");
        _user.AuthentifiedUser.Returns(_me);
        // The stored AdrNom is "Siège", yet the theory expects the sent name to follow the type,
        // so Livraison sends "Livraison" and only Company sends "Siège".
        _address.GetAddressByType("PCF", type).Returns(new AddressModel { AdrNom = "Siège", AdrCp = "69001", PayCode = "FR" });
        _country.Get().Returns(new PaysModel[] { new() { PayCode = "FR", PayNom = "FRANCE" }, new() { PayCode = "CI", PayNom = "COTE D'IVOIRE" } });
        var form = new AddressViewModel(_user, _address, Substitute.For<IErrorsService>(), _country) { AdrType = type, ParentViewModel = page };
        TestHelpers.GiveEditContext(form);
        await form.OnInitializedAsync();
        form.OnAfterRender(true);
        return form;
    }

    [Theory]
    [InlineData(AddressTypes.SocietePhysique, "Société")]
    [InlineData(AddressTypes.Livraison, "Livraison")]
    [InlineData(AddressTypes.Facturation, "Facturation")]
    [InlineData(AddressTypes.Company, "Siège")]
    public async Task Saves_the_zip_without_spaces_the_country_code_name_and_email(AddressTypes type, string name)
    {
        var form = await LoadAsync(AddressService.AddressTypeToString(type));
        AddressModel sent = null;
        // Arg.Do captures the model passed to UpdateAddress, and Returns(true) makes the update
        // succeed.
        _address.UpdateAddress("PCF", Arg.Do<AddressModel>(a => sent = a)).Returns(true);
        Assert.Equal("FRANCE", form.Country);
        Assert.True(form.IsValidCountry("CI") && !form.IsValidCountry("XX"));
        form.AdrCp = "75 001";
        // Reset brings back the stored values, so the edit just made leaves nothing to save.
        await form.Reset();
        Assert.False(form.CanSave());
        form.AdrCp = "75 001";
        // The name is typed in lower case with an accent, yet CI is sent, so it matches "COTE
        // D'IVOIRE" regardless of case and accents.
        form.Country = "côte d'ivoire";

        Assert.True(await form.SaveAsync());

        Assert.Equal(("75001", name, "CI", "jean.dupont@entrepri"), (sent.AdrCp, sent.AdrNom, sent.PayCode, sent.AdrModificator));
        Assert.Equal(("75001", false), (form.AdrCp, form.CanSave()));
    }

    [Fact]
    public async Task French_suggestions_fill_the_fields()
    {
        var form = await LoadAsync();
        _address.IsFrenchCountry("FR").Returns(true);
        var street = new Feature { Properties = { Type = "housenumber", Housenumber = "1", Street = "Rue Haute", Postcode = "75001", City = "Paris" } };
        _address.Search("housenumber", "haute", 5, Arg.Any<Feature>(), default).Returns(new AddressSearchResult { Features = new[] { street } });

        var found = Assert.Single(await form.StreetDataSourceAsync("haute", 5, default));
        form.Feature = street;

        // House number "1" and street "Rue Haute" join into "1 Rue Haute"; postcode and city join
        // into "75001 Paris".
        Assert.Equal(("1 Rue Haute", "1 Rue Haute", "75001 Paris"), (found.Value, form.AdrRue, form.FormatMunicipalityData(found)));
        Assert.Equal("<span>1 Rue Haute</span><span><span>75001</span><span>Paris</span></span>", form.FormatStreetData(found));
        form.PayCode = "CI";
        Assert.Equal("COTE D'IVOIRE", form.Country);
        Assert.Empty(await form.ZipCodeDataSourceAsync("750", 5, default));
        // Search ran once in the whole test, so with CI, which IsFrenchCountry is not stubbed to
        // accept, the zip lookup made no search call.
        await _address.ReceivedWithAnyArgs(1).Search(default, default, default, default, default);
    }

    [Fact]
    public async Task Bill_page_is_read_only_for_users_and_asks_admins_before_leaving_unsaved_changes()
    {
        var nav = Substitute.For<INavigationService>();
        var modal = Substitute.For<IModalService>();
        // The modal is stubbed to answer State false, which later stops the navigation.
        modal.ShowModal(null, null).Returns(new ModalResult { State = false });
        // With a plain User profile the page is read-only and registers nothing with navigation.
        _me.Profile = "User";
        _user.AuthentifiedUser.Returns(_me);
        var page = new BillAddressViewModel(_user, nav, modal);
        await page.OnInitializedAsync();
        Assert.True(page.Readonly);
        Assert.Empty(nav.ReceivedCalls());

        _me.Profile = "Administrator";
        page = new BillAddressViewModel(_user, nav, modal);
        var form = await LoadAsync("Facturation", page);
        await page.OnInitializedAsync();
        page.OnAfterRender(true);
        var refreshes = 0;
        page.StateChanged += () => refreshes++;
        // The leave handler is the second argument of the one navigation call made while the page
        // set up.
        var leaving = (Func<LocationChangingEventArgs, Task>)nav.ReceivedCalls().Single().GetArguments()[1];
        var args = new LocationChangingEventArgs();
        form.AdrCp = "75 001";
        // UpdateAddress is not yet stubbed to succeed, so the save fails: the form keeps the error
        // title and the typed "75 001", and the page refreshes once.
        Assert.False(page.Readonly || await form.SaveAsync());
        Assert.Equal(("Erreur lors de la mise à jour de l'adresse", "75 001", 1), (form.Error.ErrorTitle, form.AdrCp, refreshes));
        // Leaving with unsaved changes asks the modal, whose false answer stops navigation.
        await leaving(args);
        Assert.True(args.StopPropagation);
        // Once the save succeeds nothing is left unsaved, so leaving is not stopped.
        _address.UpdateAddress("PCF", Arg.Any<AddressModel>()).Returns(true);
        await form.SaveAsync();
        await leaving(args = new());
        Assert.False(args.StopPropagation);
    }
}
