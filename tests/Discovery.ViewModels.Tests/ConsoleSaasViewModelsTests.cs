/*
 * Tests the SaaS console view models against substituted folder, user, licence, tier, contact and
 * user services. Covered areas: assigning collaborators to a folder, folder details, folder and
 * client lists, choosing SaaS collaborators, collaborator details and list, and assigning folders
 * by licence. The constructor scripts the shared answers: user email "me", PCF codes "PCF" and
 * "EXP", 204 for association and deletion, folder 5 on licence 42, processing ids [3], and one
 * licence numbered 7. Every association call is captured in `_sent`, so tests can read back the
 * lists a view model built. Most results are compared by reference with the stubbed objects to
 * prove they pass through unchanged.
 */
using System.ComponentModel;
using Discovery.BusinessLogic.Enumerations;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.BusinessLogic.Services.Saas;
using Discovery.Dto.Saas;
using Discovery.ViewModels.ViewModel;
using Discovery.ViewModels.ViewModel.ConsoleSaas.CollabFolderAssignViewModel;
using Privivan.Blazor.Components;
using Privivan.Common.Paginate;
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.Tests;

public class ConsoleSaasViewModelsTests
{
    private readonly ISaasFolderService _folders = Substitute.For<ISaasFolderService>();
    private readonly ISaasUserService _users = Substitute.For<ISaasUserService>();
    private readonly ISaasLicenceService _licences = Substitute.For<ISaasLicenceService>();
    private readonly ITierService _tier = Substitute.For<ITierService>();
    private readonly IContactService _contacts = Substitute.For<IContactService>();
    private readonly IUserService _user = Substitute.For<IUserService>();
    /// <summary>
    /// Stubs below are keyed on this query, so they only answer when the view model forwards the
    /// query it was given.
    /// </summary>
    private readonly PaginateQuery _query = new(0, 10, [], []);
    private readonly PaginatedResponse<SaasFolderModel> _page = new();
    /// <summary>
    /// Holds the DTO from the latest AssociateDissociate call; each call overwrites it.
    /// </summary>
    private DiscoveryAssociateDissociateDto _sent;

    public ConsoleSaasViewModelsTests()
    {
        var me = new UserModel { Email = "me" };
        _user.AuthentifiedUser.Returns(me);
        _user.CurrentUser.Returns(me);
        _user.PcfCode.Returns("PCF");
        _tier.PcfCode.Returns("EXP");
        _tier.Tier.Returns(new TierModel { PcfCode = "EXP" });
        // The `false` second argument is part of the match. A call passing `true` would get
        // NSubstitute's default of 0 instead of 204.
        _contacts.AssociateDissociate(Arg.Do<DiscoveryAssociateDissociateDto>(d => _sent = d), false).Returns(204);
        // ReturnsForAnyArgs ignores the placeholder argument, so every id array gets 204 unless a
        // test scripts it again.
        _folders.DeleteFolders(default).ReturnsForAnyArgs(204);
        _folders.GetFolderDetailsById(5, false).Returns(new FolderDetailsModel { License = 42 });
        _folders.GetProcessingDeleteFolderIds().Returns([3]);
        // One licence for any PCF code and filter: number 7, label "Compta", 5 users. The folder
        // assignment tests read their maximum of 5 from it.
        _licences.GetLicensesByPcfcodeWithOptionalLicUseFilter(default, default).ReturnsForAnyArgs([new() { LicNumero = 7, ArtLib = "Compta", ServSaasUsers = 5 }]);
    }

    /// <summary>
    /// Runs only OnInitializedAsync. Callers that need more, such as Initialize, do it afterwards.
    /// </summary>
    private static async Task<T> Init<T>(T vm) where T : ViewModelCore
    {
        await vm.OnInitializedAsync();
        return vm;
    }

    /// <summary>
    /// Folder 5 and client "CLI" are fixed. The three flags choose which collaborator source is
    /// read, as the second test shows.
    /// </summary>
    private Task<FolderCollabAssignViewModel> Assign(bool mine = false, bool clientFolder = false, bool expertManagement = false)
        => Init(new FolderCollabAssignViewModel(_folders, _users, _tier, _contacts)
            { FolderId = 5, ClientPcfCode = "CLI", IsMyCollabs = mine, IsClientFolder = clientFolder, IsExpertManagement = expertManagement });

    private Task<FolderDetailsViewModel> Details() => Init(new FolderDetailsViewModel(_folders, _users, _tier, _contacts, _user) { FolderId = 5 });

    private Task<ClientFoldersListViewModel> ClientFolders(bool rvd, string expert)
    {
        // A reseller client is looked up with "RVD" and licence 42, any other with "PRE" and 0.
        // The returned expert code feeds the detach test.
        _users.GetClientDetails("CLI", rvd ? "RVD" : "PRE", rvd ? 42 : 0).Returns(new ClientModel { ExpertPcfCode = expert });
        return Init(new ClientFoldersListViewModel(_folders, null, null, _users, _tier, _user) { PcfCodeClient = "CLI", IsRvd = rvd, LicNumero = 42 });
    }

    private async Task<CollabFolderAssignViewModel> FolderAssign(bool ownCollabs)
    {
        // Initialize has to follow OnInitializedAsync; licences and companies are only asserted
        // after both.
        var vm = await Init(new CollabFolderAssignViewModel(_tier, _user, _licences, _folders, _users, _contacts) { Email = "c", IsOwnCollabs = ownCollabs });
        await vm.Initialize();
        return vm;
    }

    [Fact]
    public async Task Collab_assign_loads_collaborators_and_sends_both_lists()
    {
        DiscoveryCollabFolderAccessDto[] collabs = [new()];
        _users.GetExpertAccessCollabsByFolder(5, "EXP", "CLI").Returns(collabs);
        var vm = await Assign();

        Assert.Same(collabs, vm.Collabs);
        // Attach ["a"] and detach ["b"] are both filed under folder 5, with the PCF code and
        // licence number given here.
        await vm.AssociateDissociate(["a"], ["b"], "EXP", 42);
        Assert.Equal(("EXP", 42, "a", "b"), (_sent.PcfCode, _sent.LicNumero, _sent.RattachFolderToContactsList[5].Single(), _sent.DetachFolderFromContactsList[5].Single()));
    }

    [Fact]
    public async Task Collab_assign_reads_the_chosen_side()
    {
        // Three distinct arrays, so Assert.Same shows which service call filled Collabs.
        DiscoveryCollabFolderAccessDto[] mine = [new()], client = [new()], mixed = [new()];
        _users.GetAccessCollabsByFolder(5, "").Returns(mine);
        _users.GetAccessCollabsByFolder(5, "CLI").Returns(client);
        _users.GetExpertAccessCollabsByFolder(5, "EXP").Returns(mixed);

        // Both "my collaborators" and "client folder" read the collaborators on the user's own
        // side, with an empty client code.
        Assert.Same(mine, (await Assign(mine: true)).Collabs);
        Assert.Same(mine, (await Assign(clientFolder: true)).Collabs);
        // Expert management reads the client side for "CLI".
        Assert.Same(client, (await Assign(expertManagement: true)).Collabs);
        // Set only now, so the three calls above see the enum's default tier type. With no flag
        // set, a mixed client reads expert access without a client code.
        _tier.SaasTierType.Returns(SaasTierType.ClientMixte);
        Assert.Same(mixed, (await Assign()).Collabs);
    }

    [Fact]
    public async Task Folder_details_load_the_flag_and_manage_collaborators()
    {
        var collabs = new PaginatedResponse<SaasCollaboratorModel>();
        _tier.SaasTierType.Returns(SaasTierType.Client);
        // The answer is a (status, flag) pair; here status 200 with the flag set.
        _contacts.HasAnySaasCollaborator().Returns((200, true));
        _users.GetCollabsAttachedTofolderById(5, true, _query, "me", default).Returns(collabs);
        _users.KillUserCitrixSession("b").Returns(204);
        var vm = await Details();

        Assert.Equal((true, true), (vm.HasAnySaasCollaborator, vm.Model != null));
        Assert.Same(collabs, await vm.GetCollabsAttachedTofolderById(5, true, _query));
        Assert.Equal(204, await vm.KillUserCitrixSession("b"));
        // A single collaborator "b" lands in the detach list of folder 5, under the client code
        // and licence given.
        await vm.AssociateDissociate("b", "CLI", 42);
        Assert.Equal(("CLI", 42, "b"), (_sent.PcfCode, _sent.LicNumero, _sent.DetachFolderFromContactsList[5].Single()));
        _tier.SaasTierType.Returns(SaasTierType.ClientMixte);
        await Details();
        // The count covers both view models, so after switching to a mixed client the second load
        // did not ask for the collaborator flag again.
        await _contacts.Received(1).HasAnySaasCollaborator();
        await _folders.Received().GetFolderDetailsById(5, true);
    }

    [Fact]
    public async Task Folder_list_pages_and_deletes_on_204_only()
    {
        SaasFolderModel first = new() { FolderId = 1 }, second = new() { FolderId = 2 };
        _folders.GetFoldersByPcfCode(_query, default).Returns(_page);
        // Three answers, 204, 204, 500; every call after the third repeats 500.
        _folders.DeleteFolders(default).ReturnsForAnyArgs(204, 204, 500);
        var vm = await Init(new FolderListViewModel(_folders));
        // The list view model is seeded with two folders before any deletion.
        vm.AddRange([first, second]);

        Assert.Same(_page, await vm.Get(_query));
        Assert.True(await vm.DeleteFolders([3]));
        // A successful DeleteManyAsync sends only the ids of the folders given, here 1.
        Assert.True(await vm.DeleteManyAsync([first]));
        await _folders.Received().DeleteFolders(Arg.Is<int[]>(ids => ids.Single() == 1));
        Assert.False(await vm.DeleteManyAsync([second]));
        Assert.False(await vm.DeleteFolders([3]));
        // The failed deletion keeps `second` in the list and sets an error, while the successful
        // one removed `first`.
        Assert.Equal((second, true), (vm.Single(), vm.Error.HasErrors));
        Assert.Equal([3], await vm.GetProcessFoldersId());
    }

    [Fact]
    public async Task Expert_folders_are_paged_and_deleted_on_204()
    {
        _folders.ExpertAccessibleFolders("EXP", "me", _query, default).Returns(_page);
        _folders.DeleteFolders(default).ReturnsForAnyArgs(204, 500);
        _tier.SaasTierType.Returns(SaasTierType.ClientMixte);
        var vm = await Init(new ExpertAccessibleFoldersListViewModel(_folders, _tier, _user));

        Assert.Same(_page, await vm.Get(_query));
        // Tuple items are evaluated left to right, so the first deletion gets 204 (true) and the
        // second 500 (false).
        Assert.Equal((true, false), (await vm.DeleteFolders([1]), await vm.DeleteFolders([1])));
        Assert.Equal([3], await vm.GetProcessFoldersId());
        Assert.True(vm.IsClientMixte);
    }

    [Fact]
    public async Task Clients_lists_page_expert_and_reseller_clients()
    {
        var page = new PaginatedResponse<ClientModel>();
        _tier.GetExpertClientsListPaginated(_query).Returns(page);
        _users.GetRvdClientsListPaginated(_query, default).Returns(page);
        var vm = await Init(new ClientsListViewModel(_tier, _users));

        Assert.Same(page, await vm.GetExpertClientsListPaginated(_query));
        Assert.Same(page, await vm.GetRvdClientsListPaginated(_query));
    }

    [Fact]
    public async Task Client_folders_of_an_expert_or_a_reseller()
    {
        List<string> experts = null;
        // Captures the list of expert codes passed in; the answers are 204, then 500.
        _users.DetachFoldersContactsByPcfCodes(Arg.Any<int[]>(), Arg.Do<List<string>>(e => experts = e)).Returns(204, 500);
        _folders.ExpertAccessibleFolders("CLI", "me", _query, default).Returns(_page);
        _folders.RvdAccessibleFoldersByLicence(42, "me", _query, default).Returns(_page);
        _folders.DeleteFolders(default).ReturnsForAnyArgs(204, 500);
        var vm = await ClientFolders(rvd: false, "EXP2");

        Assert.Same(_page, await vm.GetClientsFoldersByExpert(_query));
        Assert.Equal((true, false), (await vm.DeleteFolders([1]), await vm.DeleteFolders([1])));
        Assert.True(await vm.DetachContacts([1]));
        // For a non-reseller client, contacts are detached for both the tier's own code "EXP" and
        // the client's expert "EXP2".
        Assert.Equal(["EXP", "EXP2"], experts);
        vm = await ClientFolders(rvd: true, "EXP");
        Assert.Same(_page, await vm.GetClientsFoldersByRvd(42, _query));
        Assert.False(await vm.DetachContacts([1]));
        // For a reseller client whose expert is the tier itself, "EXP" appears once. The 500
        // answer makes the detach return false.
        Assert.Equal(["EXP"], experts);
    }

    [Fact]
    public async Task Saas_choice_adds_or_removes_and_raises_UserManaged()
    {
        var contacts = new DiscoveryAddRemoveSaasCollabContactsDto();
        _users.GetSaasCollabMaxNumbers().Returns(5);
        _users.GetSaasCollabList().Returns([new(), new()]);
        _users.AddRemovePreContactFromSaasCollab(contacts).Returns(true);
        var vm = new SaasCollaboratorAssignViewModel(_users);
        var closed = 0;
        // Task.FromResult(closed++) completes the handler and counts how many times UserManaged
        // was raised.
        vm.UserManaged += () => Task.FromResult(closed++);
        await vm.OnInitializedAsync();

        // Count comes from the two listed collaborators; the maximum of 5 comes from the service.
        Assert.Equal((2, 5), (vm.Count, vm.maxSaasCollab));
        Assert.True(await vm.AddRemovePreContactFromSaasCollab(contacts));
        Assert.Equal(1, closed);
    }

    [Fact]
    public async Task Saas_details_page_folders_and_load_user_info()
    {
        var login = Substitute.For<ILoginService>();
        _folders.GetFoldersByContact("c", true, _query, default).Returns(_page);
        // The first call answers (200, true) and the second (500, false).
        _contacts.IsSaasCollaborator("c").Returns((200, true), (500, false));
        login.GetUserByEmail("c").Returns(new UserModel { FirstName = "Jean", LastName = "Dupont", Status = UserStatus.Active }, new UserModel());
        var vm = await Init(new SaasCollaboratorDetailsViewModel(_folders, login, _contacts, _tier) { Email = "c" });
        await vm.LoadUserInfo();

        Assert.Same(_page, await vm.GetFoldersByContact(true, _query));
        Assert.Equal(("Jean", "Dupont", true, true), (vm.Firstname, vm.Lastname, vm.IsSaasCollaborator, vm.AccountValidated));
        await vm.LoadUserInfo();
        // After the 500 answer the collaborator flag keeps its earlier true value. The empty
        // second user leaves the account not validated.
        Assert.Equal((true, false), (vm.IsSaasCollaborator, vm.AccountValidated));
    }

    [Fact]
    public async Task Saas_list_pages_with_the_grid_sort()
    {
        var sent = new List<PaginateQuery>();
        var page = TestHelpers.Page(12, new SaasCollaboratorModel());
        // Arg.Do(sent.Add) records every query in call order.
        _users.GetSaasCollaboratorModelByPcfCode("PCF", Arg.Do<PaginateQuery>(sent.Add), default).Returns(page);
        _contacts.HasAnySaasCollaborator().Returns((200, true), (200, false), (500, true));
        var vm = await Init(new SaasCollaboratorListViewModel(_users, _user, _tier, _contacts));

        await vm.GetSaasCollaborator(10, 20, null, "Name", SortDirection.Ascending, [], default);
        await vm.GetSaasCollaborator(0, 10, null, "Name", null, [], default);
        // Skip 10 and page size 20 pass through, and an ascending grid sort maps to
        // ListSortDirection.Ascending. A null grid direction becomes Descending.
        Assert.Equal((10, 20, new SortParameter("Name", ListSortDirection.Ascending), ListSortDirection.Descending),
            (sent[0].Skip, sent[0].PageSize, sent[0].Sorts.Single(), sent[1].Sorts.Single().Direction));
        Assert.Equal((12, page.Datas), (vm.TotalItems, vm.SaasCollaborator));
        // Answers (200, true), (200, false), (500, true) give true, false, false, so the flag
        // counts only when the status is 200.
        Assert.Equal((true, false, false), (await vm.HasAnySaasUser(), await vm.HasAnySaasUser(), await vm.HasAnySaasUser()));
    }

    [Fact]
    public async Task Folder_assign_offers_licences_folders_and_places()
    {
        // Two users are already on the licence; with a maximum of 5 this leaves 5 - 2 = 3 free
        // places.
        DiscoverySaasFolderAssignDto[] folders = [new() { TotalUsersOnLicense = 2 }];
        _folders.GetFoldersByLicenceNumberAssociateToCollabByEmail("7", "c").Returns(folders);
        var vm = await FolderAssign(ownCollabs: true);

        // For own collaborators, RsPcfCode is the user's "PCF" and the first licence "7" is
        // preselected. CompanyLicenses maps "7" to its label.
        Assert.Equal(("PCF", "7", "Compta"), (vm.RsPcfCode, vm.LicenseNumber, vm.CompanyLicenses["7"]));
        await vm.GetFoldersByLicenseNumber("7");
        Assert.Equal((folders[0], 5, 2, 3), (vm.Folders.Single(), vm.LicenseMaxUsers, vm.LicenseActualNumberUsers, vm.NumberFreeLicencePlaces));
        // The first list is detached and the second attached, both keyed by collaborator email
        // "c". The licence "7" arrives as the number 7.
        Assert.Equal(204, await vm.CollabsFoldersAssignments([1], [2]));
        Assert.Equal(("PCF", 7, 1, 2), (_sent.PcfCode, _sent.LicNumero, _sent.DetachContactFromFoldersList["c"].Single(), _sent.RattachContactToFoldersList["c"].Single()));
        // Own collaborators look up licences for the user's code with the "CLI" filter.
        await _licences.Received().GetLicensesByPcfcodeWithOptionalLicUseFilter("PCF", "CLI");
    }

    [Fact]
    public async Task Folder_assign_by_an_expert_starts_from_companies()
    {
        _tier.SaasTierType.Returns(SaasTierType.Expert);
        // Two identical companies collapse into a single entry per PCF code. The licence select
        // stays disabled until a company is chosen.
        _users.GetExpertClientsListAsync().Returns([new() { PcfCode = "C1", RaisonSociale = "Dupont" }, new() { PcfCode = "C1", RaisonSociale = "Dupont" }]);
        var vm = await FolderAssign(ownCollabs: false);

        Assert.Equal(("Dupont", 1, true), (vm.CompaniesNames["C1"], vm.CompaniesNames.Count, vm.SelectDisabledForLicences));
        // Choosing a company loads its licences with the "PRE" filter, preselects the first and
        // enables the select.
        await vm.GetLicensesByPcfCode("C1");
        Assert.Equal(("C1", "7", false), (vm.RsPcfCode, vm.LicenseNumber, vm.SelectDisabledForLicences));
        await _licences.Received().GetLicensesByPcfcodeWithOptionalLicUseFilter("C1", "PRE");
    }
}
