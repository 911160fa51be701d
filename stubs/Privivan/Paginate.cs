// Stand-in for Privivan.Common.Paginate, the paging types of Privivan's web services.
using System.ComponentModel;

namespace Privivan.Common.Paginate;

public enum Condition
{
    Equal,
    Contains,
    GreaterThanOrEqual,
    LessThanOrEqual
}

public record Field(string Name, Condition Condition, string Value);

public record SortParameter(string Name, ListSortDirection Direction);

public class PaginateQuery
{
    public PaginateQuery(int skip, int take, List<SortParameter> sorts, List<Field> fields)
    {
        Skip = skip;
        PageSize = take;
        Sorts = sorts;
        Fields = fields;
    }

    public int Skip { get; }
    public int PageSize { get; set; }
    public List<SortParameter> Sorts { get; }
    public List<Field> Fields { get; }
}

public class PaginatedResponse<T>
{
    public IEnumerable<T> Datas { get; set; } = Enumerable.Empty<T>();
    public int TotalItems { get; set; }
}
