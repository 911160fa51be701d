/*
 * Bill and credit entries paged by IBillService and ICreditService.
 */
namespace Discovery.BusinessLogic.Models;

public class BillModel
{
}

public class CreditModel
{
}
