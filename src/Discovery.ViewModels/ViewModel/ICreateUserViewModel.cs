/*
 * Declares a user creation form view model with civility, names, email, profile and legal-terms
 * acceptance. It raises async events on creation and when an email is already in use.
 */
using Discovery.BusinessLogic.Models;
using Discovery.ViewModels.Forms;
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.ViewModel;
public interface ICreateUserViewModel : IViewModel<UserModel>, IWithFormViewModel
{
    //Events


    event Func<UserModel, Task> UserCreated;
    /// <summary>
    /// The event passes the entered first name, last name and email as a tuple.
    /// </summary>
    event Func<(string firstName, string LastName, string email), Task> EmailAlreadyInUse;

    //Fields and Data bindings
    string Civility { get; set; }
    string FirstName { get; set; }
    string LastName { get; set; }
    string Email { get; set; }
    string Profile { get; set; }
    bool AcceptLegalTerms { get; set; }



    //Methods

    Task<bool> ValidateIdentity();

    void Reset();
}
