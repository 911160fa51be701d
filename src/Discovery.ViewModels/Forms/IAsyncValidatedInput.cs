/*
 * Contract for a disposable input that reports which form fields it covers and exposes a settable
 * loading flag.
 */
using Microsoft.AspNetCore.Components.Forms;

namespace Discovery.ViewModels.Forms;
public interface IAsyncValidatedInput : IDisposable
{
    FieldIdentifier[] FieldIdentifiers { get; }
    bool IsLoading { get; set; }
}
