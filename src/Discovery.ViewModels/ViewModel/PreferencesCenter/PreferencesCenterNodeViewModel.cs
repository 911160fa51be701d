/*
 * Holds one subscription preference entry for a preferences screen: its category, sub key, label
 * and an active flag, each set through SetProperty, plus whether the user may subscribe to it.
 * After the base parameter step runs, CanSubscribe is worked out once from the category and sub
 * key. CanSave compares the edited IsActive flag with the value stored on the model. On creation,
 * the model comes from FindModelInParent.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using SubscriptionsDtos;
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.ViewModel
{
    public class PreferencesCenterNodeViewModel : ViewModelBase<PreferencesCenterNodeModel>, IPreferencesCenterNodeViewModel
    {
        #region Private fields & Model

        private readonly IUserService _userService;
        private SubscriptionCategory _category;
        private string _subKey;
        private string _label;
        private bool _isActive;
        #endregion

        #region Contructor
        public PreferencesCenterNodeViewModel(IUserService userService)
        {
            _userService = userService;
        }
        #endregion

        #region Properties
        public SubscriptionCategory Category
        {
            get => _category;
            set => SetProperty(ref _category, value);
        }

        public string SubKey
        {
            get => _subKey;
            set => SetProperty(ref _subKey, value);
        }

        public string Label
        {
            get => _label;
            set => SetProperty(ref _label, value);
        }

        [RefreshParent(RefreshPriority.Last)]
        public bool IsActive
        {
            get => _isActive;
            set => SetProperty(ref _isActive, value);
        }

        public string Id => $"{Category}_{Key}";

        /// <summary>
        /// Set only in OnParametersSetAsync, so it keeps its value if Category or SubKey change
        /// later.
        /// </summary>
        public bool CanSubscribe { get; private set; }
        #endregion

        #region Overrides

        /// <summary>
        /// Saving is allowed only when the toggle differs from the model; e.g. model false and view
        /// true gives true, and switching back gives false.
        /// </summary>
        public override bool CanSave()
        {
            return Model.IsActive != IsActive;
        }

        public override async Task OnParametersSetAsync()
        {
            // The base call runs first so the properties are in place before the subscription
            // rules read them.
            await base.OnParametersSetAsync();
            CanSubscribe = IsFitRequirement();
        }

        public override async Task<object> OnCreateAsync()
        {
            return await Task.FromResult(FindModelInParent());
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Only MailToPhone is checked: "1" uses the parent group's company address, while "2" and
        /// "4" use the current user. Any other key or category passes, e.g. MailToPhone with "3"
        /// returns true.
        /// </summary>
        private bool IsFitRequirement()
        {
            return Category == SubscriptionCategory.MailToPhone
                ? SubKey switch
                {
                    "1" => SubscriptionRules.CanSubscribeToMailContact((ParentViewModel as IPreferencesCenterGroupViewModel).CompanyAddress),
                    "2" => SubscriptionRules.CanSubscribeToPhoneContact(_userService.CurrentUser),
                    "4" => SubscriptionRules.CanSubscribeToSmsContact(_userService.CurrentUser),
                    _ => true,
                }
                : true;
        }
        #endregion
    }
}
