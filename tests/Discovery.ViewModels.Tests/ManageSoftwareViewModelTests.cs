/*
 * Drives ManageSoftwareViewModel through a refused and an accepted request. It checks the
 * ManageSoftwareModel that is sent, built from the licence details, the user and the form. The
 * last step shows that a changed phone is written to the user once, as ProfessionalPhoneNumber,
 * and not again when unchanged.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.ViewModel;

namespace Discovery.ViewModels.Tests;

public class ManageSoftwareViewModelTests
{
    [Fact]
    public async Task The_request_carries_the_licence_and_a_new_phone_is_kept_once_accepted()
    {
        var (userService, service, loginService) = (Substitute.For<IUserService>(), Substitute.For<IManageSoftwareService>(), Substitute.For<ILoginService>());
        ManageSoftwareModel sent = null;
        userService.AuthentifiedUser.Returns(new UserModel { FirstName = "Léa", LastName = "Roux", CellPhoneNumber = "06" });
        userService.PcfCode.Returns("P");
        service.ManageSoftwareRequest(Arg.Do<ManageSoftwareModel>(m => sent = m)).Returns((500, "", false), (200, "", true));
        var vm = new ManageSoftwareViewModel(userService, service, loginService)
        {
            SoftwaresAndServicesModel = new() { CustomerPcfCode = "C", License = 42, RvdCompanyName = "Rvd", EcCompanyName = "EC" }
        };
        await vm.OnInitializedAsync();
        vm.OnParametersSet();
        // The phone is prefilled from the user's cell phone, and saving is not yet allowed without
        // a reason.
        Assert.Equal(("06", false), (vm.PhoneNumber, vm.CanSave()));
        (vm.Motif, vm.PhoneNumber) = ("Fin", "07");

        await vm.SaveAsync();
        // The 500 answer leaves the form as it was filled.
        Assert.Equal("Fin", vm.Motif);
        Assert.True(await vm.SaveAsync());

        Assert.Equivalent(new
        {
            Motif = "Fin", PhoneNumber = "07", PcfCode = "P", CustomerPcfCode = "C", LastName = "Roux", FirstName = "Léa",
            License = 42, RvdRaisonSociale = "Rvd", EcRaisonSociale = "EC"
        }, sent);
        vm.Reset();
        // Reset clears the reason but keeps the phone last sent.
        Assert.Equal(("07", null), (vm.PhoneNumber, vm.Motif));
        vm.Motif = "Fin";
        await vm.SaveAsync(); // phone unchanged
        // Of three saves carrying "07", only one updated the user.
        await loginService.Received(1).UpdateUser(Arg.Is<UserModel>(u => u.ProfessionalPhoneNumber == "07"));
    }
}
