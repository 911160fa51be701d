/*
 * Binds a view model to plain object, so no typed model is exposed.
 */
namespace Discovery.ViewModels.ViewModel.Interface;
public interface INotificationWidgetViewModel : IViewModel<object>
{
}
