/*
 * Checks the preferences center. PreferencesCenterViewModel loads all nodes of contact 7, a
 * PreferencesCenterGroupViewModel keeps those of its category, and one node view model per key
 * reads its state through the group. ShowAsync wires this chain in initialization order. The tests
 * then check which changes are saved, the leave guard, the French error, the reasons a channel is
 * closed, and the category order.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.ViewModel;
using static SubscriptionsDtos.SubscriptionCategory;

namespace Discovery.ViewModels.Tests;

public class PreferencesCenterViewModelTests
{
    private readonly IPreferencesCenterService _service = Substitute.For<IPreferencesCenterService>();
    private readonly INavigationService _nav = Substitute.For<INavigationService>();
    private readonly IUserService _user = Substitute.For<IUserService>();
    private readonly ILoginService _login = Substitute.For<ILoginService>();
    /// <summary>
    /// Tests mutate these fields; xUnit builds a new instance per test, so changes carry only
    /// between ShowAsync calls within one test.
    /// </summary>
    private readonly UserModel _jean = new() { ContactId = 7, FirstName = "Jean", LastName = "Dupont", ProfessionalPhoneNumber = "01", CellPhoneNumber = "06" };
    private TierModel _tier = new() { PcfCode = "PCF" };
    private readonly AddressModel _company = new() { AdrRue = "1 rue Haute", AdrCp = "69001", AdrVille = "Lyon" };

    private async Task<(PreferencesCenterViewModel, PreferencesCenterGroupViewModel, PreferencesCenterNodeViewModel[])> ShowAsync()
    {
        _user.IsAuthentifiedUser(7).Returns(true);
        _user.CurrentUser.Returns(_jean);
        _user.AuthentifiedUser.Returns(_jean);
        var tier = Substitute.For<ITierService>();
        var address = Substitute.For<IAddressService>();
        var modal = Substitute.For<IModalService>();
        tier.Tier.Returns(_tier);
        address.GetAddressByType("PCF", "Company").Returns(_company);
        modal.ShowModal(null, null).Returns(new ModalResult { State = false });
        // One Newsletters node "n" comes ahead of three MailToPhone nodes, so the center counts 4
        // and the group 3.
        _service.Get(7).Returns(new[] { "1", "2", "4" }.Select(k => new PreferencesCenterNodeModel { Key = k, SubKey = k, Category = MailToPhone }).Prepend(new() { Key = "n", Category = Newsletters }));
        var center = new PreferencesCenterViewModel(_service, _nav, modal, _user, _login, Substitute.For<IMediaQueriesService>()) { ContactId = 7 };
        await center.OnInitializedAsync();
        var group = new PreferencesCenterGroupViewModel(_user, address, tier, _login) { ParentViewModel = center, Category = MailToPhone };
        await group.OnInitializedAsync();
        // A node view model is given only its key and its parent group.
        var nodes = group.Select(m => new PreferencesCenterNodeViewModel(_user) { ParentViewModel = group, Key = m.Key }).ToArray();
        foreach (var node in nodes)
        {
            await node.OnInitializedAsync();
            await node.OnParametersSetAsync();
        }
        return (center, group, nodes);
    }

    [Fact]
    public async Task Groups_nodes_saves_only_changed_ones_and_asks_before_leaving()
    {
        var (center, group, nodes) = await ShowAsync();
        PreferencesCenterNodeModel[] sent = null;
        // The save is refused first, then accepted; the user name is sent as first and last name
        // joined by a dot.
        _service.Save(Arg.Do<PreferencesCenterNodeModel[]>(n => sent = n), 7, "Jean.Dupont").Returns(false, true);
        var leaving = (Func<LocationChangingEventArgs, Task>)_nav.ReceivedCalls().Single().GetArguments()[1];
        var args = new LocationChangingEventArgs();
        Assert.Equal((4, "Jean Dupont"), (center.Count, center.ViewBag["Title"]));
        Assert.Equal(new[] { "1", "2", "4" }, group.Select(n => n.Key));
        Assert.All(nodes, n => Assert.True(n.CanSubscribe));
        // One changed node is enough to make the leave guard ask, and the modal's State false
        // stops navigation.
        nodes[1].IsActive = true;
        await leaving(args);
        Assert.True(args.StopPropagation);

        Assert.False(await center.SaveManyAsync());
        Assert.Equal("Une erreur s'est produite lors de la sauvegarde.", center.Error.ErrorMessage);
        Assert.True(await center.SaveManyAsync());
        // Only the changed node "2" is sent, and after success nothing is left to save.
        Assert.Equal(("2", true), (sent.Single().Key, sent.Single().IsActive));
        Assert.False(center.CanSave());
    }

    [Fact]
    public async Task Lists_why_channels_are_closed_for_the_lead_admin_and_a_user()
    {
        // A blank postal code closes the address channel, and with no phone numbers the phone and
        // SMS channels close too.
        _company.AdrCp = " ";
        _jean.ProfessionalPhoneNumber = _jean.CellPhoneNumber = null;
        _jean.Profile = "LeadAdmin";
        var (_, group, nodes) = await ShowAsync();
        // A LeadAdmin gets the admin form of the address message.
        Assert.Equal(new[] { "BeContactedByErrorAddressAdmin", "BeContactedByErrorPhone", "BeContactedByErrorSms" }, group.CannotSubscribeResxInfos.Select(i => i.Resx));
        Assert.All(nodes, n => Assert.False(n.CanSubscribe));

        _jean.Profile = "User";
        // The first lookup finds a lead admin; later ones find none.
        _login.GetUsersByRole("PCF", "LeadAdmin").Returns(new UserModel[] { new() { FirstName = "Marie", LastName = "Martin" } }, Array.Empty<UserModel>());
        (_, group, _) = await ShowAsync();
        var info = group.CannotSubscribeResxInfos[0];
        // A plain user is told which lead admin to ask, by first and last name.
        Assert.Equal(new[] { "BeContactedByErrorAddressUser", "Marie", "Martin" }, info.ResxParams.Prepend(info.Resx));
        (_, group, _) = await ShowAsync();
        // With no lead admin found, the admin message is used.
        Assert.Equal("BeContactedByErrorAddressAdmin", group.CannotSubscribeResxInfos[0].Resx);
        _tier = null;
        (_, group, _) = await ShowAsync();
        // Without a tier, the admin message is used as well.
        Assert.Equal("BeContactedByErrorAddressAdmin", group.CannotSubscribeResxInfos[0].Resx);
    }

    [Fact]
    public void Orders_notifications_newsletters_mail_to_phone()
    {
        // The comparer puts Notifications first and MailToPhone last, whatever the input order.
        Assert.Equal(new[] { Notifications, Newsletters, MailToPhone }, new[] { MailToPhone, Notifications, Newsletters }.OrderBy(c => c, new PreferencesCenterGroupComparer()));
    }
}
