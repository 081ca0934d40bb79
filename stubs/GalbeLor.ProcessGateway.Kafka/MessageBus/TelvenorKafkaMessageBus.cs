// Stands in for the maker's GalbeLor.ProcessGateway.Kafka package, which can't be had.
using System.Text.Json;
using Confluent.Kafka;
using GalbeLor.ProcessGateway.Kafka.Model;

namespace GalbeLor.ProcessGateway.Kafka.MessageBus;

/// <summary>
/// Produces the message as JSON under the key and waits for its delivery report, so a failed
/// delivery throws.
/// </summary>
public class TelvenorKafkaMessageBus : ITelvenorKafkaMessageBus
{
    public async Task ProduceAsync(string topic, KafkaRequest message, ProducerConfig config, string key)
    {
        using var producer = new ProducerBuilder<string, string>(config).Build();
        await producer.ProduceAsync(topic, new Message<string, string>
        {
            Key = key,
            Value = JsonSerializer.Serialize(message)
        });
    }
}
