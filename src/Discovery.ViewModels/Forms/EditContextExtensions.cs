using Microsoft.AspNetCore.Components.Forms;
using System.Collections;
using System.Reflection;

namespace Discovery.ViewModels.Forms;
public static class EditContextExtensions
{
    /// <summary>
    /// Runs full-model validation first so every field gets its messages. When field names are
    /// given, only those fields decide the result, and errors on other fields are ignored.
    /// </summary>
    public static bool Validate(this EditContext editContext, params string[] fields)
    {
        var isValid = editContext.Validate();
        if (fields == null || !fields.Any())
            return isValid;

        foreach (var field in fields)
        {
            // Relies on the field CSS class containing "invalid", which the default field CSS
            // class provider produces for a field with messages. A custom provider changes what
            // this check sees.
            if (editContext.FieldCssClass(editContext.Field(field)).Contains("invalid"))
                return false;
        }

        return true;
    }

    // This is the registration point, ideally a Dictionary.
    private static readonly Dictionary<EditContext, List<IAsyncFieldValidator>> _editContextStore = new Dictionary<EditContext, List<IAsyncFieldValidator>>();
    private static readonly Dictionary<EditContext, List<IAsyncValidatedInput>> _inputStore = new Dictionary<EditContext, List<IAsyncValidatedInput>>();
    private static readonly Dictionary<FieldIdentifier, PendingValidation> _pendingValidations = new Dictionary<FieldIdentifier, PendingValidation>();

    /// <summary>
    /// Validates the model in the given CascEditContext.
    /// </summary>
    /// <param name="editContext">The edit context to validate.</param>
    /// <param name="fields">The fields to validate.</param>
    /// <returns>True if the model was valid, false otherwise.</returns>
    public static async Task<bool> ValidateAsync(this EditContext editContext, params string[] fields)
    {
        // If EditContext don't have asynchronous validation, we continuing with the standard
        // EditContext Validate function.
        if (!_editContextStore.TryGetValue(editContext, out var asyncValidators))
            return editContext.Validate(fields);

        // Each state subscribes to its validator's ValidationEnd before Validate runs below, so an
        // end raised during Validate is not missed.
        var validationStates = new AsyncValidationState[asyncValidators.Count];
        var validationTasks = new Task<bool>[asyncValidators.Count];

        var index = 0;
        foreach (var asyncValidator in asyncValidators)
        {
            validationStates[index] = new AsyncValidationState(editContext, asyncValidator, fields);
            validationTasks[index] = validationStates[index].ValidationTask;
            index++;
        }

        var isValid = false;
        bool[] results = null;

        try
        {
            isValid = editContext.Validate(fields);
            // Each task completes only when its validator raises ValidationEnd. A validator that
            // never raises it keeps this await pending.
            results = await Task.WhenAll(validationTasks);
        }
        catch
        {

        }
        finally
        {
            // The ValidationEnd handlers are always detached, even after an exception, so later
            // validations cannot complete these stale states.
            foreach (var validationState in validationStates)
                validationState.Dispose();
        }

        // An exception from Validate or from any validator leaves results null, so the form is
        // reported invalid.
        return isValid && results is { } && results.All(a => a);
    }

    /// <summary>
    /// Resets the form validation.
    /// </summary>
    /// <param name="editContext"></param>
    public static void ResetValidation(this EditContext editContext)
    {
        var flags = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public;
        // Reads private fields of EditContext and of its field states by name. If those names
        // change, GetField returns null and this call throws.
        var fieldStates = GetPrivateField(typeof(EditContext), editContext, "_fieldStates", flags);

        if (fieldStates == null)
            return;

        var method = typeof(HashSet<ValidationMessageStore>).GetMethod("Clear", flags);

        foreach (DictionaryEntry dictionaryEntry in fieldStates as IDictionary)
        {
            if (dictionaryEntry.Value == null)
                continue;

            var validationMessageStores = GetPrivateField(dictionaryEntry.Value.GetType(), dictionaryEntry.Value, "_validationMessageStores", flags);

            if (validationMessageStores == null)
                continue;

            // Iterates a copy because clearing a store can remove it from this same field's set.
            foreach (var validationMessageStore in (validationMessageStores as HashSet<ValidationMessageStore>).ToArray())
                validationMessageStore.Clear();

            // Empties whatever stores remain in the set after their messages are cleared.
            method.Invoke(validationMessageStores, null);
        }

        // Also clears the modified flags, so the form reads as untouched.
        editContext.MarkAsUnmodified();
    }

    /// <summary>
    /// Registers the asynchronous field validator with the edit context.
    /// </summary>
    /// <param name="editContext">The edit context.</param>
    /// <param name="validator">The validator.</param>
    public static void RegisterAsyncValidator(this EditContext editContext, IAsyncFieldValidator validator)
    {
        if (editContext is null)
            throw new ArgumentNullException(nameof(editContext));

        if (validator is null)
            throw new ArgumentNullException(nameof(validator));

        if (!_editContextStore.TryGetValue(editContext, out var asyncValidators))
        {
            asyncValidators = new List<IAsyncFieldValidator>();
            _editContextStore.Add(editContext, asyncValidators);
        }

        // A validator registered twice is kept once, so its events are not handled twice.
        if (!asyncValidators.Contains(validator))
        {
            asyncValidators.Add(validator);
            validator.FieldValidationStart += Validator_FieldValidationStart;
            validator.FieldValidationEnd += Validator_FieldValidationEnd;
        }
    }

    /// <summary>
    /// Disposes an asynchronous field validator.
    /// </summary>
    /// <param name="validator"></param>
    public static void DisposeAsyncValidator(IAsyncFieldValidator validator)
    {
        if (validator is null)
            return;

        validator.FieldValidationStart -= Validator_FieldValidationStart;
        validator.FieldValidationEnd -= Validator_FieldValidationEnd;

        // Iterates a snapshot because entries are removed inside the loop. A context left with no
        // validator falls back to synchronous Validate in ValidateAsync.
        foreach (var asyncValidators in _editContextStore.ToArray())
        {
            _editContextStore[asyncValidators.Key].RemoveAll(v => v == validator);

            if (!_editContextStore[asyncValidators.Key].Any())
                _editContextStore.Remove(asyncValidators.Key);
        }
    }

    /// <summary>
    /// Registers the asynchronous validated input with the edit context.
    /// </summary>
    /// <param name="editContext">The edit context.</param>
    /// <param name="input">The input.</param>
    public static void RegisterAsyncValidatedInput(this EditContext editContext, IAsyncValidatedInput input)
    {
        if (editContext is null)
            throw new ArgumentNullException(nameof(editContext));

        if (input is null)
            throw new ArgumentNullException(nameof(input));

        if (!_inputStore.TryGetValue(editContext, out var asyncValidatedInputs))
        {
            asyncValidatedInputs = new List<IAsyncValidatedInput>();
            _inputStore.Add(editContext, asyncValidatedInputs);
        }

        if (!asyncValidatedInputs.Contains(input))
            asyncValidatedInputs.Add(input);
    }

    /// <summary>
    /// Disposes an asynchronous validated input.
    /// </summary>
    /// <param name="input"></param>
    public static void DisposeAsyncValidatedInput(IAsyncValidatedInput input)
    {
        if (input is null)
            return;

        // Same snapshot rule as for validators. The input is removed from every edit context that
        // held it.
        foreach (var asyncValidatedInputs in _inputStore.ToArray())
        {
            _inputStore[asyncValidatedInputs.Key].RemoveAll(v => v == input);

            if (!_inputStore[asyncValidatedInputs.Key].Any())
                _inputStore.Remove(asyncValidatedInputs.Key);
        }
    }

    private static void Validator_FieldValidationStart(FieldIdentifier fieldIdentifier)
        => ModifyInputState(fieldIdentifier, true);
    private static void Validator_FieldValidationEnd(FieldIdentifier fieldIdentifier)
        => ModifyInputState(fieldIdentifier, false);

    // .net6 not yet support multiple event handlers for an identical input.
    // Instead of modifying the IsLoading property of the input, we use this dictionary with a pendingValidation class to take multiple handlers into account.
    private static void ModifyInputState(FieldIdentifier fieldIdentifier, bool isLoading)
    {
        // Counts overlapping validations per field. The first start sets IsLoading on the input
        // and opens a record, each start adds one, and each end removes one. IsLoading is cleared
        // only when the count reaches zero. Fields without a registered input are not tracked, and
        // ends for untracked fields are ignored.
        if (isLoading)
        {
            // If a validation has not been started for this fieldIdentifier, we create a pendingValidation and assign an input to the IsLoading property.
            if (!_pendingValidations.ContainsKey(fieldIdentifier))
            {
                var inputFromFieldIdentifier = GetAsyncInputFromFieldIdentifier(fieldIdentifier);

                if (inputFromFieldIdentifier is not null)
                {
                    inputFromFieldIdentifier.IsLoading = isLoading;
                    _pendingValidations[fieldIdentifier] = new PendingValidation(inputFromFieldIdentifier);
                }
            }

            // We indicate to the pendingValidation that a new validation is started.
            if (_pendingValidations.ContainsKey(fieldIdentifier))
                _pendingValidations[fieldIdentifier]++;

            return;
        }

        // .net6 not yet support multiple event handlers for an identical input.
        // Instead of modifying the IsLoading property of the input, we use this dictionary with a pendingValidation class to take multiple handlers into account.
        // We indicate to the pendingValidation that a validation was ended.
        if (!isLoading && _pendingValidations.ContainsKey(fieldIdentifier))
        {
            // Example: two validators start on the same field, giving a count of 2. The first end
            // leaves 1, and the input keeps loading.
            _pendingValidations[fieldIdentifier]--;

            // When all validations are ended, we assign an input to the IsLoading property of the input.
            if (_pendingValidations[fieldIdentifier] == 0)
            {
                _pendingValidations[fieldIdentifier].Input.IsLoading = false;
                _pendingValidations.Remove(fieldIdentifier);
            }
        }
    }

    // C# allowed to read and set protected member outside class using Reflection
    private static object GetPrivateField(Type type, object instance, string fieldName, BindingFlags flags)
        => type.GetField(fieldName, flags).GetValue(instance);

    /// <summary>
    /// Takes the first input, across all edit contexts, that lists this field. FieldIdentifier
    /// equality covers both the model and the field name.
    /// </summary>
    private static IAsyncValidatedInput GetAsyncInputFromFieldIdentifier(FieldIdentifier fieldIdentifier)
        => _inputStore.Values.SelectMany(s => s).FirstOrDefault(f => f.FieldIdentifiers.Contains(fieldIdentifier));

    private class AsyncValidationState : IDisposable
    {
        private readonly IAsyncFieldValidator _validator;
        private readonly EditContext _editContext;
        private readonly TaskCompletionSource<bool> _taskCompletionSource;
        private readonly string[] _fields;
        private bool _disposedValue;

        public AsyncValidationState(EditContext editContext, IAsyncFieldValidator validator, params string[] fields)
        {
            _editContext = editContext;
            _validator = validator;
            _fields = fields ?? Array.Empty<string>();
            _validator.ValidationEnd += TypedValidator_ValidationEnd;
            _taskCompletionSource = new TaskCompletionSource<bool>();
            ValidationTask = _taskCompletionSource.Task;
        }

        public Task<bool> ValidationTask { get; }

        /// <summary>
        /// Messages are read from the whole edit context when the validator ends, so errors from
        /// other validators or from the synchronous pass also count.
        /// </summary>
        private void TypedValidator_ValidationEnd()
            => _taskCompletionSource.SetResult(!HasErrors());

        private bool HasErrors()
        {
            // With no fields given, any message on any field is an error.
            if (!_fields.Any())
                return _editContext.GetValidationMessages().Any();

            foreach (var field in _fields)
            {
                if (_editContext.GetValidationMessages(_editContext.Field(field)).Any())
                    return true;
            }

            return false;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    if (_validator != null)
                        _validator.ValidationEnd -= TypedValidator_ValidationEnd;
                }
                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }

    private class PendingValidation
    {
        public PendingValidation(IAsyncValidatedInput input)
            => Input = input;

        public IAsyncValidatedInput Input { get; }
        public int ValidatorCount { get; private set; }

        /// <summary>
        /// The operators change and return the same instance, so "_pendingValidations[key]++"
        /// writes back the same object and only the count moves.
        /// </summary>
        public static PendingValidation operator ++(PendingValidation pendingValidation)
        {
            pendingValidation.ValidatorCount++;
            return pendingValidation;
        }

        public static PendingValidation operator --(PendingValidation pendingValidation)
        {
            pendingValidation.ValidatorCount--;
            return pendingValidation;
        }

        /// <summary>
        /// Lets the count be compared with zero directly.
        /// </summary>
        public static implicit operator int(PendingValidation pendingValidation)
            => pendingValidation.ValidatorCount;
    }
}
