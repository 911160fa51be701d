/*
 * User-related contracts. They cover the authenticated and current user, authentication state and
 * its change event, account creation, update and deletion, and e-mail, phone and password changes.
 * They also cover tier information and company name, contacts' SaaS links, and the preference
 * centre. IUserService extends INotifyPropertyChanged, so subscribers can be told when its
 * properties change.
 */
using System.ComponentModel;
using Discovery.BusinessLogic.Models;
using Privivan.Authentification.Dtos;

namespace Discovery.BusinessLogic.Services;

public interface IUserService : INotifyPropertyChanged
{
    UserModel AuthentifiedUser { get; }
    UserModel CurrentUser { get; }
    string PcfCode { get; }
    TierType TierType { get; }
    bool IsAuthentifiedUser(int contactId);
}

public interface IAuthenticationService
{
    /// <summary>
    /// The event is a Func&lt;Task&gt;, so raise it through EventExtensions.InvokeAsync. That
    /// awaits each handler in turn and does nothing when no handler is attached.
    /// </summary>
    event Func<Task> AuthenticationChanged;
    bool IsAuthenticated { get; }
    string FirstName { get; }
    string LastName { get; }
    string Profile { get; }
    int ContactId { get; }
}

public interface ILoginService
{
    Task<UserModel> CreateUser(UserModel user);
    Task<UserModel> GetUserByContactId(int contactId);
    Task<UserModel> GetUserByEmail(string email);
    Task<UserModel[]> GetUsers(string pcfCode);
    Task<UserModel[]> GetUsersByRole(string pcfCode, string role);
    void UpdateCurrentUserInfo(UserModel user);
    Task<bool> UpdateUser(UserModel user);
    /// <summary>
    /// Updating another user takes the authenticated user as well as the target.
    /// </summary>
    Task<int> UpdateOtherUser(UserModel user, UserModel authentifiedUser);
    Task<bool> DeleteUser(string id, string fromUserId);
    /// <summary>
    /// The batch delete returns strings, whereas the single delete returns a bool.
    /// </summary>
    Task<IEnumerable<string>> DeleteUsers(string[] ids, string fromUserId);
    Task<int> UpdateEmail(EmailModel model);
    Task<int> UpdateMobilePhone(MobilePhoneModel model);
    Task<int> UpdatePassword(PasswordModel model);
}

public interface ITierService
{
    string PcfCode { get; }
    TierModel Tier { get; }
    TierType TierType { get; }
    SaasTierType SaasTierType { get; }
    string SaasType { get; }
    Task<string> SetupCompanyName();
    Task<PaginatedResponse<ClientModel>> GetExpertClientsListPaginated(PaginateQuery paginateQuery, CancellationToken cancellationToken = default);
}

public interface ICompanyService
{
    Task<int> UpdateCompanyName(CompanyNameModel model);
}

public interface IContactService
{
    Task<int> AssociateDissociate(DiscoveryAssociateDissociateDto dto, bool isAdmin);
    /// <summary>
    /// These tuples have unnamed items, so callers depend on their order.
    /// </summary>
    Task<(int, bool)> HasAnySaasCollaborator();
    Task<(int, bool)> IsSaasCollaborator(string email);
    Task<(int, int)> GetPrimaryContactId(string pcfCode);
    Task<int> DeleteSaasContacts(DiscoverySaasDeleteContactsDto dto);
}

public interface IPreferencesCenterService
{
    Task<IEnumerable<PreferencesCenterNodeModel>> Get(int contactId);
    /// <summary>
    /// Save takes the whole node array for one contact, together with a modifiedBy string.
    /// </summary>
    Task<bool> Save(PreferencesCenterNodeModel[] nodes, int contactId, string modifiedBy);
}
