/*
 * Online backup entries, their history and storage usage, which IOnlineBackupService pages, saves
 * and deletes. UsedSpace and TotalSpace are longs. Id is the value the delete methods take.
 */
namespace Discovery.BusinessLogic.Models;

public class OnlineBackupModel
{
    public int Id { get; set; }
    public string SoftwareVersion { get; set; }
    public string CustomName { get; set; }
    public string FileName { get; set; }
    public string ProdId { get; set; }
    public string Title { get; set; }
}

public class OnlineBackupHistoryModel
{
}

public class OnlineBackupFileSizeModel
{
    public long UsedSpace { get; set; }
    public long TotalSpace { get; set; }
}
