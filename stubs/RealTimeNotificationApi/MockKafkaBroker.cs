// Stands in for a Kafka server: librdkafka's own mock cluster, hosted by an admin client.
using Confluent.Kafka;

namespace RealTimeNotificationApi;

/// <summary>
/// Hosts one mock broker on 127.0.0.1 for as long as this instance lives.
/// </summary>
public sealed class MockKafkaBroker : IDisposable
{
    private readonly IAdminClient _adminClient;

    public MockKafkaBroker()
    {
        _adminClient = new AdminClientBuilder(new Dictionary<string, string>
        {
            ["test.mock.num.brokers"] = "1"
        }).Build();
        var broker = _adminClient.GetMetadata(TimeSpan.FromSeconds(10)).Brokers[0];
        Address = $"{broker.Host}:{broker.Port}";
    }

    public string Address { get; }

    public void Dispose() => _adminClient.Dispose();
}
