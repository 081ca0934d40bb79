// Stands in for the maker's GalbeLor.ProcessGateway.Kafka package, which can't be had.
namespace GalbeLor.ProcessGateway.Kafka.Model;

public class KafkaRequest
{
    public string Data { get; set; } = string.Empty;
    public long IsletmeId { get; set; }
    public long FirmaId { get; set; }
    public long SubeId { get; set; }
    public long SourceId { get; set; }
    public Guid GroupGuid { get; set; }
    public string Event { get; set; } = string.Empty;
    public string Source { get; set; } = string.Empty;
}
