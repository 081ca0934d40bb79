/*
 * Outcome of one API call: success, status code, and data or error message.
 */
namespace GalbeLor.RealTimeNotification.BaseModels.Common;

public class ApiResponse<T>
{
    public bool Success { get; set; }
    public T? Data { get; set; }
    public string? ErrorMessage { get; set; }
    public int StatusCode { get; set; }
}
