/*
 * Declares the current user view model exposing names, company, contact id, authentication flags,
 * bill-access permission and a print profile.
 */
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.ViewModel;
public interface ICurrentUserViewModel : IViewModel<object>
{
    //Fields and Data bindings
    string FirstName { get; set; }
    string LastName { get; set; }
    string CompanyName { get; set; }
    int ContactId { get; set; }
    /// <summary>
    /// FullName and PersonalInformationsUrl have getters only.
    /// </summary>
    string FullName { get; }
    string PersonalInformationsUrl { get; }
    bool IsAuthenticated { get; }
    bool IsAdminAuthentifiedUser { get; }
    bool CanAccesToBillInformation { get; }
    string PrintProfile { get; set; }
}
