/*
 * Data-annotation attributes that validate like the standard ones but build their error message
 * once, in the constructor, through StringLocalizerProvider.GetTranslation. The lookup uses the
 * resource key and the last segment of the qualified name. The required attribute also rejects
 * false, and the e-mail attribute hands its check to a shared EmailAddressAttribute.
 */
using System.ComponentModel.DataAnnotations;
using Discovery.BusinessLogic.Helper;

namespace Discovery.BusinessLogic.Attributes;

// Each attribute validates as its DataAnnotations namesake; its message is the French text of its resource key.

/// <summary>
/// Obligatoire ; un booléen doit être vrai (acceptation des conditions).
/// </summary>
public class LocalizedRequiredAttribute : RequiredAttribute
{
    /// <summary>
    /// ErrorMessage is fixed when the attribute is constructed, so it holds whatever text the
    /// resources gave at that moment.
    /// </summary>
    public LocalizedRequiredAttribute(string resourceKey, string resourceQualifiedName)
        => ErrorMessage = StringLocalizerProvider.GetTranslation(resourceKey, resourceQualifiedName);

    /// <summary>
    /// A boolean false fails before the base check, which makes an unticked box invalid. Otherwise
    /// RequiredAttribute decides: true is valid, and null or an empty string is invalid.
    /// </summary>
    public override bool IsValid(object value) => value is not false && base.IsValid(value);
}

public class LocalizedMaxLengthAttribute : MaxLengthAttribute
{
    public LocalizedMaxLengthAttribute(string resourceKey, string resourceQualifiedName, int maximumLength) : base(maximumLength)
        => ErrorMessage = StringLocalizerProvider.GetTranslation(resourceKey, resourceQualifiedName);
}

public class LocalizedMinLengthAttribute : MinLengthAttribute
{
    public LocalizedMinLengthAttribute(string resourceKey, string resourceQualifiedName, int minimumLength) : base(minimumLength)
        => ErrorMessage = StringLocalizerProvider.GetTranslation(resourceKey, resourceQualifiedName);
}

public class LocalizedRegexAttribute : RegularExpressionAttribute
{
    /// <summary>
    /// As with RegularExpressionAttribute, a null or empty value counts as valid, so a mandatory
    /// field also needs LocalizedRequired.
    /// </summary>
    public LocalizedRegexAttribute(string pattern, string resourceKey, string resourceQualifiedName) : base(pattern)
        => ErrorMessage = StringLocalizerProvider.GetTranslation(resourceKey, resourceQualifiedName);
}

public class LocalizedEmailAttribute : DataTypeAttribute
{
    /// <summary>
    /// One static EmailAddressAttribute does the actual check, and every instance reuses it.
    /// </summary>
    private static readonly EmailAddressAttribute EmailAddress = new();

    public LocalizedEmailAttribute(string resourceKey, string resourceQualifiedName) : base(DataType.EmailAddress)
        => ErrorMessage = StringLocalizerProvider.GetTranslation(resourceKey, resourceQualifiedName);

    /// <summary>
    /// The DataType base only tags the value as an e-mail address. Validity comes from
    /// EmailAddressAttribute, which accepts null.
    /// </summary>
    public override bool IsValid(object value) => EmailAddress.IsValid(value);
}
