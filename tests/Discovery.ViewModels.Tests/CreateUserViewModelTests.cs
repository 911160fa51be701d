/*
 * Tests the user creation form: three save outcomes and the French messages from ValidateIdentity.
 * CreateAsync stubs the PCF code and keeps the EditContext from GiveEditContext so Messages can
 * read per-field messages. It then initializes the form and fills identity, profile and terms
 * acceptance. CreateUser is scripted to return null, then a user with no Id, then user "U1".
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.ViewModel;
using Microsoft.AspNetCore.Components.Forms;

namespace Discovery.ViewModels.Tests;

public class CreateUserViewModelTests
{
    private readonly ILoginService _loginService = Substitute.For<ILoginService>();
    private readonly IUserService _userService = Substitute.For<IUserService>();
    private EditContext _editContext;

    private async Task<CreateUserViewModel> CreateAsync()
    {
        _userService.PcfCode.Returns("PCF1");
        var form = new CreateUserViewModel(_loginService, _userService);
        _editContext = TestHelpers.GiveEditContext(form);
        await form.OnInitializedAsync();
        (form.FirstName, form.LastName, form.Email, form.Profile) = ("Jean", "Dupont", "j@d.fr", "User");
        form.AcceptLegalTerms = true;
        return form;
    }

    /// <summary>
    /// Reads the validation messages the EditContext holds for one field name after the last
    /// validation.
    /// </summary>
    private string[] Messages(string field) => _editContext.GetValidationMessages(_editContext.Field(field)).ToArray();

    [Fact]
    public async Task Saving_keeps_an_error_or_raises_EmailAlreadyInUse_or_UserCreated()
    {
        var form = await CreateAsync();
        UserModel sent = null, raised = null, created = new() { Id = "U1" };
        var inUse = default((string, string, string));
        // A null answer sets an error. A user without an Id raises EmailAlreadyInUse with first
        // name, last name and email. User "U1" raises UserCreated.
        _loginService.CreateUser(Arg.Do<UserModel>(u => sent = u)).Returns(null, new UserModel(), created);
        form.UserCreated += u => { raised = u; return Task.CompletedTask; };
        form.EmailAlreadyInUse += t => { inUse = t; return Task.CompletedTask; };

        Assert.False(await form.SaveAsync());
        Assert.True(form.Error.HasErrors);
        Assert.False(await form.SaveAsync());
        Assert.Equal(("Jean", "Dupont", "j@d.fr"), inUse);
        Assert.Null(raised);
        Assert.True(await form.SaveAsync());
        // The PCF code comes from the user service and is copied into the sent model.
        Assert.Equal(("PCF1", "Jean", "Dupont", "j@d.fr", "User"), (sent.PcfCode, sent.FirstName, sent.LastName, sent.Email, sent.Profile));
        Assert.Same(created, raised);

        // Reset empties the fields and clears the terms acceptance, so CanSave becomes false.
        form.Reset();
        Assert.False(form.CanSave());
        Assert.False(form.AcceptLegalTerms);
    }

    [Fact]
    public async Task ValidateIdentity_refuses_bad_fields_with_their_French_messages()
    {
        var form = await CreateAsync();
        (form.LastName, form.FirstName, form.Email) = (null, new string('a', 41), "j.d.fr");
        form.AcceptLegalTerms = false;

        Assert.False(await form.ValidateIdentity());
        Assert.Equal(new[] { "Le nom est obligatoire." }, Messages("LastName"));
        Assert.Equal(new[] { "Le prénom ne doit pas dépasser 40 caractères." }, Messages("FirstName"));
        Assert.Equal(new[] { "L'adresse e-mail n'est pas valide." }, Messages("Email"));
        Assert.Equal(new[] { "Vous devez accepter les conditions générales d'utilisation." }, Messages("AcceptLegalTerms"));

        (form.LastName, form.FirstName, form.Email) = ("Dupont2", "Jean-Éric", "j@d.fr");
        form.AcceptLegalTerms = true;
        // A digit in the last name is refused, while an accented, hyphenated first name passes.
        Assert.False(await form.ValidateIdentity());
        Assert.Equal(new[] { "Le nom contient des caractères non autorisés." }, Messages("LastName"));

        (form.LastName, form.Profile) = ("D'Artagnan", null);
        Assert.True(await form.ValidateIdentity());
    }
}
