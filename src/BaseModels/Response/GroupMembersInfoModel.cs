/*
 * One membership row that ties a user id to a group id.
 */
namespace GalbeLor.RealTimeNotification.BaseModels.Response;

public class GroupMembersInfoModel
{
    public long GroupId { get; set; }
    public long UserId { get; set; }
}
