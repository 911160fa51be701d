// Stand-in for ZalnoMex.Blazor.MVVM, the view-model framework: a view model that is itself the list of its models.
using System.Collections;

namespace ZalnoMex.Blazor.MVVM;

public abstract class ViewModelListBase<TModel> : ViewModelCore, IViewModelList<TModel>
{
    private readonly List<TModel> _items = new();

    public IEnumerable<TModel> Model => this;
    public int Count => _items.Count;

    public virtual Task<IEnumerable<object>> OnCreateManyAsync() => Task.FromResult(Enumerable.Empty<object>());

    public virtual Task<object> OnDeleteManyAsync(IEnumerable<object> models) => Task.FromResult<object>(true);

    public virtual Task<object> OnSaveManyAsync(IEnumerable<object> models) => Task.FromResult<object>(true);

    public void Clear() => _items.Clear();

    public void AddRange(IEnumerable<TModel> models) => _items.AddRange(models);

    public bool Remove(TModel model) => _items.Remove(model);

    public IEnumerator<TModel> GetEnumerator() => _items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public async Task<bool> DeleteManyAsync(IEnumerable<TModel> models)
    {
        var toDelete = models.ToArray();
        if (!IsAccepted(await OnDeleteManyAsync(toDelete.Cast<object>())))
        {
            return false;
        }
        foreach (var model in toDelete)
        {
            Remove(model);
        }
        StateHasChanged();
        return true;
    }

    public async Task<bool> SaveManyAsync()
    {
        var changes = new List<(ViewModelCore Owner, object Model)>();
        CollectChanges(changes);
        if (!IsAccepted(await OnSaveManyAsync(changes.Select(c => c.Model).ToArray())))
        {
            return false;
        }
        foreach (var (owner, _) in changes)
        {
            owner.AcceptChanges();
        }
        StateHasChanged();
        return true;
    }

    public override Task<bool> SaveAsync() => SaveManyAsync();

    protected override async Task LoadAsync()
    {
        var models = (await OnCreateManyAsync() ?? Enumerable.Empty<object>()).ToArray();
        Error = models.OfType<ErrorReturn>().FirstOrDefault();
        Clear();
        AddRange(models.OfType<TModel>());
    }
}
