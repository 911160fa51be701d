using Microsoft.AspNetCore.Components.Forms;

namespace Discovery.ViewModels.Forms;
public interface IAsyncFieldValidator : IDisposable
{
    /// <summary>
    /// An event that occurs when a validation was started.
    /// </summary>
    event Action ValidationStart;

    /// <summary>
    /// An event that occurs when a validation was ended.
    /// </summary>
    event Action ValidationEnd;

    /// <summary>
    /// An event that occurs when a field validation was started.
    /// </summary>
    event Action<FieldIdentifier> FieldValidationStart;

    /// <summary>
    /// An event that occurs when a field validation was ended.
    /// </summary>
    event Action<FieldIdentifier> FieldValidationEnd;
}
