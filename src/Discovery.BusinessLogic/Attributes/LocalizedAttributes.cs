using System.ComponentModel.DataAnnotations;
using Discovery.BusinessLogic.Helper;

namespace Discovery.BusinessLogic.Attributes;

/// <summary>
/// Obligatoire ; un booléen doit être vrai (acceptation des conditions).
/// </summary>
public class LocalizedRequiredAttribute : RequiredAttribute
{
    private readonly string _resourceKey;
    private readonly string _resourceQualifiedName;

    public LocalizedRequiredAttribute(string resourceKey, string resourceQualifiedName)
    {
        _resourceKey = resourceKey;
        _resourceQualifiedName = resourceQualifiedName;
    }

    public override bool IsValid(object value) => value is not false && base.IsValid(value);

    public override string FormatErrorMessage(string name) => StringLocalizerProvider.GetTranslation(_resourceKey, _resourceQualifiedName);
}

public class LocalizedMaxLengthAttribute : MaxLengthAttribute
{
    private readonly string _resourceKey;
    private readonly string _resourceQualifiedName;

    public LocalizedMaxLengthAttribute(string resourceKey, string resourceQualifiedName, int maximumLength) : base(maximumLength)
    {
        _resourceKey = resourceKey;
        _resourceQualifiedName = resourceQualifiedName;
    }

    public override string FormatErrorMessage(string name) => StringLocalizerProvider.GetTranslation(_resourceKey, _resourceQualifiedName);
}

public class LocalizedMinLengthAttribute : MinLengthAttribute
{
    private readonly string _resourceKey;
    private readonly string _resourceQualifiedName;

    public LocalizedMinLengthAttribute(string resourceKey, string resourceQualifiedName, int minimumLength) : base(minimumLength)
    {
        _resourceKey = resourceKey;
        _resourceQualifiedName = resourceQualifiedName;
    }

    public override string FormatErrorMessage(string name) => StringLocalizerProvider.GetTranslation(_resourceKey, _resourceQualifiedName);
}

public class LocalizedRegexAttribute : RegularExpressionAttribute
{
    private readonly string _resourceKey;
    private readonly string _resourceQualifiedName;

    public LocalizedRegexAttribute(string pattern, string resourceKey, string resourceQualifiedName) : base(pattern)
    {
        _resourceKey = resourceKey;
        _resourceQualifiedName = resourceQualifiedName;
    }

    public override string FormatErrorMessage(string name) => StringLocalizerProvider.GetTranslation(_resourceKey, _resourceQualifiedName);
}

public class LocalizedEmailAttribute : DataTypeAttribute
{
    private static readonly EmailAddressAttribute EmailAddress = new();
    private readonly string _resourceKey;
    private readonly string _resourceQualifiedName;

    public LocalizedEmailAttribute(string resourceKey, string resourceQualifiedName) : base(DataType.EmailAddress)
    {
        _resourceKey = resourceKey;
        _resourceQualifiedName = resourceQualifiedName;
    }

    public override bool IsValid(object value) => EmailAddress.IsValid(value);

    public override string FormatErrorMessage(string name) => StringLocalizerProvider.GetTranslation(_resourceKey, _resourceQualifiedName);
}
