/*
 * One user id to take out of a group.
 */
namespace GalbeLor.RealTimeNotification.BaseModels.Request;

public class RemoveUserGroupRequestModel
{
    public long UserId { get; set; }
}
