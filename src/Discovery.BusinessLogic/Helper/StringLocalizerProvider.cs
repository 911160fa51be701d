using Discovery.BusinessLogic.Resources;

namespace Discovery.BusinessLogic.Helper;

public static class StringLocalizerProvider
{
    /// <summary>
    /// Le texte français d'une clé : celui propre au composant (dernier segment du nom qualifié) s'il existe,
    /// sinon celui de la clé, sinon la clé elle-même.
    /// </summary>
    public static string GetTranslation(string resourceKey, string resourceQualifiedName)
        => Labels.ResourceManager.GetString($"{resourceQualifiedName?.Split('.').Last()}_{resourceKey}")
           ?? Labels.ResourceManager.GetString(resourceKey)
           ?? resourceKey;
}
