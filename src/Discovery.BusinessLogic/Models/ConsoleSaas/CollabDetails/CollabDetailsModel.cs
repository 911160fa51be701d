/*
 * Details of a SaaS collaborator, returned by ISaasUserService.GetCollabDetailsModelByEmail.
 */
namespace Discovery.BusinessLogic.Models.ConsoleSaas.CollabDetails;

public class CollabDetailsModel
{
}
