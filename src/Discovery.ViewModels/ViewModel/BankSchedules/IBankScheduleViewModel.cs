/*
 * View model contract for a bank schedule, bound to a BillModel through IViewModel.
 */
using Discovery.BusinessLogic.Models;

namespace Discovery.ViewModels.ViewModel;
public interface IBankScheduleViewModel : IViewModel<BillModel>
{
}
