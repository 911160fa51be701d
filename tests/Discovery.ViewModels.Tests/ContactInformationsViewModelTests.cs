/*
 * Walks the contact information form through loading, page title, a refused save, reset and a
 * successful save. The login service returns the same user for contact 7 and as the current user;
 * UpdateUser answers false, then true. The phone substitute treats two numbers as the same only
 * when their strings match. The final save expects a French international number stored in
 * national format. Readonly is expected to follow IsAuthentifiedUser at the time it is read.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.BusinessLogic.Services.PhoneService;
using Discovery.ViewModels.ViewModel;
using PhoneNumbers;

namespace Discovery.ViewModels.Tests;

public class ContactInformationsViewModelTests
{
    [Fact]
    public async Task Loads_the_user_titles_the_page_and_saves_French_numbers_nationally()
    {
        var user = Substitute.For<IUserService>();
        var login = Substitute.For<ILoginService>();
        var phone = Substitute.For<IPhoneService>();
        var jean = new UserModel { FirstName = "Jean", LastName = "Dupont" };
        UserModel sent = null;
        login.GetUserByContactId(7).Returns(jean);
        login.UpdateUser(Arg.Do<UserModel>(u => sent = u)).Returns(false, true);
        user.CurrentUser.Returns(jean);
        user.IsAuthentifiedUser(7).Returns(true);
        // The callback compares the two arguments, so IsSame is true only for identical strings.
        phone.IsSame(default, default).ReturnsForAnyArgs(c => c.ArgAt<string>(0) == c.ArgAt<string>(1));
        phone.GetCountryCode("+33612345678").Returns("FR");
        phone.GetFormattedPhoneNumber("+33612345678", "FR", PhoneNumberFormat.NATIONAL).Returns("06 12 34 56 78");
        var form = new ContactInformationsViewModel(user, login, phone) { ContactId = 7 };
        TestHelpers.GiveEditContext(form);
        await form.OnInitializedAsync();
        form.OnAfterRender(true);
        // Loading refreshes the current user's info once, with the loaded user.
        login.Received(1).UpdateCurrentUserInfo(jean);
        Assert.Equal("Jean Dupont", form.ViewBag["Title"]);
        // Just after loading, the form is editable yet has nothing to save.
        Assert.False(form.Readonly || form.CanSave());
        form.LastName = "Durand";

        // UpdateUser answers false, so the save fails and the edited last name stays until Reset
        // restores the loaded one.
        Assert.False(await form.SaveAsync());
        Assert.Equal("Durand", form.LastName);
        await form.Reset();
        Assert.Equal("Dupont", form.LastName);
        form.ProfessionalPhoneNumber = "+33612345678";
        Assert.True(await form.SaveAsync());

        // The country code "FR" is taken from the number, which is then formatted nationally
        // before being sent.
        Assert.Equal("06 12 34 56 78", sent.ProfessionalPhoneNumber);
        login.Received(1).UpdateCurrentUserInfo(sent);
        // Readonly is read after re-scripting, with no reload in between.
        user.IsAuthentifiedUser(7).Returns(false);
        Assert.True(form.Readonly);
    }
}
