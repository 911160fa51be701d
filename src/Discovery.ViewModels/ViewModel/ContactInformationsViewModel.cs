/*
 * View model for a form that edits a user's civility, first and last name and professional phone,
 * bound to a UserModel. Its overrides hook into the form base class. OnCreateAsync loads the user
 * for ContactId and makes it the current user. CanSave compares the edited properties with Model,
 * and OnSaveAsync normalizes phone numbers before persisting through the login service. The
 * "Loading" and "Title" entries in ViewBag are shared with the view. The view must supply an
 * EditContext before the first render whenever the form is editable.
 */
using Discovery.BusinessLogic;
using Discovery.BusinessLogic.Attributes;
using Microsoft.AspNetCore.Components.Forms;
using Discovery.ViewModels.Forms;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using PhoneNumbers;
using System.ComponentModel.DataAnnotations;
using Discovery.BusinessLogic.Services.PhoneService;
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.ViewModel;

public class ContactInformationsViewModel : WithFormViewModelBase<UserModel>, IContactInformationsViewModel
{
    #region Constants

    /// <summary>
    /// Resource path given to every localized validation attribute, so error messages come from
    /// this component's labels.
    /// </summary>
    private const string ClientResourceQualifiedName = "Components.UserInformations.PersonalInformations.ContactInformations";

    #endregion

    #region Members

    private readonly IUserService _userService;
    private readonly ILoginService _loginService;
    private readonly IPhoneService _phoneService;
    private string _civility;
    private string _firstName;
    private string _lastName;
    private string _professionalPhoneNumber;

    /// <summary>
    /// Compared case-insensitively with the country parsed from a number; only numbers from this
    /// country are rewritten in national format on save.
    /// </summary>
    private const string _defaultCountry = "FR";

    #endregion
    
    #region Constructors

    public ContactInformationsViewModel(IUserService userService, ILoginService loginService, IPhoneService phoneService)
    {
        _userService = userService;
        _loginService = loginService;
        _phoneService = phoneService;
    }


    #endregion

    #region Properties

    public int ContactId { get; set; }

    /// <summary>
    /// The form is editable only when ContactId belongs to the authenticated user; any other
    /// contact is shown read-only.
    /// </summary>
    public bool Readonly => !_userService.IsAuthentifiedUser(ContactId);

    public string Civility
    {
        get { return _civility; }
        set { SetProperty(ref _civility, value); }
    }

    /// <summary>
    /// Allows at most 40 characters drawn from ASCII letters, the listed accented letters,
    /// apostrophe, whitespace and hyphen. For example, "O'Neil-Dupré" passes and "Smith2" fails.
    /// The regex accepts an empty string, so emptiness is rejected only by the required rule.
    /// </summary>
    [LocalizedRequired(nameof(Resources.Labels.FieldLastNameMandatory), ClientResourceQualifiedName)]
    [LocalizedMaxLength(nameof(Resources.Labels.FieldLastNameTooLong), ClientResourceQualifiedName, maximumLength: 40)]
    [LocalizedRegex(@"^[a-zA-Z'\s\-àáâãäåçèéêëìíîïðòóôõöùúûüýÿÀÁÂÃÄÅÇÈÉÊËÌÍÎÏÐÒÓÔÕÖÙÚÛÜÝŸ]*$", nameof(Resources.Labels.FieldLastNameWrongChars), ClientResourceQualifiedName)]
    public string LastName
    {
        get { return _lastName; }
        set { SetProperty(ref _lastName, value); }
    }

    [LocalizedRequired(nameof(Resources.Labels.FieldFirstNameMandatory), ClientResourceQualifiedName)]
    [LocalizedMaxLength(nameof(Resources.Labels.FieldFirstNameTooLong), ClientResourceQualifiedName, maximumLength: 40)]
    [LocalizedRegex(@"^[a-zA-Z'\s\-àáâãäåçèéêëìíîïðòóôõöùúûüýÿÀÁÂÃÄÅÇÈÉÊËÌÍÎÏÐÒÓÔÕÖÙÚÛÜÝŸ]*$", nameof(Resources.Labels.FieldFirstNameWrongChars), ClientResourceQualifiedName)]
    public string FirstName
    {
        get { return _firstName; }
        set { SetProperty(ref _firstName, value); }
    }

    /// <summary>
    /// Only presence is checked here; the number's format is handled in OnSaveAsync.
    /// </summary>
    [LocalizedRequired(nameof(Resources.Labels.FieldProfessionalPhoneMandatory), ClientResourceQualifiedName)]
    public string ProfessionalPhoneNumber
    {
        get { return _professionalPhoneNumber; }
        set { SetProperty(ref _professionalPhoneNumber, value); }
    }

    EditContext IWithFormViewModel.EditContext { get; set; }

    #endregion

    #region Methods

    public override async Task OnInitializedAsync()
    {
        // Loading is raised before base initialization and cleared by UpdateTitle once it
        // completes.
        ViewBag.Set("Loading", true);
        ViewBag.Refresh();
        await base.OnInitializedAsync();
        UpdateTitle();
    }

    public override void OnAfterRender(bool firstRender)
    {
        // Read-only views need no EditContext, so the check runs only on the first render of an
        // editable form.
        if (firstRender && !Readonly && ((IWithFormViewModel)this).EditContext == null)
        {
            throw new InvalidOperationException($"Vous devez fournir une valeur à la propriété '{nameof(IWithFormViewModel.EditContext)}'." +
                $"Propager le '{typeof(EditContext)}' associé à la vue.");
        }

        base.OnAfterRender(firstRender);
    }

    public override async Task<object> OnCreateAsync()
    {
        // After the loaded user is stored, the user service's current user is returned rather than
        // the loaded model.
        UserModel userModel = await _loginService.GetUserByContactId(ContactId);
        _loginService.UpdateCurrentUserInfo(userModel);

        return _userService.CurrentUser;
    }

    /// <summary>
    /// Saving stays disabled until a model exists and at least one field differs from it.
    /// </summary>
    public override bool CanSave() =>
        Model != null && HasPendingChanges();
    

    /// <summary>
    /// The phone goes through IsSame, while the other three fields use plain string inequality.
    /// </summary>
    private bool HasPendingChanges() =>
        Civility != Model.Civility
        || FirstName != Model.FirstName
        || LastName != Model.LastName
        || !_phoneService.IsSame(ProfessionalPhoneNumber, Model.ProfessionalPhoneNumber);
    

    public override async Task<object> OnSaveAsync(object model)
    {
        // The as cast yields null for a non-UserModel argument, and the next dereference then
        // throws.
        UserModel userModel = model as UserModel;

        if (!string.IsNullOrWhiteSpace(userModel.ProfessionalPhoneNumber))
        {
            // A number from the default country is stored in national format, other countries keep
            // their entered form, and a blank value is left unchanged.
            string countryCode = _phoneService.GetCountryCode(userModel.ProfessionalPhoneNumber);

            if (string.Compare(countryCode, _defaultCountry, true) == 0)
            {
                userModel.ProfessionalPhoneNumber = _phoneService.GetFormattedPhoneNumber(userModel.ProfessionalPhoneNumber, countryCode, PhoneNumberFormat.NATIONAL);
            }
        }

        // Same rule for the cell phone, except that a blank or whitespace-only value is stored as
        // null.
        if (!string.IsNullOrWhiteSpace(userModel.CellPhoneNumber))
        {
            string countryCode = _phoneService.GetCountryCode(userModel.CellPhoneNumber);

            if (string.Compare(countryCode, _defaultCountry, true) == 0)
            {
                userModel.CellPhoneNumber = _phoneService.GetFormattedPhoneNumber(userModel.CellPhoneNumber, countryCode, PhoneNumberFormat.NATIONAL);
            }
        }
        else
        {
            userModel.CellPhoneNumber = null;
        }

        // On failure an ErrorReturn is returned, and the current user info and title are left
        // untouched.
        if (!await _loginService.UpdateUser(userModel))
        {
            return new ErrorReturn();
        }

        _loginService.UpdateCurrentUserInfo(userModel);
        UpdateTitle();

        return model;
    }


    public async Task Reset()
    {
        // Changes are discarded first, then validation messages are cleared, which requires a
        // non-null EditContext.
        await DiscardChangeAsync();
        ((IWithFormViewModel)this).EditContext.ResetValidation();
    }

    
    /// <summary>
    /// Clears Loading, shows the current user's complete name as Title, then refreshes the view.
    /// </summary>
    private void UpdateTitle()
    {
        ViewBag.Remove("Loading");
        ViewBag.Set("Title", _userService.CurrentUser.CompleteName);
        ViewBag.Refresh();
    }

    #endregion
}
