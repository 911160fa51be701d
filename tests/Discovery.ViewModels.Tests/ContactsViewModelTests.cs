/*
 * Checks that the contacts view model routes each contact type to its own appointment ticket call
 * and reads its flags from the tier. Expert, Ebp and Rvd each reach a different ticket method,
 * verified in call order. An out-of-range cast value returns false. Premium status comes from the
 * appointment service for the tier's PCF code and VIP from the tier model. The expert-or-reseller
 * check follows TierType at the time it is read.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Models.Contacts;
using Discovery.BusinessLogic.Services;
using Discovery.BusinessLogic.Services.ContactsService;
using Discovery.ViewModels.ViewModel;
using Privivan.Authentification.Dtos;

namespace Discovery.ViewModels.Tests;

public class ContactsViewModelTests
{
    [Fact]
    public async Task Each_contact_type_opens_its_own_ticket_and_the_tier_gives_the_flags()
    {
        var appointments = Substitute.For<IAppointmentService>();
        var tier = Substitute.For<ITierService>();
        var (model, licences) = (new ContactsModel(), new List<string>());
        appointments.ZendeskExpertAppointmentTicket(model, licences).Returns(true);
        appointments.IsPremiumClient("PCF").Returns(true);
        tier.PcfCode.Returns("PCF");
        tier.Tier.Returns(new TierModel { IsVip = true });
        tier.TierType.Returns(TierType.Integrateur);
        var vm = new ContactsViewModel(appointments, tier);
        TestHelpers.GiveEditContext(vm);
        await vm.OnInitializedAsync();

        Assert.True(await vm.CreateContactFormAsync(model, ContactType.Expert, licences));
        await vm.CreateContactFormAsync(model, ContactType.Ebp, licences);
        await vm.CreateContactFormAsync(model, ContactType.Rvd, licences);
        Assert.False(await vm.CreateContactFormAsync(model, (ContactType)9, licences));
        // Received.InOrder also checks that each ticket method was called with the same model and
        // licence list.
        Received.InOrder(() =>
        {
            appointments.ZendeskExpertAppointmentTicket(model, licences);
            appointments.ZendeskCommercialEbpAppointmentTicket(model, licences);
            appointments.ZendeskRvdAppointmentTicket(model, licences);
        });
        Assert.True(await vm.IsContactPremium() && vm.IsTiersVip());
        // An integrator tier counts as expert or reseller here; a client tier does not.
        Assert.True(vm.IsUserExpertOrRvd());
        tier.TierType.Returns(TierType.Client);
        Assert.False(vm.IsUserExpertOrRvd());
    }
}
