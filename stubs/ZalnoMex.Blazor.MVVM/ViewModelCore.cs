// Stand-in for ZalnoMex.Blazor.MVVM, the view-model framework: what single and list view models share.
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ZalnoMex.Blazor.MVVM;

public abstract class ViewModelCore : IDisposable
{
    private readonly List<ViewModelCore> _children = new();
    private readonly ViewBag _viewBag = new();
    private ViewModelCore _parent;
    private bool _disposed;

    public event EventHandler<ViewModelPropertyChangedEventArgs> PropertyChanged;
    public event Action StateChanged;

    public bool IsLoading { get; private set; }
    public bool IsSelfOrChildrenLoading => IsLoading || _children.Any(c => c.IsSelfOrChildrenLoading);
    public string Key { get; set; }
    public ErrorReturn Error { get; protected set; }
    public ViewBag ViewBag => _parent?.ViewBag ?? _viewBag;
    public IEnumerable<IViewModel<object>> ChildrenViewModels => _children.Cast<IViewModel<object>>();

    public IViewModel<object> ParentViewModel
    {
        get => _parent as IViewModel<object>;
        set
        {
            _parent?._children.Remove(this);
            _parent = value as ViewModelCore;
            _parent?._children.Add(this);
        }
    }

    public virtual void OnInitialized() { }

    public virtual async Task OnInitializedAsync()
    {
        IsLoading = true;
        try
        {
            await LoadAsync();
        }
        finally
        {
            IsLoading = false;
        }
        StateHasChanged();
    }

    public virtual void OnParametersSet() { }

    public virtual Task OnParametersSetAsync() => Task.CompletedTask;

    public virtual void OnAfterRender(bool firstRender) { }

    public virtual bool CanSave() => _children.Any(c => c.CanSave());

    public abstract Task<bool> SaveAsync();

    public virtual async Task DiscardChangeAsync()
    {
        foreach (var child in _children.ToArray())
        {
            await child.DiscardChangeAsync();
        }
        StateHasChanged();
    }

    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }
        _disposed = true;
        DisposeManagedResources();
    }

    protected virtual void DisposeManagedResources() { }

    protected abstract Task LoadAsync();

    protected void StateHasChanged() => StateChanged?.Invoke();

    protected void OnPropertyChanged(ViewModelPropertyChangedEventArgs args) => PropertyChanged?.Invoke(this, args);

    protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
        {
            return false;
        }
        field = value;
        var refreshParent = GetType().GetProperties().FirstOrDefault(p => p.Name == propertyName)?.GetCustomAttribute<RefreshParentAttribute>();
        if (refreshParent?.Priority == RefreshPriority.Normal)
        {
            _parent?.StateHasChanged();
        }
        OnPropertyChanged(new ViewModelPropertyChangedEventArgs(propertyName));
        if (refreshParent?.Priority == RefreshPriority.Last)
        {
            _parent?.StateHasChanged();
        }
        return true;
    }

    /// <summary>An ErrorReturn, false or null means refused; the error is kept for the view.</summary>
    protected bool IsAccepted(object result)
    {
        Error = result as ErrorReturn;
        return result is not (null or false or ErrorReturn);
    }

    /// <summary>Adds the models of this view model and its descendants that can save, each carrying its values.</summary>
    internal virtual void CollectChanges(List<(ViewModelCore Owner, object Model)> changes)
    {
        foreach (var child in _children)
        {
            child.CollectChanges(changes);
        }
    }

    /// <summary>Makes the values handed to a save the saved state.</summary>
    internal virtual void AcceptChanges() { }
}
