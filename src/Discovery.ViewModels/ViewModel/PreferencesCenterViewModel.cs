/*
 * Loads the preference-centre nodes of one contact as a list and saves them through the
 * preferences service, recording the signed-in user's name as author. When the contact is the
 * signed-in user, it also blocks navigation away from its page while there are unsaved changes and
 * asks the user to confirm in a modal. ContactId must be set before OnInitializedAsync, because
 * the route key, the loaded contact and the saved rows all derive from it. The navigation handler
 * is registered during initialisation and removed on dispose under the same Readonly test.
 */
using Discovery.BusinessLogic;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.ViewModels.ViewModel;
using Privivan.Blazor.Components.DataGrid;
using Privivan.Common.Paginate;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using LocationChangingEventArgs = Discovery.BusinessLogic.Services.LocationChangingEventArgs;
using SubscriptionsDtos.Tree;
using ZalnoMex.Blazor.MVVM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Discovery.ViewModels.ViewModel
{
    public class PreferencesCenterViewModel : ViewModelListBase<PreferencesCenterNodeModel>, IPreferencesCenterViewModel
    {
        private readonly IPreferencesCenterService _preferencesCenterService;
        private readonly INavigationService _navigationService;
        private readonly IModalService _modalService;
        private readonly IUserService _userService;
        private readonly ILoginService _loginService;
        private readonly IMediaQueriesService _mediaQueriesService;

        /// <summary>
        /// Route key used both to register and to unregister the navigation handler, so both calls
        /// must see the same ContactId; for example, contact 42 gives PageUrls.PreferencesCenter
        /// followed by "/42".
        /// </summary>
        public static string ViewUrl(int contactId) => $"{PageUrls.PreferencesCenter}/{contactId}";

        public PreferencesCenterViewModel(
            IPreferencesCenterService preferencesCenterService,
            INavigationService navigationService,
            IModalService modalService,
            IUserService userService,
            ILoginService loginService,
            IMediaQueriesService mediaQueriesService)
        {
            _preferencesCenterService = preferencesCenterService; _navigationService = navigationService; _modalService = modalService;
            _userService = userService; _loginService = loginService; _mediaQueriesService = mediaQueriesService;
        }
        public IModalOptions UnsavedModalOptions { get; set; }
        public RenderFragment<IModalOptions> UnsavedModalContent { get; set; }
        public int ContactId { get; set; }

        /// <summary>
        /// True when the viewed contact is not the signed-in user; it is recomputed on every read.
        /// </summary>
        public bool Readonly => !_userService.IsAuthentifiedUser(ContactId);

        public async override Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            if (!Readonly)
            {
                // The unsaved-changes guard is only attached when the page is editable.
                _navigationService.RegisterToLocationChanging(ViewUrl(ContactId), NavigationService_LocationChanging);
            }

            // Swaps the shared current-user state to the viewed contact when they differ, so the
            // title below shows that contact's name.
            if (_userService.CurrentUser.ContactId != ContactId)
            {
                UserModel user = await _loginService.GetUserByContactId(ContactId);
                _loginService.UpdateCurrentUserInfo(user);
            }

            ViewBag.Set("Title", _userService.CurrentUser.CompleteName);
            ViewBag.Refresh();

            StateHasChanged();
        }

        public async override Task<IEnumerable<object>> OnCreateManyAsync()
            => await _preferencesCenterService.Get(ContactId);

        public async override Task<object> OnSaveManyAsync(IEnumerable<object> model)
        {
            // The Cast throws if any element is not a PreferencesCenterNodeModel.
            var toSave = model.Cast<PreferencesCenterNodeModel>().ToArray();

            // An empty batch counts as a successful save and the service is not called.
            if(!toSave.Any())
            {
                return true;
            }

            // The author string is the signed-in user's first and last name joined by a dot, not
            // the viewed contact's name.
            var isSuccess = await _preferencesCenterService.Save(toSave, ContactId, _userService.AuthentifiedUser.FirstName + "." + _userService.AuthentifiedUser.LastName);

            if (!isSuccess)
            {
                // A failure is returned as an ErrorReturn carrying a message rather than as false.
                return new ErrorReturn { HasErrors = true, ErrorMessage = "Une erreur s'est produite lors de la sauvegarde."};
            }

            // Reached only on success, so this returns a boxed true.
            return isSuccess;
        }

        private async Task NavigationService_LocationChanging(LocationChangingEventArgs args)
        {
            // A prompt is shown only when the base list reports pending changes; otherwise
            // navigation proceeds untouched.
            if (CanSave())
            {
                bool stopPropagation = true;

                var modalResult = await _modalService.ShowModal(UnsavedModalContent, UnsavedModalOptions);

                // Only a bool true state lets navigation continue; false, null or any non-bool
                // state keeps it blocked.
                if (modalResult.State is bool continu)
                {
                    stopPropagation = !continu;
                }

                args.StopPropagation = stopPropagation;

                if (!stopPropagation)
                {
                    // On mobile, pending edits are discarded once the user has chosen to leave.
                    if (_mediaQueriesService.GetMediaQueries().IsMobile)
                    {
                        // Quand l'utilisateur navigue via la barre d'onglet le DatagridModel vient d'être supprimer
                        // Il faut donc supprimer la modification à afficher 
                        await DiscardChangeAsync();
                    }

                }
            }
        }

        protected override void DisposeManagedResources()
        {
            if (!Readonly)
            {
                // Mirrors the registration condition in OnInitializedAsync.
                _navigationService.UnregisterToLocationChanging(ViewUrl(ContactId));
            }
        }
    }
}
