/*
 * Coordinates a personal-information page made of three child view models for contact details,
 * company address and delivery address. Each child assigned through its property gets
 * ChildViewModel_PropertyChanged attached, so child edits re-render this parent, and Reset,
 * CanSave and OnSaveAsync act on whichever children are present. When the shown contact is the
 * authenticated user, initialization registers a navigation guard on this page's URL, and disposal
 * removes it and detaches the child handlers. ContactId must be set before initialization, because
 * both Readonly and the guarded URL are derived from it.
 */
using Discovery.BusinessLogic.Services;
using ZalnoMex.Blazor.MVVM;
using Discovery.BusinessLogic.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using LocationChangingEventArgs = Discovery.BusinessLogic.Services.LocationChangingEventArgs;

namespace Discovery.ViewModels.ViewModel;

public class PersonalInformationViewModel : ViewModelBase<PersonalInformationModel>, IPersonalInformationViewModel
{
    #region Members

    private readonly ITierService _tierService;
    private readonly IUserService _userService;
    private readonly INavigationService _navigationService;
    private string _companyName;
    private IContactInformationsViewModel _contactInformationsViewModel;
    private IAddressViewModel _companyAddressViewModel;
    private IAddressViewModel _deliveryAddressViewModel;
    private readonly IModalService _modalService;

    #endregion

    #region Constructors

    public PersonalInformationViewModel(ITierService tierService, IUserService userService, INavigationService navigationService, IModalService modalService)
    {
        _tierService = tierService;
        _userService = userService;
        _navigationService = navigationService;
        _modalService = modalService;
    }

    #endregion

    #region Properties

    public int ContactId { get; set; }

    /// <summary>
    /// Editing is allowed only when ContactId belongs to the authenticated user, and this also
    /// decides whether the navigation guard is registered and later removed.
    /// </summary>
    public bool Readonly => !_userService.IsAuthentifiedUser(ContactId);
    public bool IsAdminAuthentifiedUser => _userService.AuthentifiedUser.Profile == Dto.Enumerations.Profile.Administrator.ToString();
    
    public string CompanyName
    {
        get { return _companyName; }
        set { SetProperty(ref _companyName, value); }
    }

    public IModalOptions UnsavedModalOptions { get; set; }
    public RenderFragment<IModalOptions> UnsavedModalContent { get; set; }

    public IContactInformationsViewModel ContactInformationsViewModel
    {
        get { return _contactInformationsViewModel; }
        set
        {
            // Reassigning the same instance returns early, so the change handler is not attached a
            // second time.
            if (_contactInformationsViewModel == value)
            {
                return;
            }

            _contactInformationsViewModel = value;
            _contactInformationsViewModel.PropertyChanged += ChildViewModel_PropertyChanged;
        }
    }

    public IAddressViewModel CompanyAddressViewModel
    {
        get { return _companyAddressViewModel; }
        set
        {
            if (_companyAddressViewModel == value)
            {
                return;
            }

            _companyAddressViewModel = value;
            _companyAddressViewModel.PropertyChanged += ChildViewModel_PropertyChanged;
        }
    }

    public IAddressViewModel DeliveryAddressViewModel
    {
        get { return _deliveryAddressViewModel; }
        set
        {
            if (_deliveryAddressViewModel == value)
            {
                return;
            }

            _deliveryAddressViewModel = value;
            _deliveryAddressViewModel.PropertyChanged += ChildViewModel_PropertyChanged;
        }
    }

    #endregion

    #region Methods
    
    /// <summary>
    /// For contact 42 this yields the PersonalInformationsInfos path followed by /42, and the same
    /// URL is the key for both registering and removing the guard.
    /// </summary>
    public static string ViewUrl(int contactId)
    {
        return $"{PageUrls.PersonalInformationsInfos}/{contactId}";
    }

    public static string ViewUrlCollaborateurs(int contactId)
    {
        return $"{PageUrls.UsersPersonalInformationsInfos}/{contactId}";
    }

    public override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        if (!Readonly)
        {
            _navigationService.RegisterToLocationChanging(ViewUrl(ContactId), NavigationService_LocationChanging, NavLinkMatch.All);
        }
    }

    /// <summary>
    /// Notifications from a child that is still loading are ignored, so only settled child changes
    /// trigger a parent re-render.
    /// </summary>
    private void ChildViewModel_PropertyChanged(object sender, ViewModelPropertyChangedEventArgs e)
    {
        if (sender is IViewModel<object> vm && !vm.IsLoading)
        {
            StateHasChanged();
        }
    }

    /// <summary>
    /// This model's own changes are discarded first, then each child's in turn, and a missing child
    /// awaits a completed task instead.
    /// </summary>
    public async Task Reset()
    {
        await DiscardChangeAsync();
        await (ContactInformationsViewModel?.Reset() ?? Task.CompletedTask);
        await (CompanyAddressViewModel?.Reset() ?? Task.CompletedTask);
        await (DeliveryAddressViewModel?.Reset() ?? Task.CompletedTask);
    }

    public override async Task<object> OnCreateAsync()
    {
        string companyName = await _tierService.SetupCompanyName();

        return new PersonalInformationModel() { CompanyName = companyName };
    }

    /// <summary>
    /// True when any child can save; a null child yields null, which is not equal to true and so
    /// counts as nothing to save.
    /// </summary>
    public override bool CanSave() => ContactInformationsViewModel?.CanSave() == true
        || CompanyAddressViewModel?.CanSave() == true
        || DeliveryAddressViewModel?.CanSave() == true;
    
    
    private async Task NavigationService_LocationChanging(LocationChangingEventArgs args)
    {
        if (CanSave())
        {
            // Navigation is blocked by default, and only a modal result whose state is the boolean
            // true lets it continue; false or a state that is not a boolean keeps the user on the
            // page.
            bool stopPropagation = true;
                            
            object modalReturn = (await _modalService.ShowModal(UnsavedModalContent, UnsavedModalOptions)).State;
            if (modalReturn is bool @continue)
            {
                stopPropagation = !@continue;
            }

            args.StopPropagation = stopPropagation;
        }
    }

    /// <summary>
    /// Children save in a fixed order: contact, company address, then delivery address. The first
    /// failed save returns an ErrorReturn and skips the rest, missing children are passed over, and
    /// success returns true rather than the model.
    /// </summary>
    public override async Task<object> OnSaveAsync(object model)
    {
        if (ContactInformationsViewModel != null && !await ContactInformationsViewModel.SaveAsync())
        {
            return new ErrorReturn();
        }

        else if (CompanyAddressViewModel != null && !await CompanyAddressViewModel.SaveAsync())
        {
            return new ErrorReturn();
        }

        else
        if (DeliveryAddressViewModel != null && !await DeliveryAddressViewModel.SaveAsync())
        {
            return new ErrorReturn();
        }
        return true;
    }

    protected override void DisposeManagedResources()
    {
        // Uses the same Readonly test as initialization, so the guard is removed only where it was
        // registered.
        if (!Readonly)
        {
            _navigationService.UnregisterToLocationChanging(ViewUrl(ContactId));
        }

        if (ContactInformationsViewModel != null)
        {
            ContactInformationsViewModel.PropertyChanged -= ChildViewModel_PropertyChanged;
        }

        if (CompanyAddressViewModel != null)
        {
            CompanyAddressViewModel.PropertyChanged -= ChildViewModel_PropertyChanged;
        }

        if (DeliveryAddressViewModel != null)
        {
            DeliveryAddressViewModel.PropertyChanged -= ChildViewModel_PropertyChanged;
        }
    }

    #endregion


}
