/*
 * Sends a notification model and reports success as a boolean.
 */
using GalbeLor.RealTimeNotification.BaseModels.Common;


namespace GalbeLor.RealTimeNotification.Connect.Interfaces;

public interface INotificationClient
{
    Task<bool> SendNotificationAsync(SendNotificationBaseModel param);
}
