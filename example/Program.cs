/*
 * Builds a service container from environment variables, registers the Kafka message bus and the
 * notification API client, then takes one group through its whole life. The steps are: create it,
 * read it, change its members by id and by code, rename it, replace its members, send a
 * notification to its GroupGuid, delete it and read it again. Each group call prints Success and
 * StatusCode, followed by the JSON of Data on success or ErrorMessage on failure. The run ends
 * early if creation fails, because every later call needs the new id.
 */
using System.Text.Json;
using GalbeLor.ProcessGateway.Kafka.MessageBus;
using GalbeLor.RealTimeNotification.BaseModels.Common;
using GalbeLor.RealTimeNotification.BaseModels.Request;
using GalbeLor.RealTimeNotification.Connect.Extensions;
using GalbeLor.RealTimeNotification.Connect.Interfaces;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

// Settings come only from environment variables, so the RealTimeNotificationApi keys the tests use
// are given with a double underscore in place of the colon, such as
// RealTimeNotificationApi__BaseUrl.
var configuration = new ConfigurationBuilder().AddEnvironmentVariables().Build();
var services = new ServiceCollection();
services.AddLogging(logging => logging.AddConsole());
// The caller registers the message bus, here as a singleton, before the client is added;
// StandInFixture.CreateServices does the same.
services.AddSingleton<ITelvenorKafkaMessageBus, TelvenorKafkaMessageBus>();
services.AddRealTimeNotificationApiClient(configuration);

using var provider = services.BuildServiceProvider();
// The clients are taken from a scope, as the test fixture also does, and both using declarations
// dispose the scope and the provider when the program ends.
using var scope = provider.CreateScope();
var groups = scope.ServiceProvider.GetRequiredService<IGroupsApiClient>();
var notifications = scope.ServiceProvider.GetRequiredService<INotificationClient>();
// One token goes to every group call; the in-memory back end in GroupsApi accepts any non-empty
// Bearer value.
const string token = "example-token";

// Serializes Data only on success, so a failed call shows the server's error text instead of a
// null payload.
void Print<T>(string call, ApiResponse<T> response) =>
    Console.WriteLine($"{call}: Success={response.Success} StatusCode={response.StatusCode} " +
        (response.Success ? JsonSerializer.Serialize(response.Data) : response.ErrorMessage));

var created = await groups.CreateGroupAsync(new CreateGroupRequestModel
{
    Code = "example",
    Name = "Example group",
    UserList = [new() { UserId = 1 }, new() { UserId = 2 }]
}, token);
Print("CreateGroup", created);
if (!created.Success)
    return;
// Success is taken to mean Data is set, so the null-forgiving operator is used.
var id = created.Data!.Id;
// This read is kept because its GroupGuid addresses the notification sent later.
var group = await groups.GetGroupByIdAsync(id, token);
Print("GetGroupById", group);
Print("GetGroupMembers", await groups.GetGroupMembersAsync(id, token));
Print("AddUsersToGroup", await groups.AddUsersToGroupAsync(id, [new() { UserId = 3 }], token));
Print("GetGroupMembers", await groups.GetGroupMembersAsync(id, token));
Print("RemoveUsersFromGroup", await groups.RemoveUsersFromGroupAsync(id, [new() { UserId = 1 }], token));
Print("AddUsersToGroupByCode", await groups.AddUsersToGroupByCodeAsync("example", [new() { UserId = 4 }], token));
Print("RemoveUsersFromGroupByCode", await groups.RemoveUsersFromGroupByCodeAsync("example", [new() { UserId = 2 }], token));
// Members traced so far: created with 1 and 2, add 3 gives 1,2,3, remove 1 gives 2,3, add 4 by
// code gives 2,3,4, remove 2 by code gives 3,4.
Print("GetGroupMembers", await groups.GetGroupMembersAsync(id, token));
// This call changes only the name; the call after it also replaces the member list.
Print("UpdateGroup", await groups.UpdateGroupAsync(new UpdateGroupRequestModel { Id = id, Name = "Renamed group" }, token));
Print("GetGroupById", await groups.GetGroupByIdAsync(id, token));
Print("UpdateGroupWithMembers", await groups.UpdateGroupWithMembersAsync(new UpdateGroupWithMembersRequestModel
{
    Id = id,
    Name = "Example group again",
    UserList = [new() { UserId = 5 }]
}, token));
Print("GetGroupById", await groups.GetGroupByIdAsync(id, token));
// Expected to list only user 5, because UpdateGroupWithMembers replaces all members rather than
// adding to them.
Print("GetGroupMembers", await groups.GetGroupMembersAsync(id, token));
// Takes no token and returns a plain value instead of an ApiResponse, so it is printed directly.
var sent = await notifications.SendNotificationAsync(new SendNotificationBaseModel
{
    GroupGuid = group.Data!.GroupGuid,
    Title = "Hello",
    Message = "A notification to the example group"
});
Console.WriteLine($"SendNotification: {sent}");
Print("DeleteGroup", await groups.DeleteGroupAsync(id, token));
// After the delete this read should fail, with the 404 that DeleteGroupAsync_RemovesGroup checks
// for.
Print("GetGroupById", await groups.GetGroupByIdAsync(id, token));
