/*
 * Builds one category group of the preferences center and works out which of its options the user
 * cannot turn on. The group's nodes are the parent view model's nodes whose Category matches this
 * group's Category. Initialization first loads the company address for the current tier, then
 * collects refusal reasons, because the mail check reads CompanyAddress. Each reason adds a
 * resource key with its parameters to CannotSubscribeResxInfos and a blocked node key to a private
 * list. The blocked keys and each node's IsActive flag feed the inactive-node counts. A separate
 * comparer orders categories.
 */
using Discovery.BusinessLogic.Enumerations;
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Services;
using Discovery.Dto.Enumerations;
using Discovery.Dto.Helpers;
using SubscriptionsDtos;
using ZalnoMex.Blazor.MVVM;
using System.Collections;
using System.Runtime.CompilerServices;

namespace Discovery.ViewModels.ViewModel
{
    public class PreferencesCenterGroupViewModel : ViewModelListBase<PreferencesCenterNodeModel>, IPreferencesCenterGroupViewModel
    {
        #region Private fields & Model

        private readonly IUserService _userService;
        private readonly IAddressService _addressService;
        private readonly ITierService _tierService;
        private readonly ILoginService _loginService;
        /// <summary>
        /// Keys of nodes refused during initialization; a node whose Key is listed counts as
        /// inactive even when its IsActive is true.
        /// </summary>
        private readonly List<string> _cannotSubscribeNodeKeys = new(0);
        #endregion

        #region Constructor
        public PreferencesCenterGroupViewModel(IUserService userService, IAddressService addressService, ITierService tierService, ILoginService loginService)
        {
            _userService = userService;
            _addressService = addressService;
            _tierService = tierService;
            _loginService = loginService;
        }
        #endregion

        #region Properties

        public SubscriptionCategory Category { get; set; }

        /// <summary>
        /// Taken from the first node, so an empty group has an empty Id.
        /// </summary>
        public string Id => this.FirstOrDefault()?.Category.ToString() ?? string.Empty;

        public AddressModel? CompanyAddress { get; private set; }
        public List<(string? Resx, string[] ResxParams)> CannotSubscribeResxInfos { get; } = new(0);

        /// <summary>
        /// Only the MailToPhone category can collect reasons, so this stays false for every other
        /// category.
        /// </summary>
        public bool HasUnsubscribable => CannotSubscribeResxInfos.Any();

        /// <summary>
        /// A node counts once even if it is both inactive and blocked. For example, three nodes
        /// where one has IsActive false and another has Key "2" blocked gives 2.
        /// </summary>
        public int InactiveNodeCount => this.Count(c => !c.IsActive || _cannotSubscribeNodeKeys.Contains(c.Key));
        /// <summary>
        /// An empty group gives 0 == 0, so it reports all nodes inactive.
        /// </summary>
        public bool IsAllNodeInactive => InactiveNodeCount == Count;
        #endregion

        #region Overrides

        public override async Task OnInitializedAsync()
        {
            // Without a tier or PcfCode, the lookup is skipped and CompanyAddress stays null; that
            // null is then passed to the mail rule.
            if (!string.IsNullOrEmpty(_tierService.Tier?.PcfCode))
                CompanyAddress = await _addressService.GetAddressByType(_tierService.Tier.PcfCode, AddressService.AddressTypeToString(AddressTypes.Company));

            await foreach (var result in GetCannotSubscribeMessageResxInfos())
            {
                // Each tuple holds the node key, the resource key and the resource parameters; the
                // two lists are filled in step.
                var (nodeKey, resx, resxParams) = result;
                CannotSubscribeResxInfos.Add((resx, resxParams));
                _cannotSubscribeNodeKeys.Add(nodeKey);
            }

            // The base initialization runs only after the reasons and blocked keys are in place.
            await base.OnInitializedAsync();
        }

        public override async Task<IEnumerable<object>> OnCreateManyAsync()
        {
            // The parent is read as an enumeration of nodes and filtered to this Category; ToArray
            // fixes the result at call time.
            return await Task.FromResult((ParentViewModel as IPreferencesCenterViewModel).Where(w => w.Category == Category).ToArray());
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Unlisted categories map to an empty string, as do the two methods below.
        /// </summary>
        public string GetCategoryKeyLabel(SubscriptionCategory category)
        {
            return category switch
            {
                SubscriptionCategory.Newsletters => "ReceiveNewsletters",
                SubscriptionCategory.Notifications => "ReceiveNotifications",
                SubscriptionCategory.MailToPhone => "BeContactedBy",
                _ => string.Empty
            };
        }

        public string GetCategoryKeyDescription(SubscriptionCategory category)
        {
            return category switch
            {
                SubscriptionCategory.Newsletters => "ReceiveNewslettersDescription",
                SubscriptionCategory.Notifications => "ReceiveNotificationsDescription",
                SubscriptionCategory.MailToPhone => "BeContactedByDescription",
                _ => string.Empty
            };
        }

        public string GetCategoryKeyId(SubscriptionCategory category)
        {
            return category switch
            {
                SubscriptionCategory.Newsletters => "preference-center-receive-news-letters",
                SubscriptionCategory.Notifications => "preference-center-receive-notifications",
                SubscriptionCategory.MailToPhone => "preference-center-be-contacted-by",
                _ => string.Empty
            };
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Yields nothing unless Category is MailToPhone; the mail, phone and SMS checks are
        /// independent, so up to three reasons can be yielded.
        /// </summary>
        private async IAsyncEnumerable<(string?, string?, string[]?)> GetCannotSubscribeMessageResxInfos()
        {
            if (Category == SubscriptionCategory.MailToPhone)
            {
                if (!SubscriptionRules.CanSubscribeToMailContact(CompanyAddress))
                {
                    // A lead admin gets the admin message directly and no user lookup is made.
                    if (_userService.AuthentifiedUser.Profile == ProfileHelper.ProfileToString(Profile.LeadAdmin))
                    {
                        yield return ("1", "BeContactedByErrorAddressAdmin", default);
                    }
                    else
                    {
                        // With no tier, leadAdmins stays null and the admin message is used
                        // instead.
                        var leadAdmins = _tierService.Tier is null ? null : await _loginService.GetUsersByRole(_tierService.Tier.PcfCode, ProfileHelper.ProfileToString(Profile.LeadAdmin));
                        if (leadAdmins == null || !leadAdmins.Any())
                        {
                            yield return ("1", "BeContactedByErrorAddressAdmin", default);
                        }
                        else
                        {
                            var admin = leadAdmins.First();
                            // The first lead admin returned supplies the first and last name
                            // parameters for the user message.
                            yield return ("1", "BeContactedByErrorAddressUser", new[] { admin.FirstName, admin.LastName });
                        }
                    }
                }

                if (!SubscriptionRules.CanSubscribeToPhoneContact(_userService.CurrentUser))
                {
                    yield return ("2", "BeContactedByErrorPhone", default);
                }

                if (!SubscriptionRules.CanSubscribeToSmsContact(_userService.CurrentUser))
                {
                    yield return ("4", "BeContactedByErrorSms", default);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Sorts Notifications before every other category and Newsletters before MailToPhone.
    /// </summary>
    public class PreferencesCenterGroupComparer : IComparer<SubscriptionCategory>
    {
        public int Compare(SubscriptionCategory x, SubscriptionCategory y)
        {
            return x switch
            {
                SubscriptionCategory.Notifications => x == y ? 0 : -1,
                SubscriptionCategory.Newsletters => y switch
                {
                    SubscriptionCategory.MailToPhone => -1,
                    SubscriptionCategory.Notifications => 1,
                    _ => 0
                },
                _ => x == y ? 0 : 1
            };
        }
    }
}
