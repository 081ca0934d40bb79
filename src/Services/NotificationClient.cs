/*
 * Publishes a notification through the Kafka message bus rather than over HTTP.
 * SendNotificationAsync serializes the model to JSON with Newtonsoft and wraps it in a
 * KafkaRequest tagged with a fixed event name and this machine's name. PushNotificationSave
 * produces it to a fixed topic, rebuilding producer settings on each call from the injected
 * options' KafkaBrokers. Failures are logged and returned as false, never thrown.
 */
using Confluent.Kafka;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using GalbeLor.RealTimeNotification.BaseModels.Common;
using GalbeLor.RealTimeNotification.Connect.Configuration;
using GalbeLor.RealTimeNotification.Connect.Interfaces;
using GalbeLor.ProcessGateway.Kafka.Model;
using GalbeLor.ProcessGateway.Kafka.MessageBus;

namespace GalbeLor.RealTimeNotification.Connect.Services;

public class NotificationClient: INotificationClient
{
    private readonly ITelvenorKafkaMessageBus _kafkaMessageBus;
    private readonly RealTimeNotificationApiOptions _apiOptions;
    private readonly ILogger<NotificationClient> _logger;
    
    public NotificationClient(ITelvenorKafkaMessageBus kafkaMessageBus, 
        RealTimeNotificationApiOptions apiOptions, ILogger<NotificationClient> logger)
    {
        _kafkaMessageBus = kafkaMessageBus;
        _apiOptions = apiOptions;
        _logger = logger;
    }

    public async Task<bool> SendNotificationAsync(SendNotificationBaseModel param)
    {
        try
        {
            var kafkaRequest = new KafkaRequest
            {
                Data = JsonConvert.SerializeObject(param),
                IsletmeId = 0,
                FirmaId = 0,
                SubeId = 0,
                SourceId = 0,
                GroupGuid = param.GroupGuid,
                Event = "realtime_notification.notification.push.send",
                Source = Environment.MachineName
            };
            // The GroupGuid's string form is passed as the message key, matching the GroupGuid
            // carried in the envelope.
            await PushNotificationSave(kafkaRequest,param.GroupGuid.ToString());
            return true;
        }
        catch (Exception e)
        {
            // Any exception from serialization or the message bus, including one from a null
            // param, is logged here and reported as false.
            _logger.LogError(e, "SendNotificationAsync işlemi sırasında hata oluştu.");
            return false;
        }
    }
    
    private async Task PushNotificationSave(KafkaRequest param,string kafkaKey)
    {
        // Requires all in-sync replicas to acknowledge, with idempotence so retries don't write
        // duplicates; MessageTimeoutMs caps delivery, retries included, at 3 seconds.
        var config = new ProducerConfig
        {
            BootstrapServers = _apiOptions.KafkaBrokers,
            Acks = Acks.All,
            EnableIdempotence = true,
            MessageTimeoutMs = 3000,
            RetryBackoffMs = 100,
            MessageSendMaxRetries = 5,
            AllowAutoCreateTopics = true,
            LingerMs = 10,
            BatchSize = 32768,
            CompressionType = CompressionType.Snappy,
            ClientId = "realtime_notification_connect-producer",
        };
        
        await _kafkaMessageBus.ProduceAsync("realtime_notification.event.all_types", param, config, kafkaKey);
    }
}
