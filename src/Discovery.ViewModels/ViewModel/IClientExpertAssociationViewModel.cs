/*
 * Declares an expert association form view model with name, email and firm fields. It raises async
 * events when an association is sent or cancelled.
 */
using Discovery.BusinessLogic.Models;
using Discovery.ViewModels.Forms;
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.ViewModel;
public interface IClientExpertAssociationViewModel : IViewModel<ExpertModel>, IWithFormViewModel
{
    /// <summary>
    /// The events are Func-typed, so raising them directly yields only the last subscriber's Task.
    /// </summary>
    event Func<ExpertModel, Task> ExpertAssociationSent;
    event Func<Task> CancelAssociation;

    //Fields and Data bindings
    string FirstName { get; set; }
    string LastName { get; set; }
    string Email { get; set; }
    string FirmName { get; set; }


    //Methods
    void Reset();
    Task OnCancel();

}
