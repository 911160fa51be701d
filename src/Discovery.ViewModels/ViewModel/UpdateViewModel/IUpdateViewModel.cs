/*
 * Declares an empty interface that extends nothing and imposes no contract.
 */
namespace Discovery.ViewModels.ViewModel.UpdateViewModel;
public interface IUpdateViewModel
{
}
