/*
 * Checks PersonalInformationViewModel's guard on leaving the page, which asks through the modal
 * only when a sub-form can save. It also checks save and reset across the contact, company address
 * and delivery address view models. The leaving handler is the second argument of the single
 * navigation call made during initialization.
 */
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.ViewModel;

namespace Discovery.ViewModels.Tests;

public class PersonalInformationViewModelTests
{
    [Fact]
    public async Task Asks_before_leaving_saves_each_form_until_a_failure_and_resets()
    {
        var tier = Substitute.For<ITierService>();
        var user = Substitute.For<IUserService>();
        var nav = Substitute.For<INavigationService>();
        var modal = Substitute.For<IModalService>();
        var contact = Substitute.For<IContactInformationsViewModel>();
        var company = Substitute.For<IAddressViewModel>();
        var delivery = Substitute.For<IAddressViewModel>();
        tier.SetupCompanyName().Returns("ACME");
        user.IsAuthentifiedUser(7).Returns(true);
        // The first modal answer means stay; the second means leave.
        modal.ShowModal(null, null).Returns(new ModalResult { State = false }, new ModalResult { State = true });
        contact.SaveAsync().Returns(true);
        company.SaveAsync().Returns(false, true);
        delivery.SaveAsync().Returns(true);
        var page = new PersonalInformationViewModel(tier, user, nav, modal)
        {
            ContactId = 7, ContactInformationsViewModel = contact, CompanyAddressViewModel = company, DeliveryAddressViewModel = delivery
        };
        await page.OnInitializedAsync();
        var leaving = (Func<LocationChangingEventArgs, Task>)nav.ReceivedCalls().Single().GetArguments()[1];
        var args = new LocationChangingEventArgs();
        Assert.Equal("ACME", page.CompanyName);
        // No sub-form reports CanSave, so no modal is shown.
        await leaving(args);
        Assert.Empty(modal.ReceivedCalls());
        delivery.CanSave().Returns(true);
        await leaving(args);
        // The declined modal stops navigation; the confirmed one on the next call lets it through.
        Assert.True(args.StopPropagation);
        await leaving(args);
        Assert.False(args.StopPropagation);

        // The company address fails, so delivery is never saved; saving stops at that failure.
        Assert.False(await page.SaveAsync());
        await delivery.DidNotReceive().SaveAsync();
        Assert.True(await page.SaveAsync());
        await delivery.Received(1).SaveAsync();
        // Reset reaches each of the three sub-forms once.
        await page.Reset();
        await contact.Received(1).Reset();
        await company.Received(1).Reset();
        await delivery.Received(1).Reset();
    }
}
