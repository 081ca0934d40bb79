/*
 * Registers the groups HTTP client and the Kafka-backed notification client, either from a
 * configuration section or from an explicit base URL. Each overload registers options for later
 * resolution and also builds its own options instance at registration time, because the typed
 * HttpClient's name, base address and timeout are fixed when it is registered. The optional
 * configure action therefore runs on both paths and should only set fields. NotificationClient is
 * built per scope from the message bus, the resolved options and a logger.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using GalbeLor.RealTimeNotification.Connect.Configuration;
using GalbeLor.RealTimeNotification.Connect.Interfaces;
using GalbeLor.RealTimeNotification.Connect.Services;

namespace GalbeLor.RealTimeNotification.Connect.Extensions
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Values come from the section named by SectionName, then configureOptions overrides them,
        /// because Configure registrations are applied in the order they were added.
        /// </summary>
        public static IServiceCollection AddRealTimeNotificationApiClient(
            this IServiceCollection services,
            IConfiguration configuration,
            Action<RealTimeNotificationApiOptions>? configureOptions = null)
        {
            // Configuration'dan RealTimeNotificationApiOptions'ı bind et
            services.Configure<RealTimeNotificationApiOptions>(
                configuration.GetSection(RealTimeNotificationApiOptions.SectionName));
            
            // Eğer özel configure action'ı verilmişse onu da uygula
            if (configureOptions != null)
            {
                services.Configure(configureOptions);
            }
        
            // Options'ı bir kez alıp HttpClient'a uygula
            var options = new RealTimeNotificationApiOptions();
            // This local copy repeats the same bind-then-override order, so the HttpClient setup
            // sees the values IOptions will later return; later configuration changes don't reach
            // it.
            configuration.GetSection(RealTimeNotificationApiOptions.SectionName).Bind(options);
            configureOptions?.Invoke(options);
        
            services.AddHttpClient<IGroupsApiClient, GroupsApiClient>(
                options.HttpClientName,
                client =>
                {
                    // With an empty BaseUrl no base address is set, so the relative endpoints in
                    // GroupsApiClient can't be sent and come back as a status-500 ApiResponse.
                    if (!string.IsNullOrEmpty(options.BaseUrl))
                    {
                        client.BaseAddress = new Uri(options.BaseUrl);
                    }
                    // TimeoutSeconds must be positive: the default 90 gives a 90-second timeout,
                    // while 0 or less makes the Timeout setter throw.
                    client.Timeout = TimeSpan.FromSeconds(options.TimeoutSeconds);
                });
            
            // Scoped registration requires an ITelvenorKafkaMessageBus registered elsewhere;
            // resolution fails without it.
            services.AddScoped<INotificationClient, NotificationClient>(serviceProvider =>
            {
                var kafkaMessageBus = serviceProvider.GetRequiredService<ProcessGateway.Kafka.MessageBus.ITelvenorKafkaMessageBus>();
                var apiOptions = serviceProvider.GetRequiredService<Microsoft.Extensions.Options.IOptions<RealTimeNotificationApiOptions>>().Value;
                var logger = serviceProvider.GetRequiredService<ILogger<NotificationClient>>();
                return new NotificationClient(kafkaMessageBus, apiOptions, logger);
            });
        
            return services;
        }
        
        /// <summary>
        /// baseUrl is applied first and configureOptions runs after it, so the action can still
        /// override BaseUrl along with any other field.
        /// </summary>
        public static IServiceCollection AddRealTimeNotificationApiClient(
            this IServiceCollection services,
            string baseUrl,
            Action<RealTimeNotificationApiOptions>? configureOptions = null)
        {
            services.Configure<RealTimeNotificationApiOptions>(options =>
            {
                options.BaseUrl = baseUrl;
                configureOptions?.Invoke(options);
            });

            var finalOptions = new RealTimeNotificationApiOptions { BaseUrl = baseUrl };
            configureOptions?.Invoke(finalOptions);
            
            services.AddHttpClient<IGroupsApiClient, GroupsApiClient>(
                finalOptions.HttpClientName,
                client =>
                {
                    // The base address is set unconditionally here, so the final BaseUrl must be
                    // an absolute URI or Uri's constructor throws.
                    client.BaseAddress = new Uri(finalOptions.BaseUrl);
                    client.Timeout = TimeSpan.FromSeconds(finalOptions.TimeoutSeconds);
                });
            
            services.AddScoped<INotificationClient, NotificationClient>(serviceProvider =>
            {
                var kafkaMessageBus = serviceProvider.GetRequiredService<ProcessGateway.Kafka.MessageBus.ITelvenorKafkaMessageBus>();
                var apiOptions = serviceProvider.GetRequiredService<Microsoft.Extensions.Options.IOptions<RealTimeNotificationApiOptions>>().Value;
                var logger = serviceProvider.GetRequiredService<ILogger<NotificationClient>>();
                return new NotificationClient(kafkaMessageBus, apiOptions, logger);
            });
        
            return services;
        }
    }
}
