/*
 * A stored group: numeric Id, notification GroupGuid, code and name.
 */
namespace GalbeLor.RealTimeNotification.BaseModels.Response;

public class GroupsInfoModel
{
    public long Id { get; set; }
    public Guid GroupGuid { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
}
