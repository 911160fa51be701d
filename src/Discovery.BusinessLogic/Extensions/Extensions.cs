using Discovery.BusinessLogic.Models;

namespace Discovery.BusinessLogic.Extensions;

public static class StringExtensions
{
    /// <summary>
    /// La première lettre en majuscule, les suivantes en minuscules.
    /// </summary>
    public static string Capitalize(this string value)
        => string.IsNullOrEmpty(value) ? value : char.ToUpper(value[0]) + value[1..].ToLower();
}

public static class EventExtensions
{
    /// <summary>
    /// Attend chaque gestionnaire de l'événement, l'un après l'autre ; rien quand il n'y en a pas.
    /// </summary>
    public static async Task InvokeAsync(this Func<Task> handlers)
    {
        foreach (var handler in handlers?.GetInvocationList().Cast<Func<Task>>() ?? Enumerable.Empty<Func<Task>>())
        {
            await handler();
        }
    }

    /// <inheritdoc cref="InvokeAsync(Func{Task})"/>
    public static async Task InvokeAsync<T>(this Func<T, Task> handlers, T arg)
    {
        foreach (var handler in handlers?.GetInvocationList().Cast<Func<T, Task>>() ?? Enumerable.Empty<Func<T, Task>>())
        {
            await handler(arg);
        }
    }
}

public static class SaasTierTypeExtensions
{
    public static bool IsMixedSaasClient(this SaasTierType saasTierType) => saasTierType == SaasTierType.ClientMixte;

    public static bool IsExpertSaas(this SaasTierType saasTierType) => saasTierType == SaasTierType.Expert;
}
