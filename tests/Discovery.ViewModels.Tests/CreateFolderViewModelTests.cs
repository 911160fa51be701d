/*
 * Tests folder creation: licence loading, a save that creates the folder and raises
 * CreateFolderSent, cancel and reset, and a refused save. Start runs the lifecycle in order (edit
 * context, OnInitialized, OnInitializedAsync, first render) and then sets a folder name. Its three
 * flags choose which licence list is loaded. The default "CLI" list holds licence 7 with article
 * code "A7" and licence 8 with an empty article code.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services.Saas;
using Discovery.ViewModels.ViewModel;

namespace Discovery.ViewModels.Tests;

public class CreateFolderViewModelTests
{
    private readonly ISaasFolderService _folders = Substitute.For<ISaasFolderService>();
    private readonly ISaasLicenceService _licences = Substitute.For<ISaasLicenceService>();

    public CreateFolderViewModelTests() => _licences.GetLicencesByPcfCode("PCF", "CLI")
        .Returns([new() { LicenceNumero = 7, ArticleLabel = "Compta", ArticleCode = "A7", ArtShortName = "CPT" }, new() { LicenceNumero = 8, ArticleCode = "" }]);

    private async Task<CreateFolderViewModel> Start(bool clientCreation = false, bool expert = false, bool rvd = false)
    {
        var vm = new CreateFolderViewModel(_folders, _licences) { PcfCode = "PCF", IsClientCreationFolder = clientCreation, IsExpert = expert, IsRvd = rvd };
        TestHelpers.GiveEditContext(vm);
        vm.OnInitialized();
        await vm.OnInitializedAsync();
        vm.OnAfterRender(true);
        vm.FolderName = "Mon dossier";
        return vm;
    }

    [Fact]
    public async Task Saving_creates_the_folder_and_raises_CreateFolderSent()
    {
        _folders.CreateFolder(default, default, default).ReturnsForAnyArgs(204);
        var vm = await Start();
        CreateFolderModel sent = null;
        var cancelled = false;
        // Task.FromResult(sent = f) stores the raised model and completes the handler.
        vm.CreateFolderSent += f => Task.FromResult(sent = f);
        vm.CancelFolderCreation += () => Task.FromResult(cancelled = true);
        vm.LicenceNumber = "7";
        vm.SetArtShortName("7");

        Assert.True(await vm.SaveAsync());
        // CreateFolder receives the raised model, the PCF code and the article code "A7" belonging
        // to licence 7.
        await _folders.Received().CreateFolder(sent, "PCF", "A7");
        Assert.Equal(("Compta", "CPT", "Mon dossier", "7"), (vm.licences["7"], vm.SelectedArtShortName, sent.FolderName, sent.LicenceNumber));
        // An empty selection shows "None". Reset empties the folder name to null, and OnCancel
        // raises CancelFolderCreation.
        vm.SetArtShortName("");
        vm.Reset();
        await vm.OnCancel();
        Assert.Equal(("None", null, true), (vm.SelectedArtShortName, vm.FolderName, cancelled));
    }

    [Fact]
    public async Task Each_case_loads_its_own_licences()
    {
        // Client creation by an expert loads "PRE" licences and by a reseller the reseller client
        // licences. The other two cases load "CLI" licences, hence two such calls.
        await Start(clientCreation: true, expert: true);
        await Start(clientCreation: true, rvd: true);
        await Start(clientCreation: true);
        await Start(expert: true);

        await _licences.Received(1).GetLicencesByPcfCode("PCF", "PRE");
        await _licences.Received(1).GetRvdClientLicencesByPcfCode("PCF");
        await _licences.Received(2).GetLicencesByPcfCode("PCF", "CLI");
    }

    [Fact]
    public async Task A_refused_creation_keeps_the_entered_values()
    {
        _folders.CreateFolder(default, default, default).ReturnsForAnyArgs(500);
        var vm = await Start();
        // The handler throws, so the test would fail if a 500 answer raised the event.
        vm.CreateFolderSent += _ => throw new InvalidOperationException();
        vm.LicenceNumber = "7";

        Assert.False(await vm.SaveAsync());
        // After the refusal, the typed name stays on the form while Model.FolderName remains "".
        Assert.Equal((true, "Mon dossier", ""), (vm.Error.HasErrors, vm.FolderName, vm.Model.FolderName));
    }
}
