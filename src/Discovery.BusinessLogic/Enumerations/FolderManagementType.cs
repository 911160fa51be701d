namespace Discovery.BusinessLogic.Enumerations;

/// <summary>
/// Qui gère un dossier SaaS : le client, son expert-comptable (prescripteur) ou son revendeur.
/// Value est le code que prennent les services de dossiers et de licences.
/// </summary>
public sealed class FolderManagementType
{
    public static readonly FolderManagementType Client = new("CLI");
    public static readonly FolderManagementType Prescripteur = new("PRE");
    public static readonly FolderManagementType Revendeur = new("RVD");

    private FolderManagementType(string value) => Value = value;

    public string Value { get; }
}
