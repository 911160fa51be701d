/*
 * Checks TrialVersionsOnLineViewModel. Creations and deletions sent to the service appear as
 * pending rows merged into the next loaded page until a load reflects them. The demo articles
 * offered are narrowed while a creation is pending and come in product order. Create builds an
 * initialized view model with demo article data, and Load sets the next page the service returns
 * and loads it sorted by FolderName.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.Dto.TrialVersions;
using Discovery.ViewModels.ViewModel;
using Privivan.Blazor.Components;

namespace Discovery.ViewModels.Tests;

public class TrialVersionsOnLineViewModelTests
{
    private readonly ITrialVersionsService _service = Substitute.For<ITrialVersionsService>();
    private readonly TrialVersionsOnLineModel _old = new() { FolderName = "A" };
    private readonly TrialVersionsOnLineModel _demo = new() { FolderName = "Demo", ArticleCode = "ART" };

    private async Task<TrialVersionsOnLineViewModel> Create()
    {
        var userService = Substitute.For<IUserService>();
        userService.AuthentifiedUser.Returns(new UserModel { Email = "e", PcfCode = "P" });
        _service.GetSaasDemoArticleAsync().Returns(new[] { new SaasDemoArticleDto { ArtCode = "ART", ShortName = "ACEFR" } });
        // The country code is the text after the first three letters, so "ACEBE" gives "BE".
        _service.GetAvailableSaasDemoArticleAsync(null).ReturnsForAnyArgs(new[] { "INVFR", "ACEFR", "ACEBE", "BUIFR" }
            .Select(s => new SaasDemoArticleAvailableDto { ShortName = s, CountryCode = s[3..] }));
        var vm = new TrialVersionsOnLineViewModel(userService, _service);
        await vm.OnInitializedAsync();
        return vm;
    }

    private Task Load(TrialVersionsOnLineViewModel vm, params TrialVersionsOnLineModel[] loaded)
    {
        // The page is returned whatever query is passed.
        _service.GetTrialVersionsOnLineAsync(null, null).ReturnsForAnyArgs(TestHelpers.Page(loaded.Length, loaded));
        return vm.GetTrialVersionsOnLineAsync(0, 10, null, "FolderName", SortDirection.Ascending, new(), default);
    }

    [Fact]
    public async Task Creations_and_deletions_stay_pending_until_a_load_shows_them()
    {
        _service.CreateTrialVersionsOnLineAsync(default).ReturnsForAnyArgs(true);
        _service.DeleteTrialVersionsOnLineAsync(_demo, "e", "P").Returns(true);
        _service.DeleteTrialVersionsOnLineAsync(new[] { _old }, "e", "P").ReturnsForAnyArgs(true);
        var vm = await Create();
        await Load(vm, _old, _demo);

        await vm.CreateTrialVersionsOnLineAsync(new() { ApplicationName = "PRIVIVAN Compta", FolderName = "New", ArticleShortName = "ACEFR" }, "FR");
        await vm.DeleteTrialVersionsOnLineAsync(_demo);
        await vm.DeleteTrialsVersionsOnLineAsync(new[] { _old });
        await Load(vm, _old, _demo);
        // The loaded page still lists "A" and "Demo", and the pending "New" is appended after
        // them.
        Assert.Equal(new[] { "A", "Demo", "New" }, vm.Select(m => m.FolderName));
        // Both loaded rows stay flagged IsDeleting; the appended row is IsCreating, with its
        // application name shortened to "Compta".
        Assert.Equal((true, true, "Compta", true), (_old.IsDeleting, _demo.IsDeleting, vm.Last().ApplicationName, vm.Last().IsCreating));
        // While an ACEFR creation is pending, no ACE article is offered, the BE one included.
        Assert.DoesNotContain(vm.AvailableDemoArticles, a => a.ShortName.StartsWith("ACE"));

        var created = new TrialVersionsOnLineModel { FolderName = "New" };
        // Once a load shows "New", the pending rows are dropped and the ART article is offered
        // again.
        await Load(vm, created);
        Assert.Equal(new[] { created }, vm);
        Assert.Contains(vm.AvailableDemoArticles, a => a.ArtCode == "ART");
    }

    [Fact]
    public async Task Demo_articles_come_in_the_product_order()
        => Assert.Equal(new[] { "BUI", "ACE", "ACE", "INV" }, (await Create()).AvailableDemoArticles.Select(a => a.ShortName[..3]));
}
