/*
 * Guards the bill address page against leaving it with unsaved changes, and keeps the page
 * refreshed when child view models change. Only users with the Admin profile can edit, and only
 * for them is a location-changing handler registered at initialisation and removed again at
 * disposal. When the user navigates away and CanSave reports changes, the unsaved-changes modal is
 * shown, and navigation continues only if the modal returns true. After the first render, each
 * child view model's PropertyChanged triggers StateHasChanged, unless something is still loading.
 */
using Discovery.Dto.Helpers;
using Discovery.BusinessLogic.Services;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using LocationChangingEventArgs = Discovery.BusinessLogic.Services.LocationChangingEventArgs;
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.ViewModel
{
    public class BillAddressViewModel : ViewModelBase<object>, IBillAddressViewModel
    {
        private readonly IUserService _userService;
        private readonly INavigationService _navigationService;
        private readonly IModalService _modalService;

        public BillAddressViewModel(IUserService userService,
            INavigationService navigationService,
            IModalService modalService)
        {
            _userService = userService;
            _navigationService = navigationService;
            _modalService = modalService;
        }

        /// <summary>
        /// True for every profile except Admin. It is read from the current authenticated user each
        /// time, so initialisation and disposal each check it again.
        /// </summary>
        public bool Readonly =>
            ProfileHelper.ProfileFromString(_userService.AuthentifiedUser.Profile) != Privivan.Authentification.Dtos.Profile.Admin;
        public IModalOptions UnsavedModalOptions { get; set; }
        public RenderFragment<IModalOptions> UnsavedModalContent { get; set; }

        public override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            //S'enregistrer auprès du navigation service pour toutes les pages excepté la page actuelle
            if (!Readonly)
            {
                _navigationService.RegisterToLocationChanging(PageUrls.BillAddress,
                    NavigationService_LocationChangingAsync, NavLinkMatch.All);
            }
        }

        public override void OnAfterRender(bool firstRender)
        {
            base.OnAfterRender(firstRender);
            // Handlers are attached only on the first render, so each child gets one subscription
            // rather than one per render.
            if (firstRender)
            {
                foreach (var childrenViewModel in ChildrenViewModels)
                {
                    childrenViewModel.PropertyChanged += ChildViewModel_PropertyChanged;
                }
            }
        }

        private void ChildViewModel_PropertyChanged(object sender, ViewModelPropertyChangedEventArgs e)
        {
            // While this view model or any child is loading, changes cause no re-render.
            if (!IsSelfOrChildrenLoading)
            {
                StateHasChanged();
            }
        }

        public override bool CanSave()
        {
            return base.CanSave();
        }
        private async Task NavigationService_LocationChangingAsync(LocationChangingEventArgs args)
        {
            // The modal appears only when CanSave reports pending changes; otherwise navigation is
            // left alone.
            if (CanSave())
            {
                // Navigation is blocked by default. Only a bool true from the modal lets it
                // proceed, and a null or non-bool state keeps the user on the page.
                var stopPropagation = true;
                var modalResult = (await _modalService.ShowModal(UnsavedModalContent, UnsavedModalOptions)).State;
                if (modalResult is bool @continue)
                {
                    stopPropagation = !@continue;
                }
                args.StopPropagation = stopPropagation;
            }
        }

        protected override void DisposeManagedResources()
        {
            // Uses the same check as OnInitializedAsync, so a handler is unregistered only where
            // one was registered.
            if (!Readonly)
            {
                _navigationService.UnregisterToLocationChanging(PageUrls.BillAddress);
            }
        }
    }
}
