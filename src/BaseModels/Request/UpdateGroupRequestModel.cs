/*
 * Id of the group to rename, plus its new Name.
 */
namespace GalbeLor.RealTimeNotification.BaseModels.Request;

public class UpdateGroupRequestModel
{
    public long Id { get; set; }
    public string Name { get; set; } = string.Empty;
}
