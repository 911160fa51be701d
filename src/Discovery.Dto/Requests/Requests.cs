namespace Discovery.Dto.Requests;

/// <summary>
/// Marque l'espace de noms des requêtes que les vues-modèles importent ; aucune n'y est encore utilisée.
/// </summary>
internal static class RequestsNamespace
{
}
