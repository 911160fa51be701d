/*
 * Covers the online-backup and software-detail view models of a licence. The tests save a backup's
 * custom name, page through backup history and active backups, delete with a space refresh, and
 * load components and setups page by page. Each test gets fresh substitutes from its own class
 * instance. Every PaginateQuery a service receives is appended to _queries, so sorts, skips and
 * filters can be inspected afterwards.
 */
using System.ComponentModel;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.ViewModel;
using Privivan.Blazor.Components;
using Privivan.Common.Paginate;

namespace Discovery.ViewModels.Tests;

public class LicenceServicesViewModelsTests
{
    private readonly IUserService _userService = Substitute.For<IUserService>();
    private readonly IOnlineBackupService _backups = Substitute.For<IOnlineBackupService>();
    private readonly ISoftwareDetailService _software = Substitute.For<ISoftwareDetailService>();
    private readonly List<PaginateQuery> _queries = new();

    /// <summary>
    /// The services below are set up to answer only PcfCode "P", which every list call uses.
    /// </summary>
    public LicenceServicesViewModelsTests() => _userService.PcfCode.Returns("P");

    [Fact]
    public async Task A_backup_rename_is_saved_and_a_refusal_leaves_it_as_it_was()
    {
        var backup = new OnlineBackupModel { Id = 7, CustomName = "Avant" };
        // The first save is refused; the second and any later save are accepted.
        _backups.SaveOnlineBackupAsync(default).ReturnsForAnyArgs(false, true);
        var vm = new OnlineBackupEditViewModel(_backups) { Backup = backup };
        await vm.OnInitializedAsync();
        // OnParametersSet copies the backup's name into the view model, where it is edited apart
        // from the Backup model.
        vm.OnParametersSet();
        vm.CustomName = "Après";

        Assert.False(await vm.SaveAsync());
        // A refused save leaves the model's name unchanged but keeps the edit in the view model.
        Assert.Equal(("Avant", "Après"), (backup.CustomName, vm.CustomName));
        Assert.True(await vm.SaveAsync());
        // The accepted save sends Id 7 with the new name, and the name is written back to the
        // model.
        await _backups.Received().SaveOnlineBackupAsync(Arg.Is<OnlineBackupModel>(b => b.Id == 7 && b.CustomName == "Après"));
        Assert.Equal("Après", backup.CustomName);
    }

    [Fact]
    public async Task Backup_history_pages_sort_descending_by_default()
    {
        _backups.GetOnlineBackupsHistoryAsync("P", Arg.Do<PaginateQuery>(_queries.Add), default).Returns(TestHelpers.Page(31, new OnlineBackupHistoryModel()));
        var vm = new OnlineBackupHistoryViewModel(_userService, _backups);
        await vm.OnInitializedAsync();

        // The sort direction is null, so "Date" is sorted descending; Skip 20 is passed through
        // unchanged.
        await vm.GetOnlineBackupsAsync(20, 10, null, "Date", null, new(), default);

        Assert.Equal((20, 31), (_queries[0].Skip, vm.TotalItems));
        Assert.Equal(new SortParameter("Date", ListSortDirection.Descending), Assert.Single(_queries[0].Sorts));
    }

    [Fact]
    public async Task Active_backups_are_listed_and_accepted_deletes_refresh_the_space()
    {
        _backups.GetOnlineBackupFilesSizeAsync("P").Returns(new[] { new OnlineBackupFileSizeModel { UsedSpace = 57, TotalSpace = 100 } });
        _backups.GetOnlineBackupsAsync("P", Arg.Do<PaginateQuery>(_queries.Add), default).Returns(TestHelpers.Page(12, new OnlineBackupModel()));
        // A single delete answers 200 then 206; a bulk delete answers 200, 206, then 500.
        _backups.DeleteOnlineBackupAsync(default).ReturnsForAnyArgs(200, 206);
        _backups.DeleteOnlineBackupsAsync(default).ReturnsForAnyArgs(200, 206, 500);
        var vm = new OnlineBackupViewModel(_userService, _backups);
        await vm.OnInitializedAsync();

        await vm.GetOnlineBackupsAsync(0, 10, "Title", SortDirection.Ascending, new(), default);
        // Only State equal to "10" is filtered on.
        Assert.Equal(new Field("State", Condition.Equal, "10"), Assert.Single(_queries[0].Fields));
        // The usage percentage is UsedSpace over TotalSpace: 57 of 100 gives 57.
        Assert.Equal((1, 12, 57), (vm.Count, vm.TotalItems, vm.FilesUsagePercentage(vm.BackupFilesSize[0])));

        int[] ids = { 1 };
        // For one backup only 200 is a success; 206 counts as a failure.
        Assert.True(await vm.DeleteOnlineBackupAsync(1));
        Assert.False(await vm.DeleteOnlineBackupAsync(1));
        // For many backups both 200 and 206 succeed, while 500 fails.
        Assert.True(await vm.DeleteOnlineBackupsAsync(ids) && await vm.DeleteOnlineBackupsAsync(ids));
        Assert.False(await vm.DeleteOnlineBackupsAsync(ids));
        // Four fetches: the one that filled BackupFilesSize before the deletes, plus one for each
        // of the three accepted deletes.
        await _backups.Received(4).GetOnlineBackupFilesSizeAsync("P");
    }

    [Fact]
    public async Task Components_come_a_page_then_the_next_rows_are_added()
    {
        var component = new SoftwareComponentModel();
        _software.GetComponentsAsync("P", 42, Arg.Do<PaginateQuery>(_queries.Add), default).Returns(TestHelpers.Page(25, component));
        var vm = new SoftwareComponentViewModel(_userService, _software) { License = 42 };
        await vm.OnInitializedAsync();

        await vm.GetComponentsAsync(0, 10, null, null, new(), default);
        // The second call adds its rows to those already held, so the list holds the same
        // component twice.
        await vm.GetComponentsAsync(10, 10);

        Assert.Equal(new[] { component, component }, vm);
        Assert.Equal(25, vm.TotalItems);
        Assert.Equal(10, _queries[1].Skip);
        // With no sort given, the second query orders by ComponentName ascending.
        Assert.Equal(new SortParameter("ComponentName", ListSortDirection.Ascending), Assert.Single(_queries[1].Sorts));
    }

    [Fact]
    public async Task Setups_come_a_page_in_the_grid_sort_then_the_next_rows()
    {
        _software.GetSoftwareSetupsAsync("P", 42, 3, 9, Arg.Do<PaginateQuery>(_queries.Add), default).Returns(TestHelpers.Page(25, new SoftwareSetupModel()));
        var vm = new SoftwareSetupViewModel(_userService, _software) { License = 42, StationCount = 3, FicheTechniqueMaitreId = 9 };
        await vm.OnInitializedAsync();

        await vm.GetSoftwareSetupAsync(0, 10, "Name", SortDirection.Ascending, new(), default);
        await vm.GetSoftwareSetupAsync(10, 10);

        // The first page uses the grid's "Name" sort, and the next-rows call falls back to
        // ComputerIndex.
        Assert.Equal(new[] { "Name", "ComputerIndex" }, _queries.Select(q => Assert.Single(q.Sorts).Name));
        // A Count of 2 from two one-row pages shows that the rows are appended.
        Assert.Equal((2, 25), (vm.Count, vm.TotalItems));
    }
}
