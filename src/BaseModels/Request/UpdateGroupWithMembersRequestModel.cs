/*
 * Group id, its new name, and the user list that replaces its members.
 */
namespace GalbeLor.RealTimeNotification.BaseModels.Request;

public class UpdateGroupWithMembersRequestModel
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public List<CreateGroupUserListRequestModel> UserList { get; set; } = new();
}
