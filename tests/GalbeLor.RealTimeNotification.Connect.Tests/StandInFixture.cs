/*
 * Starts the GroupsApi back end on a loopback port and a mock Kafka broker, then registers the
 * library against both as a caller would. The container is built only after StartAsync, because
 * the real port is not known until the server has bound. CreateServices is also static, so tests
 * can build their own containers with other settings, an options delegate, or extra registrations
 * applied last.
 */
using GalbeLor.ProcessGateway.Kafka.MessageBus;
using GalbeLor.RealTimeNotification.Connect.Configuration;
using GalbeLor.RealTimeNotification.Connect.Extensions;
using GalbeLor.RealTimeNotification.Connect.Interfaces;
using Microsoft.AspNetCore.Builder;
using RealTimeNotificationApi;

namespace GalbeLor.RealTimeNotification.Connect.Tests;

/// <summary>
/// Runs the back-end stand-in on a free loopback port beside a mock Kafka broker, and registers the
/// library against them as a caller does.
/// </summary>
public sealed class StandInFixture : IAsyncLifetime
{
    private readonly MockKafkaBroker _broker = new();
    /// <summary>
    /// Port 0 lets the operating system pick a free port; after StartAsync, Urls holds the address
    /// actually bound.
    /// </summary>
    private readonly WebApplication _app = GroupsApi.Create(["--urls", "http://127.0.0.1:0"]);

    public string KafkaBrokers => _broker.Address;

    public IServiceProvider Services { get; private set; } = null!;

    public IGroupsApiClient Groups => Services.GetRequiredService<IGroupsApiClient>();

    public async Task InitializeAsync()
    {
        await _app.StartAsync();
        Services = CreateServices(new Dictionary<string, string?>
        {
            ["RealTimeNotificationApi:BaseUrl"] = _app.Urls.First() + "/",
            ["RealTimeNotificationApi:KafkaBrokers"] = KafkaBrokers
        });
    }

    public async Task DisposeAsync()
    {
        await _app.DisposeAsync();
        _broker.Dispose();
    }

    public static IServiceProvider CreateServices(Dictionary<string, string?> settings,
        Action<RealTimeNotificationApiOptions>? configureOptions = null, Action<IServiceCollection>? register = null)
    {
        var services = new ServiceCollection();
        services.AddLogging();
        services.AddSingleton<ITelvenorKafkaMessageBus, TelvenorKafkaMessageBus>();
        services.AddRealTimeNotificationApiClient(
            new ConfigurationBuilder().AddInMemoryCollection(settings).Build(), configureOptions);
        // Runs after the library's registrations, so a caller can add to or change what they set
        // up, such as the named HttpClient's handler.
        register?.Invoke(services);
        return services.BuildServiceProvider().CreateScope().ServiceProvider;
    }
}
