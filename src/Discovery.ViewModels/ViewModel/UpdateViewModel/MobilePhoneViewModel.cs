/*
 * Drives the form for changing the mobile phone number. On initialization it copies the current
 * user's number into ActualMobilePhone for display. On save it passes the bound MobilePhoneModel
 * to the login service and treats only 204 No Content as success. IsAnyDataInForm and Reset cover
 * the new number, its confirmation and the password.
 */
using System.ComponentModel.DataAnnotations;
using Discovery.BusinessLogic.Attributes;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.Forms;

namespace Discovery.ViewModels.ViewModel.UpdateViewModel;

public class MobilePhoneViewModel : WithFormViewModelBase<MobilePhoneModel>, IMobilePhoneViewModel, IUpdateViewModel
{
	private const string ClientResourceQualifiedName =
		"Components.UserInformations.PersonalInformations.UpdateMobilePhoneModalLoc";

	private readonly IUserService _userService;
	private readonly ILoginService _loginService;

	private string _actualEmail;
	private string _newMobilePhone;

	public MobilePhoneViewModel(IUserService userService, ILoginService loginService)
	{
		_userService = userService;
		_loginService = loginService;
	}

	public string ActualEmail
	{
		get => _actualEmail;
		set => SetProperty(ref _actualEmail, value);
	}

	[LocalizedRequired("NewMandatoryErrorMessage", ClientResourceQualifiedName)]
	public string NewMobilePhone
	{
		get => _newMobilePhone;
		set => SetProperty(ref _newMobilePhone, value);
	}

	[DataType(DataType.Password)]
	[LocalizedRequired("ActualMandatoryErrorMessage", ClientResourceQualifiedName)]
	public string ActualPassword { get; set; }


	/// <summary>
	/// This field is not validated and Reset does not clear it. OnInitializedAsync fills it from
	/// the current user.
	/// </summary>
	public string ActualMobilePhone { get; set; }

	[LocalizedRequired("ConfirmMandatoryErrorMessage", ClientResourceQualifiedName)]
	public string ConfirmMobilePhone { get; set; }

	public override Task OnInitializedAsync()
	{
		// CurrentUser must already be set when initialization runs, because its CellPhoneNumber is
		// read here without a null check.
		ActualMobilePhone = _userService.CurrentUser.CellPhoneNumber;
		return base.OnInitializedAsync();
	}

	public override async Task<object> OnSaveAsync(object model)
	{
		var tModel = model as MobilePhoneModel;

		var result = await _loginService.UpdateMobilePhone(tModel);

		// Any status other than 204 replaces the result with a new ErrorReturn.
		return result == StatusCodes.Status204NoContent ? model : new ErrorReturn();
	}

	public bool IsAnyDataInForm()
	{
		// ActualMobilePhone is left out, so the prefilled current number alone never counts as
		// entered data.
		return !string.IsNullOrWhiteSpace(NewMobilePhone) ||
			!string.IsNullOrWhiteSpace(ConfirmMobilePhone) ||
			!string.IsNullOrWhiteSpace(ActualPassword);
	}

	public void Reset()
	{
		// ActualMobilePhone and ActualEmail are kept, so the current values stay displayed after a
		// reset.
		ConfirmMobilePhone = string.Empty;
		NewMobilePhone = string.Empty;
		ActualPassword = string.Empty;

		Model.Reset();
		((IWithFormViewModel)this).EditContext.ResetValidation();

		StateHasChanged();
	}
}
