/*
 * Declares a contacts view model that submits contact forms and callback requests, each reporting
 * success as bool. It exposes checks for premium, assistance, VIP tier and expert/RVD status.
 */
using Discovery.BusinessLogic.Models;
using Discovery.BusinessLogic.Models.Contacts;
using Discovery.ViewModels.Forms;
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.ViewModel;
public interface IContactsViewModel : IViewModel<ContactsModel>, IWithFormViewModel
{
	Task<bool> CreateContactFormAsync(ContactsModel model, ContactType type, List<string> licences);
	Task<bool> IsContactPremium();
	Task<bool> HasAssistanceService();
	Task<bool> CreateCallBackAsync(ContactsModel model);
	Task<bool> CreatePremiumCallBack(CallBackModel model);
	bool IsTiersVip();
	bool IsUserExpertOrRvd();

	/// <summary>
	/// Licences come back as a string-to-string dictionary.
	/// </summary>
	Task<Dictionary<string, string>> GetUserLicences();
}
