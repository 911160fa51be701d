/*
 * Declares a disposable bill-address view model with a read-only flag, plus modal options and a
 * RenderFragment that builds modal content from those options.
 */
using Discovery.BusinessLogic.Services;
using Microsoft.AspNetCore.Components;
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.ViewModel;
public interface IBillAddressViewModel : IViewModel<object>, IDisposable
{
	//Data bindings
	bool Readonly { get; }
	IModalOptions UnsavedModalOptions { get; set; }
	RenderFragment<IModalOptions> UnsavedModalContent { get; set; }
}
