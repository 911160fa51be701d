/*
 * Holds the render fragment shown in a right-hand panel. Content is replaced at runtime through
 * SetProperty with its property name.
 */
using Discovery.ViewModels.ViewModel.Interface;
using Microsoft.AspNetCore.Components;
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.ViewModel;

public class RightPanelViewModel : ViewModelBase<object>, IRightPanelViewModel
{
    public RenderFragment? Content
    {
        get => _content;
        set => SetProperty(ref _content, value, nameof(Content));
    }
    private RenderFragment? _content;
}
