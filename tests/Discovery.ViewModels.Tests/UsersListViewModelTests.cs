/*
 * Tests the users list view model against NSubstitute doubles for the login, user and contact
 * services. Each test sets stubs on the shared login and contact substitutes, then Create builds
 * and initializes the view model, which enumerates as the user list. The signed-in user is _me,
 * whose Id "1" is the second argument to the delete calls.
 */
using Discovery.BusinessLogic.Enumerations;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.ViewModel;

namespace Discovery.ViewModels.Tests;

public class UsersListViewModelTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so stubs set in one test don't leak into
    /// another.
    /// </summary>
    private readonly ILoginService _loginService = Substitute.For<ILoginService>();
    private readonly IContactService _contactService = Substitute.For<IContactService>();
    private readonly UserModel _me = new() { Id = "1", FirstName = "Zoé", Profile = "Admin" };
    private readonly UserModel _anne = new() { Id = "3", ContactId = 3, FirstName = "Anne", Profile = "Admin" };

    private async Task<UsersListViewModel> Create(params UserModel[] users)
    {
        var userService = Substitute.For<IUserService>();
        userService.AuthentifiedUser.Returns(_me);
        _loginService.GetUsers(null).ReturnsForAnyArgs(users);
        // The contact id 3 matches _anne's ContactId, which makes her the only primary contact in
        // the first test.
        _contactService.GetPrimaryContactId(null).ReturnsForAnyArgs((200, 3));
        var vm = new UsersListViewModel(_loginService, userService, _contactService);
        // Initialization loads the stubbed users and must run before any assertion.
        await vm.OnInitializedAsync();
        return vm;
    }

    [Fact]
    public async Task Users_come_sorted_by_name_with_the_primary_contact_statuses_and_profiles()
    {
        var paul = new UserModel { FirstName = "Paul", Profile = "Utilisateurs", Status = UserStatus.Active };
        var vm = await Create(_me, paul, _anne);

        // Sorted by first name: Anne, Paul, Zoé.
        Assert.Equal(new[] { _anne, paul, _me }, vm);
        Assert.Equal(new[] { true, false, false }, vm.Select(u => u.IsPrimaryContact));
        Assert.Equal(new[] { UserStatus.Pending, UserStatus.Active }, vm.AvailableStatus);
        Assert.Equal(new[] { "Admin" }, vm.AvailableProfiles);
    }

    [Fact]
    public async Task Deleting_needs_the_saas_contacts_and_every_user_gone()
    {
        var bob = new UserModel { Id = "4", FirstName = "Bob" };
        // Successive calls return 500 then 204, so only the first deletion sees the refusal.
        _contactService.DeleteSaasContacts(default).ReturnsForAnyArgs(500, 204);
        _loginService.DeleteUser("4", "1").Returns(true);
        // The first batch call reports only "3" as gone, leaving _me; the second reports both.
        _loginService.DeleteUsers(default, "1").ReturnsForAnyArgs(new[] { "3" }, new[] { "1", "3" });
        var vm = await Create(_me, _anne, bob);

        Assert.False(await vm.DeleteManyAsync(new[] { bob })); // saas refused
        Assert.True(await vm.DeleteManyAsync(new[] { bob }));
        Assert.False(await vm.DeleteManyAsync(new[] { _anne, _me })); // one left
        // Bob is already gone, so only _me and _anne remain.
        Assert.Equal((2, true), (vm.Count, vm.Error.HasErrors));
        Assert.True(await vm.DeleteManyAsync(new[] { _anne, _me }));
        Assert.Empty(vm);
    }

    [Fact]
    public async Task An_empty_load_keeps_an_error()
        => Assert.Equal("Erreur à définir", (await Create()).Error.ErrorMessage);
}
