namespace Discovery.Dto.Address;

/// <summary>
/// Un résultat du fournisseur d'adresses : une commune, une voie ou un numéro.
/// </summary>
public class Feature
{
    public FeatureProperties Properties { get; set; } = new();
}

public class FeatureProperties
{
    public string Postcode { get; set; }
    public string City { get; set; }
    public string Street { get; set; }
    public string Housenumber { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
}

public class AddressSearchResult
{
    public IEnumerable<Feature> Features { get; set; }
}
