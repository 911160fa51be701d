// Stand-in for ZalnoMex.Blazor.MVVM, the view-model framework: its small types.
using System.ComponentModel;

namespace ZalnoMex.Blazor.MVVM;

public class ErrorReturn
{
    public bool HasErrors { get; set; }
    public string ErrorTitle { get; set; }
    public string ErrorMessage { get; set; }
}

public enum RefreshPriority
{
    Normal,
    Last
}

[AttributeUsage(AttributeTargets.Property)]
public class RefreshParentAttribute : Attribute
{
    public RefreshParentAttribute(RefreshPriority priority = RefreshPriority.Normal) => Priority = priority;

    public RefreshPriority Priority { get; }
}

public class ViewModelPropertyChangedEventArgs : PropertyChangedEventArgs
{
    public ViewModelPropertyChangedEventArgs(string propertyName) : base(propertyName) { }
}

public class ViewBag
{
    private readonly Dictionary<string, object> _values = new();

    public event Action Refreshed;

    public object this[string key] => _values.GetValueOrDefault(key);

    public void Set(string key, object value) => _values[key] = value;

    public void Remove(string key) => _values.Remove(key);

    public void Refresh() => Refreshed?.Invoke();
}
