/*
 * Combines a ClientModel view model with form support from IWithFormViewModel, adding nothing
 * else.
 */
using Discovery.BusinessLogic.Models;
using Discovery.ViewModels.Forms;

namespace Discovery.ViewModels.ViewModel;
public interface IExpertClientAssociationViewModel : IViewModel<ClientModel>, IWithFormViewModel
{
}
