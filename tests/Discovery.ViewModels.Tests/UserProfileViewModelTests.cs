/*
 * Checks UserProfileViewModel. Changing contact 5's profile goes through UpdateOtherUser, or
 * through UpdateUser when 5 is the signed-in user, and leaving with an unsaved choice asks first.
 * Create captures the handler registered for the profile route into _leaving, gives the view model
 * an EditContext, initializes it and picks Administrator as the new profile.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.ViewModel;

namespace Discovery.ViewModels.Tests;

public class UserProfileViewModelTests
{
    private readonly ILoginService _loginService = Substitute.For<ILoginService>();
    private readonly IModalService _modalService = Substitute.For<IModalService>();
    private readonly IMediaQueriesService _mediaQueries = Substitute.For<IMediaQueriesService>();
    /// <summary>
    /// Set by Create when the view model registers for location changes; the leaving test calls it
    /// directly.
    /// </summary>
    private Func<LocationChangingEventArgs, Task> _leaving;

    private async Task<UserProfileViewModel> Create(bool self = false)
    {
        var (navigation, userService) = (Substitute.For<INavigationService>(), Substitute.For<IUserService>());
        navigation.RegisterToLocationChanging("/profil-utilisateur/5", Arg.Do<Func<LocationChangingEventArgs, Task>>(h => _leaving = h));
        userService.CurrentUser.Returns(new UserModel { ContactId = 5, Profile = "User" });
        // self decides whether contact 5 is the signed-in user.
        userService.IsAuthentifiedUser(5).Returns(self);
        var vm = new UserProfileViewModel(navigation, userService, _loginService, _modalService, _mediaQueries) { ContactId = 5 };
        TestHelpers.GiveEditContext(vm);
        await vm.OnInitializedAsync();
        vm.NewProfile = "Administrator";
        return vm;
    }

    [Fact]
    public async Task Another_users_profile_is_refused_on_403_and_saved_on_204()
    {
        UserModel sent = null;
        _loginService.UpdateOtherUser(Arg.Do<UserModel>(u => sent = u), Arg.Any<UserModel>()).Returns(403, 204);
        var vm = await Create();
        var saved = 0;
        vm.ProfileSaved += () => saved++;
        // The current User profile is not among those offered.
        Assert.Equal(new[] { "LeadAdmin", "Administrator" }, vm.AvailableProfiles);

        Assert.False(await vm.SaveAsync());
        // On 403 an error titled "Avertissement" is shown, the choice is kept and ProfileSaved is
        // not raised.
        Assert.Equal(("Avertissement", "Administrator", 0), (vm.Error.ErrorTitle, vm.NewProfile, saved));
        Assert.True(await vm.SaveAsync());
        // On 204 the model that was sent is passed to UpdateCurrentUserInfo with the new profile.
        _loginService.Received().UpdateCurrentUserInfo(Arg.Is<UserModel>(u => u == sent && u.Profile == "Administrator"));
        // Success copies the choice into Profile, clears NewProfile and raises ProfileSaved once.
        Assert.Equal(("Administrator", null, 1), (vm.Profile, vm.NewProfile, saved));
    }

    [Fact]
    public async Task Ones_own_profile_is_saved_through_UpdateUser()
    {
        _loginService.UpdateUser(Arg.Any<UserModel>()).Returns(true);
        var vm = await Create(self: true);

        Assert.True(await vm.SaveAsync());
        await _loginService.Received().UpdateUser(Arg.Is<UserModel>(u => u.Profile == "Administrator"));
        // Saving one's own profile never goes through UpdateOtherUser.
        await _loginService.DidNotReceiveWithAnyArgs().UpdateOtherUser(default, default);
    }

    [Fact]
    public async Task Leaving_unsaved_asks_first_and_on_a_phone_drops_the_choice()
    {
        _modalService.ShowModal(default, default).ReturnsForAnyArgs(new ModalResult { State = false }, new ModalResult { State = true });
        _mediaQueries.GetMediaQueries().Returns(new MediaQueries { IsMobile = true });
        var vm = await Create();
        var args = new LocationChangingEventArgs();

        await _leaving(args);
        // The first modal answer means stay, so navigation is stopped.
        Assert.True(args.StopPropagation);
        await _leaving(args);
        // Confirmed on a mobile layout, navigation proceeds and the unsaved choice is dropped.
        Assert.Equal((false, null), (args.StopPropagation, vm.NewProfile));
    }
}
