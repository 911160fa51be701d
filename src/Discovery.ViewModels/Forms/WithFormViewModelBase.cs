/*
 * Declares the form contract for view models and a base class that validates the EditContext
 * asynchronously. When validation fails, the base class awaits each registered error callback
 * before returning the result. Callbacks are kept in a private list and run in the order they were
 * added.
 */
using Microsoft.AspNetCore.Components.Forms;
using ZalnoMex.Blazor.MVVM;

namespace Discovery.ViewModels.Forms;
public interface IWithFormViewModel
{
    EditContext EditContext { get; set; }
    Task<bool> ValidateForm();
    void AddValidateErrorCallback(Func<Task> validateErrorCallback);
}

public abstract class WithFormViewModelBase<TModel> : ViewModelBase<TModel>, IWithFormViewModel where TModel : class
{
    private readonly List<Func<Task>> _onValidateErrorCallbacks = new();
    protected WithFormViewModelBase() : base() { }

    public virtual async Task<bool> ValidateForm()
    {
        // EditContext is reached through the interface, so it must be assigned before validation
        // runs.
        var isValid = await ((IWithFormViewModel)this).EditContext.ValidateAsync();

        // Callbacks run one at a time and only on failure; an exception from one callback skips
        // the rest and propagates out of ValidateForm.
        if (!isValid)
            foreach (var onValidateErrorCallback in _onValidateErrorCallbacks)
                await onValidateErrorCallback.Invoke();

        return isValid;
    }

    public void AddValidateErrorCallback(Func<Task> validateErrorCallback)
        => _onValidateErrorCallbacks.Add(validateErrorCallback);
}
