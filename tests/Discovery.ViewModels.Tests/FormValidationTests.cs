/*
 * Checks validation on two form view models through a real EditContext with data-annotations
 * validation. One test covers a length rule on CreateFolderViewModel. The other shows how
 * ValidateIdentity on CreateUserViewModel waits for an async field validator registered through
 * the EditContext extensions. AsyncValidator lets the test raise the start and end events by hand,
 * so each pending state can be observed.
 */
using Discovery.BusinessLogic.Services;
using Discovery.BusinessLogic.Services.Saas;
using Discovery.ViewModels.Forms;
using Discovery.ViewModels.ViewModel;
using Microsoft.AspNetCore.Components.Forms;

namespace Discovery.ViewModels.Tests;

public class FormValidationTests
{
    [Fact]
    public async Task A_folder_name_under_three_characters_is_refused_with_its_French_message()
    {
        var form = new CreateFolderViewModel(Substitute.For<ISaasFolderService>(), Substitute.For<ISaasLicenceService>());
        var editContext = TestHelpers.GiveEditContext(form);
        await form.OnInitializedAsync();
        form.FolderName = "ab";

        // "ab" is under the three-character minimum; setting "abc" afterwards clears the message.
        Assert.False(await form.ValidateForm());
        Assert.Contains("Le nom du dossier doit contenir au moins 3 caractères.", editContext.GetValidationMessages(editContext.Field("FolderName")));
        form.FolderName = "abc";
        await form.ValidateForm();
        Assert.Empty(editContext.GetValidationMessages(editContext.Field("FolderName")));
    }

    [Fact]
    public async Task ValidateAsync_waits_for_the_async_validator_on_the_fields_asked_for()
    {
        var form = new CreateUserViewModel(Substitute.For<ILoginService>(), Substitute.For<IUserService>())
        {
            FirstName = "Jean", LastName = "Dupont", Email = "j@d.fr", AcceptLegalTerms = true
        };
        var editContext = TestHelpers.GiveEditContext(form);
        var email = editContext.Field("Email");
        var validator = new AsyncValidator();
        var input = Substitute.For<IAsyncValidatedInput>();
        input.FieldIdentifiers.Returns(new[] { email });
        editContext.RegisterAsyncValidator(validator);
        editContext.RegisterAsyncValidatedInput(input);

        // Validation begins before Start is raised, and the task stays pending until End. A
        // message added to the Email field while it is pending makes the result false, and
        // IsLoading on the registered input is set back to false.
        var validation = form.ValidateIdentity();
        validator.Start(email);
        Assert.True(input.IsLoading);
        new ValidationMessageStore(editContext).Add(email, "Adresse déjà utilisée.");
        Assert.False(validation.IsCompleted);
        validator.End(email);
        Assert.False(await validation);
        Assert.False(input.IsLoading);

        // Only FirstName and LastName are asked for here, so the Email message added earlier does
        // not make it fail.
        validation = editContext.ValidateAsync("FirstName", "LastName");
        validator.End(email);
        Assert.True(await validation);
    }

    /// <summary>
    /// Raises its events nested: Start fires the overall event and then the field one, and End
    /// fires the field event and then the overall one.
    /// </summary>
    private sealed class AsyncValidator : IAsyncFieldValidator
    {
        public event Action ValidationStart, ValidationEnd;
        public event Action<FieldIdentifier> FieldValidationStart, FieldValidationEnd;

        public void Start(FieldIdentifier field)
        {
            ValidationStart?.Invoke();
            FieldValidationStart?.Invoke(field);
        }

        public void End(FieldIdentifier field)
        {
            FieldValidationEnd?.Invoke(field);
            ValidationEnd?.Invoke();
        }

        public void Dispose() { }
    }
}
