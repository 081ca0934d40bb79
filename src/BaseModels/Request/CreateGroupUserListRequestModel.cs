/*
 * One user id, used when creating a group or adding members.
 */
namespace GalbeLor.RealTimeNotification.BaseModels.Request;

public class CreateGroupUserListRequestModel
{
    public long UserId { get; set; }
}
