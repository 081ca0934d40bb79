/*
 * Carries the group id that create, update and member calls return.
 */
namespace GalbeLor.RealTimeNotification.BaseModels.Common;

public class BaseIdReturnModel
{
    public long Id { get; set; }
}
