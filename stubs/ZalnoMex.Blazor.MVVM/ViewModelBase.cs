// Stand-in for ZalnoMex.Blazor.MVVM, the view-model framework: a view model over one model.
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.AspNetCore.Components.Forms;

namespace ZalnoMex.Blazor.MVVM;

public abstract class ViewModelBase<TModel> : ViewModelCore, IViewModel<TModel> where TModel : class
{
    private static readonly MethodInfo CloneMethod = typeof(object).GetMethod(nameof(MemberwiseClone), BindingFlags.Instance | BindingFlags.NonPublic);
    private readonly List<(PropertyInfo Model, PropertyInfo ViewModel)> _bindings = new();

    public TModel Model { get; private set; }
    public EditContext EditContext { get; set; }

    public virtual Task<object> OnCreateAsync()
        => Task.FromResult<object>(typeof(TModel).GetConstructor(Type.EmptyTypes) is null ? null : Activator.CreateInstance<TModel>());

    public virtual Task<object> OnSaveAsync(object model) => Task.FromResult(model);

    public void SetModel(TModel model) => Bind(model, keepValues: false);

    public override bool CanSave()
        => _bindings.Any(b => !Equals(b.ViewModel.GetValue(this), b.Model.GetValue(Model))) || base.CanSave();

    public override async Task<bool> SaveAsync()
    {
        if (!CanSave())
        {
            return true;
        }
        var copy = CopyWithValues();
        var result = await OnSaveAsync(copy);
        var saved = IsAccepted(result);
        if (saved)
        {
            Model = result as TModel ?? copy;
            if (result is TModel)
            {
                ShowModelValues();
            }
        }
        StateHasChanged();
        return saved;
    }

    public override Task DiscardChangeAsync()
    {
        ShowModelValues();
        return base.DiscardChangeAsync();
    }

    protected void BindModel<T>(Expression<Func<T>> modelProperty, Expression<Func<T>> viewModelProperty)
    {
        var model = (PropertyInfo)((MemberExpression)modelProperty.Body).Member;
        var viewModel = (PropertyInfo)((MemberExpression)viewModelProperty.Body).Member;
        _bindings.RemoveAll(b => b.ViewModel.Name == viewModel.Name);
        _bindings.Add((model, viewModel));
        viewModel.SetValue(this, model.GetValue(Model));
    }

    /// <summary>The item of the parent list whose own Key equals this view model's Key.</summary>
    protected TModel FindModelInParent()
        => (ParentViewModel as IEnumerable<object>)?.OfType<TModel>()
            .FirstOrDefault(m => Equals(m.GetType().GetProperty(nameof(Key))?.GetValue(m)?.ToString(), Key));

    protected override async Task LoadAsync()
    {
        var created = await OnCreateAsync();
        Error = created as ErrorReturn;
        if (created is TModel model)
        {
            Bind(model, keepValues: true);
        }
    }

    internal override void CollectChanges(List<(ViewModelCore Owner, object Model)> changes)
    {
        if (Model != null && CanSave())
        {
            changes.Add((this, CopyWithValues()));
        }
        base.CollectChanges(changes);
    }

    internal override void AcceptChanges()
    {
        foreach (var (model, viewModel) in _bindings)
        {
            model.SetValue(Model, viewModel.GetValue(this));
        }
    }

    /// <summary>Each public read/write property the view-model class declares takes the value of the model's property of that name and type.</summary>
    private void Bind(TModel model, bool keepValues)
    {
        Model = model;
        _bindings.Clear();
        foreach (var viewModel in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            var property = model.GetType().GetProperty(viewModel.Name, BindingFlags.Public | BindingFlags.Instance);
            if (viewModel.DeclaringType.Assembly == typeof(ViewModelCore).Assembly || viewModel.SetMethod?.IsPublic != true || !viewModel.CanRead
                || property is not { CanRead: true, CanWrite: true } || property.PropertyType != viewModel.PropertyType)
            {
                continue;
            }
            _bindings.Add((property, viewModel));
            var current = viewModel.GetValue(this);
            if (!keepValues || current is null || (viewModel.PropertyType.IsValueType && current.Equals(Activator.CreateInstance(viewModel.PropertyType))))
            {
                viewModel.SetValue(this, property.GetValue(model));
            }
        }
    }

    /// <summary>The bound view-model properties take the model's values.</summary>
    private void ShowModelValues()
    {
        foreach (var (model, viewModel) in _bindings)
        {
            viewModel.SetValue(this, model.GetValue(Model));
        }
    }

    private TModel CopyWithValues()
    {
        var copy = (TModel)CloneMethod.Invoke(Model, null);
        foreach (var (model, viewModel) in _bindings)
        {
            model.SetValue(copy, viewModel.GetValue(this));
        }
        return copy;
    }
}
