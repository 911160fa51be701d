/*
 * Checks when the company name change form may be saved and what it sends. The Create helper sets
 * the company type and the two file dictionaries before initialization. CanSave is expected to
 * need at least one new file, plus at least one old file for a private person. Saving fails with a
 * log message on 500, succeeds on 200, and passes the form's own Model to the service.
 */
using Discovery.BusinessLogic.Enumerations;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.ViewModel;
using Microsoft.AspNetCore.Components.Forms;

namespace Discovery.ViewModels.Tests;

public class CompanyNameViewModelTests
{
    private readonly ICompanyService _companyService = Substitute.For<ICompanyService>();

    private async Task<CompanyNameViewModel> Create(CompanyType type, int oldFiles, int newFiles = 1)
    {
        var vm = new CompanyNameViewModel(Substitute.For<ITierService>(), _companyService, Substitute.For<IModalService>())
        {
            CompanyType = type, OldFiles = Files(oldFiles), NewestFiles = Files(newFiles)
        };
        await vm.OnInitializedAsync();
        return vm;
    }

    /// <summary>
    /// Builds `count` entries keyed "0", "1" and so on, each pairing a substituted browser file
    /// with a new Downloader. A count of 0 gives an empty dictionary.
    /// </summary>
    private static Dictionary<string, (IBrowserFile, Downloader)> Files(int count)
        => Enumerable.Range(0, count).ToDictionary(i => $"{i}", _ => (Substitute.For<IBrowserFile>(), new Downloader()));

    [Fact]
    public async Task New_files_are_needed_old_ones_too_for_a_private_person_and_only_200_saves()
    {
        CompanyNameModel sent = null;
        _companyService.UpdateCompanyName(Arg.Do<CompanyNameModel>(m => sent = m)).Returns(500, 200);
        var beforeAnyFile = new CompanyNameViewModel(Substitute.For<ITierService>(), _companyService, Substitute.For<IModalService>());
        await beforeAnyFile.OnInitializedAsync();
        Assert.False(beforeAnyFile.CanSave());
        // A company with an old file but no new one cannot save. A private person with no old file
        // cannot save. A company with no old file can.
        Assert.False((await Create(CompanyType.Societe, 1, 0)).CanSave());
        Assert.False((await Create(CompanyType.Particulier, 0)).CanSave());
        Assert.True((await Create(CompanyType.Societe, 0)).CanSave());
        var vm = await Create(CompanyType.Particulier, 1, 2);

        Assert.False(await vm.SaveAsync());
        // The 500 answer is turned into the message "Log : Status code 500".
        Assert.Equal("Log : Status code 500", vm.Error.ErrorMessage);
        Assert.True(await vm.SaveAsync());
        // Same reference: the service receives the view model's Model instance itself.
        Assert.Same(vm.Model, sent);
        Assert.Equal((CompanyType.Particulier, 1, 2), (sent.CompanyType, sent.OldFiles.Count, sent.NewestFiles.Count));
    }
}
