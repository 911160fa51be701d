// Stand-in for Privivan.Blazor.Components, Privivan's Blazor component library (its data grid's sort and filter types).
namespace Privivan.Blazor.Components
{
    public enum SortDirection
    {
        Ascending,
        Descending
    }

    public class DataGridRemoteFilter
    {
    }
}

namespace Privivan.Blazor.Components.DataGrid
{
    /// <summary>Marks the namespace of the data grid that the view models import; none of its types is used.</summary>
    internal static class DataGridNamespace
    {
    }
}
