/*
 * Backs the change-password form, which has three required password-typed fields whose setters go
 * through SetProperty. On save, the current user's email is stamped onto the PasswordModel before
 * it is sent to the login service. Only a 204 No Content response from UpdatePassword counts as
 * success, and any other code yields an ErrorReturn. Reset clears the inputs, the model and the
 * validation messages.
 */
using System.ComponentModel.DataAnnotations;
using Discovery.BusinessLogic.Attributes;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.Forms;

namespace Discovery.ViewModels.ViewModel.UpdateViewModel;

public class PasswordViewModel : WithFormViewModelBase<PasswordModel>, IPasswordViewModel, IUpdateViewModel
{
	private const string ClientResourceQualifiedName =
		"Components.UserInformations.PersonalInformations.UpdatePasswordModalLoc";

	private readonly IUserService _userService;
	private readonly ILoginService _loginService;

	private string _actualEmail;
	private string _actualPassword;
	private string _newPassword;
	private string _confirmNewPassword;

	public PasswordViewModel(IUserService userService, ILoginService loginService)
	{
		_userService = userService;
		_loginService = loginService;
	}

	public string ActualEmail
	{
		get => _actualEmail;
		set => SetProperty(ref _actualEmail, value);
	}

	[DataType(DataType.Password)]
	[LocalizedRequired("ActualMandatoryErrorMessage", ClientResourceQualifiedName)]
	public string ActualPassword
	{
		get => _actualPassword;
		set => SetProperty(ref _actualPassword, value);
	}

	[DataType(DataType.Password)]
	[LocalizedRequired("NewMandatoryErrorMessage", ClientResourceQualifiedName)]
	public string NewPassword
	{
		get => _newPassword;
		set => SetProperty(ref _newPassword, value);
	}

	[DataType(DataType.Password)]
	[LocalizedRequired("ConfirmMandatoryErrorMessage", ClientResourceQualifiedName)]
	public string ConfirmNewPassword
	{
		get => _confirmNewPassword;
		set => SetProperty(ref _confirmNewPassword, value);
	}

	public bool IsAnyDataInForm()
	{
		// Whitespace-only values count as empty, so a field holding only spaces does not mark the
		// form as holding data.
		return !string.IsNullOrWhiteSpace(ActualPassword) ||
			!string.IsNullOrWhiteSpace(NewPassword) ||
			!string.IsNullOrWhiteSpace(ConfirmNewPassword);
	}

	public override async Task<object> OnSaveAsync(object model)
	{
		var tModel = model as PasswordModel;
		// The email comes from the user service, not from the form or the ActualEmail property,
		// and it overwrites what the model held. The cast uses as, so the argument must be a
		// PasswordModel.
		tModel.ActualEmail = _userService.CurrentUser.Email;

		var result = await _loginService.UpdatePassword(tModel);

		// On 204 the caller gets back the same model it passed in.
		return result == StatusCodes.Status204NoContent ? model : new ErrorReturn();
	}

	public void Reset()
	{
		ActualPassword = string.Empty;
		NewPassword = string.Empty;
		ConfirmNewPassword = string.Empty;

		// Model.Reset runs after the properties are emptied, then validation is reset, so old
		// required-field messages are dropped with the input.
		Model.Reset();
		((IWithFormViewModel)this).EditContext.ResetValidation();

		StateHasChanged();
	}
}
