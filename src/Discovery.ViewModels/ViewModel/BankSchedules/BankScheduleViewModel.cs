/*
 * Declares a view model over a BillModel with an empty constructor, so all of its behaviour comes
 * from ViewModelBase.
 */
using Discovery.BusinessLogic.Models;
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.ViewModel
{
    public class BankScheduleViewModel : ViewModelBase<BillModel>, IBankScheduleViewModel
    {
        private const string ClientResourceQualifiedName = "Components.BillInformations.BankScheduleList";

        public BankScheduleViewModel()
        {
            
        }
    }
}
