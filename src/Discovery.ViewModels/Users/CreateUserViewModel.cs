/*
 * Backs a user-creation form by holding the civility, names, email, profile and legal-terms fields
 * and checking them with localized validation attributes. A new model is seeded with the user
 * service's PcfCode. Saving hands that model to the login service and reports the outcome through
 * two events: one for a created user, and one raised when the returned model has no Id.
 * ValidateIdentity checks a subset of fields through the EditContext, which must be assigned
 * before it is called. Reset clears the form fields.
 */
using Discovery.BusinessLogic.Attributes;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.Forms;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System;
using System.Threading.Tasks;

namespace Discovery.ViewModels.ViewModel
{
    public class CreateUserViewModel : WithFormViewModelBase<UserModel>, ICreateUserViewModel
    {
        /// <summary>
        /// The name length rules below read their messages from the contact-information resource;
        /// every other message comes from this create-user resource.
        /// </summary>
        private const string ClientResourceQualifiedName = "Components.Users.CreateUser";
        private const string ContactResourceQualifiedName = "Components.UserInformations.PersonalInformations.ContactInformations";

        private readonly ILoginService _loginService;
        private readonly IUserService _userService;

        private string _civility;
        private string _firstName;
        private string _lastName;
        private string _email;
        private string _profile;

        public event Func<UserModel, Task> UserCreated;
        public event Func<(string firstName, string LastName, string email), Task> EmailAlreadyInUse;

        public CreateUserViewModel(ILoginService loginService, IUserService userService)
        {
            _loginService = loginService; _userService = userService;
        }

        public string Civility { get => _civility; set => SetProperty(ref _civility, value); }
        [LocalizedRequired("FieldLastNameMandatory", ClientResourceQualifiedName)]
        [LocalizedMaxLength("FieldLastNameTooLong", ContactResourceQualifiedName, 40)]
        [LocalizedRegex(@"^[a-zA-Z'\s\-àáâãäåçèéêëìíîïðòóôõöùúûüýÿÀÁÂÃÄÅÇÈÉÊËÌÍÎÏÐÒÓÔÕÖÙÚÛÜÝŸ]*$", "FieldLastNameWrongChars", ClientResourceQualifiedName)]
        public string LastName { get => _lastName; set => SetProperty(ref _lastName, value); }
        [LocalizedRequired("FieldFirstNameMandatory", ClientResourceQualifiedName)]
        [LocalizedMaxLength("FieldFirstNameTooLong", ContactResourceQualifiedName, 40)]
        [LocalizedRegex(@"^[a-zA-Z'\s\-àáâãäåçèéêëìíîïðòóôõöùúûüýÿÀÁÂÃÄÅÇÈÉÊËÌÍÎÏÐÒÓÔÕÖÙÚÛÜÝŸ]*$", "FieldFirstNameWrongChars", ClientResourceQualifiedName)]
        public string FirstName { get => _firstName; set => SetProperty(ref _firstName, value); }
        [LocalizedRequired("FieldEmailMandatory", ClientResourceQualifiedName)]
        [LocalizedEmail("FieldEmailInvalid", ClientResourceQualifiedName)]
        public string Email { get => _email; set => SetProperty(ref _email, value); }
        [LocalizedRequired("FieldProfileMandatory", ClientResourceQualifiedName)]
        public string Profile { get => _profile; set => SetProperty(ref _profile, value); }
        [LocalizedRequired("FieldAcceptLegalTermsMandatory", ClientResourceQualifiedName)]
        public bool AcceptLegalTerms { get; set; }
        EditContext IWithFormViewModel.EditContext { get; set; }

        public async override Task<object> OnCreateAsync()
        {
            return await Task.FromResult(new UserModel { PcfCode = _userService.PcfCode });
        }

        public override bool CanSave()
        {
            // Save stays disabled until OnCreateAsync has produced a Model and at least one
            // compared field differs from it.
            return Model != null && HasPendingChanges();
        }

        /// <summary>
        /// AcceptLegalTerms is not compared, so ticking it alone leaves CanSave false.
        /// </summary>
        private bool HasPendingChanges()
        {
            return Model.Civility != Civility ||
                    Model.FirstName != FirstName ||
                    Model.LastName != LastName ||
                    Model.Email != Email ||
                    Model.Profile != Profile;
        }

        public async override Task<object> OnSaveAsync(object model)
        {
            UserModel toSave = (model as UserModel);

            var resultModel = await _loginService.CreateUser(toSave);

            // A null result from CreateUser becomes an ErrorReturn flagged HasErrors rather than
            // an exception.
            if (resultModel == null)
            {
                return new ErrorReturn { HasErrors = true, ErrorMessage = "Erreur à définir" };
            }

            // A returned model with an empty Id means no user was created. Subscribers get the
            // submitted names and email, and the save result is null. Raising the event is skipped
            // when nothing is subscribed.
            if (string.IsNullOrEmpty(resultModel.Id))
            {
                if (EmailAlreadyInUse != null)
                    await EmailAlreadyInUse((toSave.FirstName, toSave.LastName, toSave.Email));
                return null;
            }

            // The created model goes to UserCreated subscribers before it is returned as the save
            // result.
            await UserCreated(resultModel);

            return resultModel;
        }

        public async Task<bool> ValidateIdentity()
        {
            // Only the identity fields and legal-terms acceptance are validated here; Civility and
            // Profile are not checked.
            return await ((IWithFormViewModel)this).EditContext.ValidateAsync(nameof(FirstName), nameof(LastName), nameof(Email), nameof(AcceptLegalTerms));
        }

        /// <summary>
        /// Each field is cleared through its property setter so SetProperty runs. Model itself is
        /// left unchanged.
        /// </summary>
        public void Reset()
        {
            Civility = null;
            FirstName = null;
            LastName = null;
            Email = null;
            Profile = null;
            AcceptLegalTerms = false;
        }
    }
}
