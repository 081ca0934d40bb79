/*
 * Settings for the groups HTTP client (name, base address, timeout) and the Kafka producer (broker
 * list), bound from configuration or set in code by the DI extensions.
 */
namespace GalbeLor.RealTimeNotification.Connect.Configuration;

public class RealTimeNotificationApiOptions
{
    /// <summary>
    /// The configuration section that ServiceCollectionExtensions binds.
    /// </summary>
    public const string SectionName = "RealTimeNotificationApi";
    
    public string BaseUrl { get; set; } = string.Empty;
    public int TimeoutSeconds { get; set; } = 90;
    public int RetryCount { get; set; } = 3;
    public string HttpClientName { get; set; } = "RealTimeNotificationApiClient";
    public string KafkaBrokers { get; set; } = "localhost:9092";
}
