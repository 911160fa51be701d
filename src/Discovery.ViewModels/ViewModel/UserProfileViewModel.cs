/*
 * Edits the access profile of one contact through a form. It loads that contact into the shared
 * current-user state, offers every profile name except the current one, and on save writes the
 * chosen NewProfile into Profile. Own changes go through UpdateUser, while changes to another
 * contact's profile go through UpdateOtherUser with the signed-in user attached. After a
 * successful save it updates the current-user state, clears the pending choice, refreshes the list
 * and raises ProfileSaved. It also reports whether more than one administrator exists and asks for
 * confirmation before navigating away with unsaved changes.
 */
using Discovery.BusinessLogic;
using Discovery.BusinessLogic.Attributes;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.Dto.Requests;
using Discovery.ViewModels.Forms;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using LocationChangingEventArgs = Discovery.BusinessLogic.Services.LocationChangingEventArgs;
using ZalnoMex.Blazor.MVVM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Discovery.ViewModels.ViewModel
{
    public class UserProfileViewModel : WithFormViewModelBase<UserModel>, IUserProfileViewModel
    {
        /// <summary>
        /// Resource location for the localised message shown when NewProfile is left empty.
        /// </summary>
        private const string ClientResourceQualifiedName = "Components.UserInformations.UserProfiles.UserProfile";

        private readonly INavigationService _navigationService;
        private readonly IUserService _userService;
        private readonly ILoginService _loginService;
        private readonly IModalService _modalService;
        private readonly IMediaQueriesService _mediaQueriesService;

        /// <summary>
        /// Profile the contact currently has, which is excluded from AvailableProfiles.
        /// </summary>
        private string _profile;
        /// <summary>
        /// Pending choice bound to the form; it is compared with Model.NewProfile to detect
        /// changes.
        /// </summary>
        private string _newProfile;

        public static string ViewUrl(int contactId) => $"{PageUrls.UserProfile}/{contactId}";

        public event Action ProfileSaved;
        public event Action NewProfileChanged;

        public UserProfileViewModel(INavigationService navigationService,
            IUserService userService,
            ILoginService loginService,
            IModalService modalService,
            IMediaQueriesService mediaQueriesService)
        {
            _navigationService = navigationService; _userService = userService;
            _loginService = loginService; _modalService = modalService;
            _mediaQueriesService = mediaQueriesService;
        }

        public int ContactId { get; set; }
        public string Profile
        {
            get => _profile; set => SetProperty(ref _profile, value);
        }
        [LocalizedRequired("FieldNewProfileMandatory", ClientResourceQualifiedName)]
        public string NewProfile
        {
            // NewProfileChanged is raised after every assignment, whatever SetProperty decides,
            // including the reset to null after a save.
            get => _newProfile; set { SetProperty(ref _newProfile, value); NewProfileChanged?.Invoke(); }
        }
        /// <summary>
        /// Reads the signed-in user's profile, which can differ from the viewed contact's Profile.
        /// </summary>
        public string LoggedUserProfile => _userService.AuthentifiedUser.Profile;
        public bool IsSelfUser => _userService.IsAuthentifiedUser(ContactId);
        public string UserFullName => _userService.CurrentUser.CompleteName;
        public bool HasSeveralAdmin { get; private set; }
        public IList<string> AvailableProfiles { get; private set; }
        public IModalOptions UnsavedModalOptions { get; set; }
        public RenderFragment<IModalOptions> UnsavedModalContent { get; set; }
        EditContext IWithFormViewModel.EditContext { get; set; }

        public async override Task OnInitializedAsync()
        {
            // Registered whether or not the contact is the signed-in user, matching the
            // unconditional removal on dispose.
            _navigationService.RegisterToLocationChanging(ViewUrl(ContactId), NavigationService_LocationChanging);
            // Administrators are looked up by the user service's PcfCode and the Administrator
            // role name. For example, two results make HasSeveralAdmin true, and one result makes
            // it false.
            var administrators = await _loginService.GetUsersByRole(_userService.PcfCode, Dto.Enumerations.Profile.Administrator.ToString());
            HasSeveralAdmin = administrators.Length > 1;

            await base.OnInitializedAsync();

            // Uses whatever Profile holds after base initialisation; if it is still null, Except
            // removes nothing and all names are listed.
            RefreshAvailableProfiles();

            // Falls back to an empty title when the contact has no complete name.
            ViewBag.Set("Title", _userService.CurrentUser.CompleteName ?? "");
            ViewBag.Refresh();

            StateHasChanged();
        }

        public async override Task<object> OnCreateAsync()
        {
            // Swaps the shared current-user state to the viewed contact when they differ, then
            // returns that state as the form model.
            if (_userService.CurrentUser.ContactId != ContactId)
            {
                UserModel user = await _loginService.GetUserByContactId(ContactId);
                _loginService.UpdateCurrentUserInfo(user);
            }

            return _userService.CurrentUser;
        }

        public async override Task<object> OnSaveAsync(object model)
        {
            UserModel userModel = model as UserModel;

            // An unchanged profile counts as success without any service call.
            if (userModel.Profile == userModel.NewProfile)
            {
                return true;
            }

            // The new profile is copied into Profile before sending, so the update request carries
            // the new value.
            userModel.Profile = userModel.NewProfile;

            // UpdateUser reports a bool for the signed-in user's own record, while UpdateOtherUser
            // returns an HTTP status code.
            if (IsSelfUser)
            {
                if (!await _loginService.UpdateUser(userModel))
                {
                    return new ErrorReturn { ErrorTitle = "Avertissement", ErrorMessage = "Une erreur est survenue. La fonctionnalité que vous souhaitez utiliser est actuellement indisponible.<br/>Veuillez réessayer ultérieurement." };
                }
            }
            else
            {
                var authenticatedUser = _userService.AuthentifiedUser;
                switch (await _loginService.UpdateOtherUser(userModel, authenticatedUser))
                {
                    // Only 200 and 204 count as success; any other code returns the warning.
                    case StatusCodes.Status200OK:
                    case StatusCodes.Status204NoContent: break;
                    default:
                        return new ErrorReturn { ErrorTitle = "Avertissement", ErrorMessage = "Une erreur est survenue. La fonctionnalité que vous souhaitez utiliser est actuellement indisponible.<br/>Veuillez réessayer ultérieurement." };
                }
            }

            // Local state is updated only after the remote update has succeeded.
            _loginService.UpdateCurrentUserInfo(userModel);

            Profile = userModel.Profile;
            // Clearing the pending value in both the view model and the model makes CanSave
            // compare null with null, so it returns false after a save.
            NewProfile = null;
            userModel.NewProfile = null;
            RefreshAvailableProfiles();

            ProfileSaved?.Invoke();

            return true;
        }

        /// <summary>
        /// For example, NewProfile "Administrator" against a null Model.NewProfile returns true. A
        /// null Model makes the right-hand side null.
        /// </summary>
        public override bool CanSave() => NewProfile != Model?.NewProfile;

        private void RefreshAvailableProfiles() 
            => AvailableProfiles = Enum.GetNames<Dto.Enumerations.Profile>().Except(new[] { Profile }).ToArray();

        private async Task NavigationService_LocationChanging(LocationChangingEventArgs args)
        {
            if (CanSave())
            {
                bool stopPropagation = true;

                // The confirmation modal is shown only when CanSave reports a pending profile
                // change.
                var modalResult = await _modalService.ShowModal(UnsavedModalContent, UnsavedModalOptions);

                // Only a bool true state lets navigation continue; any other state keeps the user
                // on the page.
                if (modalResult.State is bool continu)
                {
                    stopPropagation = !continu;
                }

                args.StopPropagation = stopPropagation;

                if (!stopPropagation)
                {
                    // On mobile, the pending choice is discarded once the user has chosen to
                    // leave.
                    if (_mediaQueriesService.GetMediaQueries().IsMobile)
                    {
                        // Quand l'utilisateur navigue via la barre d'onglet le formulaire vient d'être supprimer en entier
                        // Il faut donc supprimer la modification 
                        await DiscardChangeAsync();
                    }

                }
            }
        }

        protected override void DisposeManagedResources()
        {
            // Removed unconditionally, pairing with the registration at the start of
            // OnInitializedAsync.
            _navigationService.UnregisterToLocationChanging(ViewUrl(ContactId));
        }
    }
}
