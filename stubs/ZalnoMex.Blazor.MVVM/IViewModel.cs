// Stand-in for ZalnoMex.Blazor.MVVM, the view-model framework: what a view drives and binds.
namespace ZalnoMex.Blazor.MVVM;

public interface IViewModel<out TModel> : IDisposable
{
    event EventHandler<ViewModelPropertyChangedEventArgs> PropertyChanged;
    event Action StateChanged;

    TModel Model { get; }
    bool IsLoading { get; }
    bool IsSelfOrChildrenLoading { get; }
    string Key { get; set; }
    IViewModel<object> ParentViewModel { get; set; }
    IEnumerable<IViewModel<object>> ChildrenViewModels { get; }
    ViewBag ViewBag { get; }
    ErrorReturn Error { get; }

    void OnInitialized();
    Task OnInitializedAsync();
    void OnParametersSet();
    Task OnParametersSetAsync();
    void OnAfterRender(bool firstRender);
    bool CanSave();
    Task<bool> SaveAsync();
    Task DiscardChangeAsync();
}

public interface IViewModelList<TModel> : IViewModel<IEnumerable<TModel>>, IEnumerable<TModel>
{
    int Count { get; }
    Task<bool> DeleteManyAsync(IEnumerable<TModel> models);
    Task<bool> SaveManyAsync();
}
