/*
 * Builds CurrentUserViewModel from the authentication, tier and user services and checks the
 * banner text it derives. It then raises AuthenticationChanged and the user service's
 * PropertyChanged to see the banner recompute. StateChanged is counted only after initialization,
 * so the two refreshes come from those two events.
 */
using System.ComponentModel;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.ViewModel;
using Privivan.Authentification.Dtos;

namespace Discovery.ViewModels.Tests;

public class CurrentUserViewModelTests
{
    [Fact]
    public async Task Shows_the_user_and_refreshes_on_changes()
    {
        var auth = Substitute.For<IAuthenticationService>();
        var tier = Substitute.For<ITierService>();
        var user = Substitute.For<IUserService>();
        var me = new UserModel { Profile = "Administrator" };
        user.AuthentifiedUser.Returns(me);
        tier.SetupCompanyName().Returns("ACME");
        auth.FirstName.Returns("jean");
        auth.LastName.Returns("DUPONTDELACROIX");
        auth.Profile.Returns("Administrator");
        var banner = new CurrentUserViewModel(auth, tier, user);
        banner.OnInitialized();
        await banner.OnInitializedAsync();
        var refreshes = 0;
        banner.StateChanged += () => refreshes++;
        // Names are recased to capitalised words, and the profile is shown in French.
        Assert.Equal(("Jean Dupontdelacroix", "Administrateur", "ACME"), (banner.FullName, banner.PrintProfile, banner.CompanyName));
        Assert.True(banner.IsAdminAuthentifiedUser && banner.CanAccesToBillInformation);

        auth.LastName.Returns("Dupontdelacroixm");
        auth.AuthenticationChanged += Raise.Event<Func<Task>>();
        // With the last name one letter longer (16 instead of 15), the first name is shortened to
        // its initial.
        Assert.Equal("J. Dupontdelacroixm", banner.FullName);
        auth.Profile.Returns("User");
        me.Profile = "User";
        // A Prospect tier type together with the User profile withdraws bill access.
        user.TierType.Returns(TierType.Prospect);
        var userChanged = new PropertyChangedEventArgs("AuthentifiedUser");
        user.PropertyChanged += Raise.Event<PropertyChangedEventHandler>(user, userChanged);
        Assert.Equal(("Utilisateur", false, false, 2), (banner.PrintProfile, banner.IsAdminAuthentifiedUser, banner.CanAccesToBillInformation, refreshes));
    }
}
