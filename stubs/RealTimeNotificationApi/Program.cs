// Stands in for the real-time notification back end: the Groups routes and a Kafka broker.
using RealTimeNotificationApi;

using var broker = new MockKafkaBroker();
Console.WriteLine($"Kafka broker: {broker.Address}");
GroupsApi.Create(args).Run();
