/*
 * Notification title and message, addressed by the target group's GroupGuid.
 */
namespace GalbeLor.RealTimeNotification.BaseModels.Common;

public class SendNotificationBaseModel
{
    public Guid GroupGuid { get; set; }
    public string Title { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;
}
