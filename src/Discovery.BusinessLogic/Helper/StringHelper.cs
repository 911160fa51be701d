using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Discovery.BusinessLogic.Helper;

public static class StringHelper
{
    /// <summary>
    /// La chaîne sans espaces au début et à la fin, chaque suite d'espaces intérieure réduite à un seul.
    /// </summary>
    public static string NormalizeSpace(string value)
        => value == null ? null : Regex.Replace(value.Trim(), @"\s+", " ");

    /// <summary>
    /// La forme de comparaison d'une chaîne : sans accents, en majuscules.
    /// </summary>
    public static string Flatten(string value)
    {
        if (value == null)
        {
            return null;
        }
        var withoutAccents = value.Normalize(NormalizationForm.FormD)
            .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark);
        return string.Concat(withoutAccents).Normalize(NormalizationForm.FormC).ToUpperInvariant();
    }

    /// <summary>
    /// La chaîne sans aucun espace, par exemple un code postal « 75 001 » devient « 75001 ».
    /// </summary>
    public static string RemoveWhiteSpace(string value)
        => value == null ? null : string.Concat(value.Where(c => !char.IsWhiteSpace(c)));
}
