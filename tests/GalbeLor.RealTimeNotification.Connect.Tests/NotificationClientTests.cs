/*
 * Checks that INotificationClient publishes to Kafka. The first test sends through the fixture's
 * services, reads the topic back with a consumer and unpacks two layers: the KafkaRequest
 * envelope, then the notification JSON in its Data. The second test points the client at an
 * unreachable broker and expects false rather than an exception.
 */
using System.Text.Json;
using Confluent.Kafka;
using GalbeLor.ProcessGateway.Kafka.Model;
using GalbeLor.RealTimeNotification.BaseModels.Common;
using GalbeLor.RealTimeNotification.Connect.Interfaces;

namespace GalbeLor.RealTimeNotification.Connect.Tests;

public class NotificationClientTests : IClassFixture<StandInFixture>
{
    private readonly StandInFixture _standIn;

    public NotificationClientTests(StandInFixture standIn)
    {
        _standIn = standIn;
    }

    [Fact]
    public async Task SendNotificationAsync_ProducesRequestUnderGroupGuid()
    {
        var notification = new SendNotificationBaseModel { GroupGuid = Guid.NewGuid(), Title = "Title", Message = "Message" };

        Assert.True(await _standIn.Services.GetRequiredService<INotificationClient>().SendNotificationAsync(notification));

        // A consumer group with no committed offsets plus AutoOffsetReset.Earliest starts at the
        // beginning of the topic, so it reads the message produced before it subscribed.
        using var consumer = new ConsumerBuilder<string, string>(new ConsumerConfig
        {
            BootstrapServers = _standIn.KafkaBrokers,
            GroupId = "tests",
            AutoOffsetReset = AutoOffsetReset.Earliest
        }).Build();
        consumer.Subscribe("realtime_notification.event.all_types");
        // Consume waits up to 30 seconds and gives null on timeout; the null-forgiving access then
        // throws, which fails the test.
        var message = consumer.Consume(TimeSpan.FromSeconds(30))!.Message;
        var request = JsonSerializer.Deserialize<KafkaRequest>(message.Value)!;
        var data = JsonSerializer.Deserialize<SendNotificationBaseModel>(request.Data)!;
        // The message key is the GroupGuid in its default string form, and the envelope carries
        // the same GroupGuid as a field.
        Assert.Equal(notification.GroupGuid.ToString(), message.Key);
        Assert.Equal("realtime_notification.notification.push.send", request.Event);
        Assert.Equal(notification.GroupGuid, request.GroupGuid);
        Assert.Equal((notification.GroupGuid, "Title", "Message"), (data.GroupGuid, data.Title, data.Message));
    }

    [Fact]
    public async Task SendNotificationAsync_BrokerUnreachable_ReturnsFalse()
    {
        var client = StandInFixture.CreateServices(new Dictionary<string, string?>
        {
            ["RealTimeNotificationApi:KafkaBrokers"] = "127.0.0.1:1"
        }).GetRequiredService<INotificationClient>();

        // With the broker address set to port 1 on loopback, the send must report false instead of
        // throwing.
        Assert.False(await client.SendNotificationAsync(new SendNotificationBaseModel { GroupGuid = Guid.NewGuid() }));
    }
}
