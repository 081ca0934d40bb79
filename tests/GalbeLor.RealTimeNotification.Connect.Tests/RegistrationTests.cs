/*
 * Checks both overloads of AddRealTimeNotificationApiClient. The configuration overload binds the
 * RealTimeNotificationApi section into the options and into the named HttpClient's BaseAddress and
 * Timeout. The base-URL overload uses the client name RealTimeNotificationApiClient and a
 * 90-second timeout when nothing else is given. In both, an options delegate wins over the section
 * or the URL argument, in the options and in the client alike.
 */
using GalbeLor.RealTimeNotification.Connect.Configuration;
using GalbeLor.RealTimeNotification.Connect.Extensions;
using Microsoft.Extensions.Options;

namespace GalbeLor.RealTimeNotification.Connect.Tests;

public class RegistrationTests
{
    /// <summary>
    /// The client is made through IHttpClientFactory under the given name, so its BaseAddress and
    /// Timeout show what the registration really set up.
    /// </summary>
    private static (RealTimeNotificationApiOptions Options, HttpClient Client) Resolve(IServiceProvider services, string name) =>
        (services.GetRequiredService<IOptions<RealTimeNotificationApiOptions>>().Value,
            services.GetRequiredService<IHttpClientFactory>().CreateClient(name));

    [Fact]
    public void FromConfiguration_BindsSectionIntoOptionsAndHttpClient_AndDelegateOverridesBoth()
    {
        var settings = new Dictionary<string, string?>
        {
            ["RealTimeNotificationApi:BaseUrl"] = "http://section.test/",
            ["RealTimeNotificationApi:TimeoutSeconds"] = "12",
            ["RealTimeNotificationApi:HttpClientName"] = "SectionClient",
            ["RealTimeNotificationApi:KafkaBrokers"] = "section.test:9092"
        };

        // The client is looked up as SectionClient, so these asserts pass only if HttpClientName
        // chose the registered name.
        var (options, client) = Resolve(StandInFixture.CreateServices(settings), "SectionClient");
        Assert.Equal("section.test:9092", options.KafkaBrokers);
        Assert.Equal(12, options.TimeoutSeconds);
        Assert.Equal(new Uri("http://section.test/"), client.BaseAddress);
        // TimeoutSeconds of 12 turns into an HttpClient.Timeout of 12 seconds.
        Assert.Equal(TimeSpan.FromSeconds(12), client.Timeout);

        // The delegate changes only BaseUrl and TimeoutSeconds; the name SectionClient still comes
        // from the section, which is why the same lookup below still finds the configured client.
        var overridden = StandInFixture.CreateServices(settings,
            o => { o.BaseUrl = "http://delegate.test/"; o.TimeoutSeconds = 5; });
        (options, client) = Resolve(overridden, "SectionClient");
        Assert.Equal("http://delegate.test/", options.BaseUrl);
        Assert.Equal(new Uri("http://delegate.test/"), client.BaseAddress);
        Assert.Equal(TimeSpan.FromSeconds(5), client.Timeout);
    }

    [Fact]
    public void FromBaseUrl_SetsOptionsAndHttpClient_AndDelegateOverridesBoth()
    {
        var services = new ServiceCollection().AddLogging()
            .AddRealTimeNotificationApiClient("http://base.test/").BuildServiceProvider();
        var (options, client) = Resolve(services, "RealTimeNotificationApiClient");
        Assert.Equal("http://base.test/", options.BaseUrl);
        Assert.Equal(new Uri("http://base.test/"), client.BaseAddress);
        // With no configuration, the timeout defaults to 90 seconds.
        Assert.Equal(TimeSpan.FromSeconds(90), client.Timeout);

        services = new ServiceCollection().AddLogging().AddRealTimeNotificationApiClient("http://base.test/", o =>
        {
            o.BaseUrl = "http://delegate.test/";
            o.TimeoutSeconds = 7;
            // The delegate can also rename the client, so it is resolved as BaseClient below.
            o.HttpClientName = "BaseClient";
        }).BuildServiceProvider();
        (options, client) = Resolve(services, "BaseClient");
        Assert.Equal("http://delegate.test/", options.BaseUrl);
        Assert.Equal(7, options.TimeoutSeconds);
        Assert.Equal(new Uri("http://delegate.test/"), client.BaseAddress);
        Assert.Equal(TimeSpan.FromSeconds(7), client.Timeout);
    }
}
