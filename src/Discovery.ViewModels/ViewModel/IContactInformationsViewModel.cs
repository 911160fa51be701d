/*
 * Declares a contact information form view model with an id, a read-only flag, civility, names and
 * a professional phone number, plus an async Reset.
 */
using Discovery.BusinessLogic.Models;
using Discovery.ViewModels.Forms;
using ZalnoMex.Blazor.MVVM;
using System.Threading.Tasks;

namespace Discovery.ViewModels.ViewModel;
public interface IContactInformationsViewModel : IViewModel<UserModel>, IWithFormViewModel
{
    //Fields and Data bindings
    int ContactId { get; set; }
    bool Readonly { get; }
    string Civility { get; set; }
    string FirstName { get; set; }
    string LastName { get; set; }
    string ProfessionalPhoneNumber { get; set; }

    //Methods
    Task Reset();
}
