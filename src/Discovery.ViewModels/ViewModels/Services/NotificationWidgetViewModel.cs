/*
 * Holds an optional detail template and a notification badge count for a widget.
 */
using Discovery.ViewModels.ViewModel.Interface;
using Microsoft.AspNetCore.Components;
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.ViewModel;

public class NotificationWidgetViewModel : ViewModelBase<object>, INotificationWidgetViewModel
{
    public RenderFragment? DetailTemplate { get; set; } = default!;
    public int NotificationCount => 7;
    /// <summary>
    /// Counts above nine are capped as "9+" so the badge keeps a short width.
    /// </summary>
    public string NotificationCountDisplay => NotificationCount > 9 ? "9+" : NotificationCount.ToString();
}
