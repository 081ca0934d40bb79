/*
 * Code, name and starting member user ids for creating a group.
 */
namespace GalbeLor.RealTimeNotification.BaseModels.Request;

public class CreateGroupRequestModel
{
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public List<CreateGroupUserListRequestModel> UserList { get; set; } = new();
}
