// Stands in for the maker's GalbeLor.ProcessGateway.Kafka package, which can't be had.
using Confluent.Kafka;
using GalbeLor.ProcessGateway.Kafka.Model;

namespace GalbeLor.ProcessGateway.Kafka.MessageBus;

public interface ITelvenorKafkaMessageBus
{
    Task ProduceAsync(string topic, KafkaRequest message, ProducerConfig config, string key);
}
