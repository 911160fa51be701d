/*
 * Checks the email, mobile phone and password update forms. Each form is given an EditContext,
 * initialized, filled, then saved through ILoginService, whose status code decides success. The
 * constructor provides the current user's email and cell phone to the forms that show or send
 * them.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.ViewModel.UpdateViewModel;

namespace Discovery.ViewModels.Tests;

public class UpdateViewModelsTests
{
    private readonly ILoginService _loginService = Substitute.For<ILoginService>();
    private readonly IUserService _userService = Substitute.For<IUserService>();

    public UpdateViewModelsTests()
        => _userService.CurrentUser.Returns(new UserModel { Email = "j@d.fr", CellPhoneNumber = "0601020304" });

    [Fact]
    public async Task Changing_the_email_is_done_on_204_only_and_keeps_the_values_otherwise()
    {
        var form = new EmailViewModel(_loginService);
        TestHelpers.GiveEditContext(form);
        await form.OnInitializedAsync();
        // A freshly initialized form reports no data.
        Assert.False(form.IsAnyDataInForm());
        (form.NewEmail, form.ConfirmEmail, form.ActualPassword) = ("n@d.fr", "n@d.fr", "secret");
        EmailModel sent = null;
        _loginService.UpdateEmail(Arg.Do<EmailModel>(m => sent = m)).Returns(200, 204);

        Assert.True(form.IsAnyDataInForm());
        // 200 is a failure and sets Error; only 204 counts as saved.
        Assert.False(await form.SaveAsync());
        Assert.NotNull(form.Error);
        Assert.True(await form.SaveAsync());
        Assert.Equal(("n@d.fr", "n@d.fr", "secret"), (sent.NewEmail, sent.ConfirmEmail, sent.ActualPassword));
    }

    [Fact]
    public async Task Changing_the_mobile_phone_shows_the_current_number_and_sends_the_new_one()
    {
        var form = new MobilePhoneViewModel(_userService, _loginService);
        TestHelpers.GiveEditContext(form);
        await form.OnInitializedAsync();
        form.NewMobilePhone = form.ConfirmMobilePhone = "0611223344";
        MobilePhoneModel sent = null;
        _loginService.UpdateMobilePhone(Arg.Do<MobilePhoneModel>(m => sent = m)).Returns(204);

        // The current number is read from the user's cell phone.
        Assert.Equal("0601020304", form.ActualMobilePhone);
        Assert.True(await form.SaveAsync());
        Assert.Equal(("0611223344", "0611223344"), (sent.NewMobilePhone, sent.ConfirmMobilePhone));
    }

    [Fact]
    public async Task Changing_the_password_sends_the_current_user_email_and_Reset_clears_the_form()
    {
        var form = new PasswordViewModel(_userService, _loginService);
        var editContext = TestHelpers.GiveEditContext(form);
        await form.OnInitializedAsync();
        form.ActualPassword = "old";
        PasswordModel sent = null;
        _loginService.UpdatePassword(Arg.Do<PasswordModel>(m => sent = m)).Returns(204);

        // Only the current password is filled, so validation fails with exactly one message on
        // NewPassword.
        Assert.False(await form.ValidateForm());
        // Its own text, not the mobile phone's.
        Assert.Equal(new[] { "Le nouveau mot de passe est obligatoire." }, editContext.GetValidationMessages(editContext.Field("NewPassword")));
        form.NewPassword = form.ConfirmNewPassword = "new";
        Assert.True(await form.SaveAsync());
        // ActualEmail comes from the current user, not from the form.
        Assert.Equal(("j@d.fr", "old", "new", "new"), (sent.ActualEmail, sent.ActualPassword, sent.NewPassword, sent.ConfirmNewPassword));

        // Reset empties the fields and also removes every validation message.
        form.Reset();
        Assert.False(form.IsAnyDataInForm());
        Assert.Empty(editContext.GetValidationMessages());
    }
}
