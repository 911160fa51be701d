namespace Discovery.BusinessLogic.Models;

public class CompanyNameModel
{
}

public class ContactUpdateModel
{
}

public class PersonalInformationModel
{
    public string CompanyName { get; set; }
}
