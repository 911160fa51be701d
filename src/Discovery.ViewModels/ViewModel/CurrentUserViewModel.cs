/*
 * Keeps a display snapshot of the signed-in user (first and last name, company name, translated
 * profile label and contact id), copied from the authentication, tier and user services.
 * OnInitialized subscribes to the authentication service's change event and to the user service's
 * property notifications, and OnInitializedAsync loads the snapshot once. Both event paths and the
 * initial load go through UpdateUser, which refreshes the fields and asks the bound component to
 * re-render. Authentication state, the admin flag and bill access are not cached; they are read
 * from the services on every access.
 */
using Discovery.BusinessLogic.Extensions;
using Discovery.BusinessLogic.Helper;
using Discovery.BusinessLogic.Services;
using Discovery.Dto.Enumerations;
using Privivan.Authentification.Dtos;
using ZalnoMex.Blazor.MVVM;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Threading.Tasks;

namespace Discovery.ViewModels.ViewModel
{
    /// <summary>
    /// This viewModel is use to display informations about connected users if connected
    /// </summary>
    public class CurrentUserViewModel : ViewModelBase<object>, ICurrentUserViewModel
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly ITierService _tierService;
        private readonly IUserService _userService;
        /// <summary>
        /// Resource scope handed to the localizer so the raw profile value is translated within the
        /// user profile component's resources.
        /// </summary>
        private const string ClientResourceQualifiedName = $"Components.UserInformations.UserProfiles.UserProfile";

        public CurrentUserViewModel(IAuthenticationService authenticationService, ITierService tierService, IUserService userService)
        {
            _authenticationService = authenticationService;
            _tierService = tierService;
            _userService = userService;
        }

        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        public string? CompanyName { get; set; }
        public int ContactId { get; set; }
        public string PrintProfile { get; set; }
        public string FullName
        {
            get
            {
                //takes first letter of the firstname if it is a long name (contact name + first name) >= 20 cars
                if (string.IsNullOrEmpty(FirstName) || string.IsNullOrEmpty(LastName))
                    return string.Empty;

                // Example: "jean" and "dupont" total 10 characters, under 20, so the whole first
                // name is kept; "maximilienne" and "delacroix-dupont" total 28, so the first name
                // becomes "M." before the last name.
                var printFirstName = (FirstName.Length + LastName.Length) < 20 ? FirstName.Capitalize() : FirstName[..1].ToUpper() + ".";
                return $"{printFirstName} {LastName.Capitalize()}";
            }
        }
        public string PersonalInformationsUrl => PersonalInformationViewModel.ViewUrl(ContactId);
        public bool IsAuthenticated => _authenticationService.IsAuthenticated;

        /// <summary>
        /// Compares the profile string with the enum member's name, so only an exact,
        /// case-sensitive match counts as administrator.
        /// </summary>
        public bool IsAdminAuthentifiedUser => _userService.AuthentifiedUser.Profile == Dto.Enumerations.Profile.Administrator.ToString();

        /// <summary>
        /// Only prospects should not be able to see their bil/subsciption informations
        /// </summary>
        public bool CanAccesToBillInformation => !_userService.TierType.IsProspect();

        public override void OnInitialized()
        {
            _authenticationService.AuthenticationChanged += AuthenticationService_AuthenticationChanged;
            _userService.PropertyChanged += UserService_AuthentifiedUserInfoChanged;
            base.OnInitialized();
        }
        /// <summary>
        /// Only a notification about AuthentifiedUser triggers a refresh; other property changes on
        /// the user service are ignored.
        /// </summary>
        private async void UserService_AuthentifiedUserInfoChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(_userService.AuthentifiedUser)))
            {
                await UpdateUser();
            }
        }

        public async override Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            await UpdateUser();
        }

        private async Task AuthenticationService_AuthenticationChanged()
        {
            await UpdateUser();
        }
        /// <summary>
        /// The company name is awaited before the other fields are copied, so a re-render never
        /// shows a new name with an old company from this call.
        /// </summary>
        private async Task UpdateUser()
        {
            CompanyName = await _tierService.SetupCompanyName();
            FirstName = _authenticationService.FirstName;
            LastName = _authenticationService.LastName;
            PrintProfile = StringLocalizerProvider.GetTranslation(_authenticationService.Profile, ClientResourceQualifiedName);
            ContactId = _authenticationService.ContactId;
            // Pour la mise à jour de la date de token
            StateHasChanged();
        }

        /// <summary>
        /// Detaching both handlers stops the services from keeping this view model alive and from
        /// calling UpdateUser after disposal.
        /// </summary>
        protected override void DisposeManagedResources()
        {
            base.DisposeManagedResources();
            _authenticationService.AuthenticationChanged -= AuthenticationService_AuthenticationChanged;
            _userService.PropertyChanged -= UserService_AuthentifiedUserInfoChanged;
        }
    }
}
