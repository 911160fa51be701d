/*
 * Backs the form for changing the account email, with attribute-validated fields for the new
 * email, its confirmation and the current password. Saving sends the bound EmailModel to the login
 * service and counts only 204 No Content as success. Reset clears the inputs, the model and the
 * validation state, then requests a re-render.
 */
using System.ComponentModel.DataAnnotations;
using Discovery.BusinessLogic.Attributes;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.Forms;

namespace Discovery.ViewModels.ViewModel.UpdateViewModel;

public class EmailViewModel : WithFormViewModelBase<EmailModel>, IEmailViewModel, IUpdateViewModel
{
	private const string ClientResourceQualifiedName =
		"Components.UserInformations.PersonalInformations.UpdateEmailModalLoc";

	private readonly ILoginService _loginService;

	private string _actualEmail;
	private string _newEmail;

	public EmailViewModel(ILoginService loginService)
	{
		_loginService = loginService;
	}

	public string ActualEmail
	{
		get => _actualEmail;
		set => SetProperty(ref _actualEmail, value);
	}

	[LocalizedRequired("FieldNewEmailMandatory", ClientResourceQualifiedName)]
	[LocalizedEmail("FieldEmailInvalid", ClientResourceQualifiedName)]
	public string NewEmail
	{
		get => _newEmail;
		set => SetProperty(ref _newEmail, value);
	}

	[DataType(DataType.Password)]
	[LocalizedRequired("FieldPasswordMandatory", ClientResourceQualifiedName)]
	public string ActualPassword { get; set; }

	[LocalizedRequired("FieldConfirmNewEmailMandatory", ClientResourceQualifiedName)]
	public string ConfirmEmail { get; set; }

	public override async Task<object> OnSaveAsync(object model)
	{
		var tModel = model as EmailModel;

		var result = await _loginService.UpdateEmail(tModel);

		// On 204 the same model object is returned. Any other status, such as 400, gives a new
		// ErrorReturn with no message set here.
		return result == StatusCodes.Status204NoContent ? model : new ErrorReturn();
	}

	public bool IsAnyDataInForm()
	{
		// Whitespace-only input counts as empty. ActualEmail is not checked.
		return !string.IsNullOrWhiteSpace(NewEmail) ||
			!string.IsNullOrWhiteSpace(ConfirmEmail) ||
			!string.IsNullOrWhiteSpace(ActualPassword);
	}

	public void Reset()
	{
		ActualPassword = string.Empty;
		NewEmail = string.Empty;
		ConfirmEmail = string.Empty;

		// Validation is reset after the values are cleared, so the emptied required fields do not
		// show errors left from an earlier submit.
		Model.Reset();
		((IWithFormViewModel)this).EditContext.ResetValidation();

		StateHasChanged();
	}
}
