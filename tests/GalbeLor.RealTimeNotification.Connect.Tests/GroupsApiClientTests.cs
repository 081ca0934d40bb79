/*
 * Runs IGroupsApiClient over real HTTP against the in-memory back end that the class fixture
 * starts. Each test creates its own group with a fresh GUID code, so tests sharing the fixture
 * never touch each other's groups or codes. The helpers assert success and return the new id and
 * code, or the sorted member ids, so membership checks compare ordered arrays whatever order the
 * server uses. The last tests build their own containers: one aimed at a closed port, and one
 * whose named HttpClient answers every request with a JSON null.
 */
using System.Net;
using GalbeLor.RealTimeNotification.BaseModels.Request;
using GalbeLor.RealTimeNotification.Connect.Interfaces;

namespace GalbeLor.RealTimeNotification.Connect.Tests;

/// <summary>
/// xUnit builds one StandInFixture for this class and awaits its InitializeAsync before the first
/// test, so all tests here share one server and one set of stored groups.
/// </summary>
public class GroupsApiClientTests : IClassFixture<StandInFixture>
{
    private const string Token = "test-token";
    private readonly IGroupsApiClient _groups;

    public GroupsApiClientTests(StandInFixture standIn)
    {
        _groups = standIn.Groups;
    }

    /// <summary>
    /// The "N" format gives 32 hex digits with no hyphens, a code no other test reuses. The name
    /// "Group " + code is checked again in GetGroupByIdAsync_ReturnsStoredGroup, and ErrorMessage
    /// becomes the assert message if creation fails.
    /// </summary>
    private async Task<(long Id, string Code)> CreateGroupAsync(params long[] userIds)
    {
        var code = Guid.NewGuid().ToString("N");
        var created = await _groups.CreateGroupAsync(new CreateGroupRequestModel
        {
            Code = code,
            Name = "Group " + code,
            UserList = userIds.Select(u => new CreateGroupUserListRequestModel { UserId = u }).ToList()
        }, Token);
        Assert.True(created.Success, created.ErrorMessage);
        return (created.Data!.Id, code);
    }

    /// <summary>
    /// Sorting the user ids lets tests compare against fixed arrays such as {1, 2, 3} whatever
    /// order the server lists members in.
    /// </summary>
    private async Task<long[]> MembersAsync(long groupId)
    {
        var members = await _groups.GetGroupMembersAsync(groupId, Token);
        Assert.True(members.Success, members.ErrorMessage);
        return members.Data!.Select(m => m.UserId).Order().ToArray();
    }

    [Fact]
    public async Task CreateGroupAsync_ReturnsIdOfStoredGroup()
    {
        var first = await CreateGroupAsync();
        var second = await CreateGroupAsync();

        // Two creates in a row must get different ids, and reading the second id must give back
        // the second code.
        Assert.NotEqual(first.Id, second.Id);
        Assert.Equal(second.Code, (await _groups.GetGroupByIdAsync(second.Id, Token)).Data!.Code);
    }

    [Fact]
    public async Task GetGroupByIdAsync_ReturnsStoredGroup()
    {
        var (id, code) = await CreateGroupAsync();

        var group = await _groups.GetGroupByIdAsync(id, Token);

        Assert.Equal(200, group.StatusCode);
        Assert.Equal(id, group.Data!.Id);
        Assert.Equal("Group " + code, group.Data.Name);
        // The server gives the GroupGuid, so it only has to be non-empty, not a known value.
        Assert.NotEqual(Guid.Empty, group.Data.GroupGuid);
    }

    [Fact]
    public async Task GetGroupMembersAsync_ListsMembers()
    {
        var (id, _) = await CreateGroupAsync(1, 2);

        var members = await _groups.GetGroupMembersAsync(id, Token);

        Assert.All(members.Data!, m => Assert.Equal(id, m.GroupId));
        // Every row must belong to this group, and the sorted user ids must be exactly 1 and 2.
        Assert.Equal([1L, 2L], members.Data!.Select(m => m.UserId).Order());
    }

    [Fact]
    public async Task UpdateGroupAsync_ChangesName()
    {
        var (id, _) = await CreateGroupAsync();

        var updated = await _groups.UpdateGroupAsync(new UpdateGroupRequestModel { Id = id, Name = "Renamed" }, Token);

        Assert.Equal(id, updated.Data!.Id);
        Assert.Equal("Renamed", (await _groups.GetGroupByIdAsync(id, Token)).Data!.Name);
    }

    [Fact]
    public async Task UpdateGroupWithMembersAsync_ChangesNameAndReplacesMembers()
    {
        var (id, _) = await CreateGroupAsync(1, 2);

        var updated = await _groups.UpdateGroupWithMembersAsync(new UpdateGroupWithMembersRequestModel
        {
            Id = id,
            Name = "Renamed",
            UserList = [new() { UserId = 3 }]
        }, Token);

        Assert.Equal(id, updated.Data!.Id);
        Assert.Equal("Renamed", (await _groups.GetGroupByIdAsync(id, Token)).Data!.Name);
        // The starting members 1 and 2 are gone and only 3 is left, which shows the list is
        // replaced, not merged.
        Assert.Equal(new long[] { 3 }, await MembersAsync(id));
    }

    [Fact]
    public async Task DeleteGroupAsync_RemovesGroup()
    {
        var (id, _) = await CreateGroupAsync();

        var deleted = await _groups.DeleteGroupAsync(id, Token);

        Assert.Equal(id, deleted.Data!.Id);
        // A read after the delete must report 404, not an empty success.
        Assert.Equal(404, (await _groups.GetGroupByIdAsync(id, Token)).StatusCode);
    }

    [Fact]
    public async Task AddUsersToGroupAsync_AddsMembers()
    {
        var (id, _) = await CreateGroupAsync(1);

        var added = await _groups.AddUsersToGroupAsync(id, [new() { UserId = 2 }, new() { UserId = 3 }], Token);

        Assert.Equal(id, added.Data!.Id);
        // Starts with 1, adds 2 and 3, so the sorted members are 1, 2, 3.
        Assert.Equal(new long[] { 1, 2, 3 }, await MembersAsync(id));
    }

    [Fact]
    public async Task RemoveUsersFromGroupAsync_RemovesMembers()
    {
        var (id, _) = await CreateGroupAsync(1, 2, 3);

        var removed = await _groups.RemoveUsersFromGroupAsync(id, [new() { UserId = 2 }], Token);

        Assert.Equal(id, removed.Data!.Id);
        // Starts with 1, 2, 3 and removes 2, leaving 1 and 3.
        Assert.Equal(new long[] { 1, 3 }, await MembersAsync(id));
    }

    [Fact]
    public async Task AddUsersToGroupByCodeAsync_AddsMembers()
    {
        var (id, code) = await CreateGroupAsync(1);

        var added = await _groups.AddUsersToGroupByCodeAsync(code, [new() { UserId = 4 }], Token);

        Assert.Equal(id, added.Data!.Id);
        // Found by its unique code: 1 plus 4 gives 1, 4, and the returned id is still the numeric
        // group id.
        Assert.Equal(new long[] { 1, 4 }, await MembersAsync(id));
    }

    [Fact]
    public async Task RemoveUsersFromGroupByCodeAsync_RemovesMembers()
    {
        var (id, code) = await CreateGroupAsync(1, 2);

        var removed = await _groups.RemoveUsersFromGroupByCodeAsync(code, [new() { UserId = 1 }], Token);

        Assert.Equal(id, removed.Data!.Id);
        // Starts with 1 and 2, removes 1 by code, leaving 2.
        Assert.Equal(new long[] { 2 }, await MembersAsync(id));
    }

    [Fact]
    public async Task NonSuccessAnswer_GivesServerStatusAndBody()
    {
        // The in-memory back end counts ids up from 1, so long.MaxValue names no group, and the
        // 404 body text must come back unchanged as ErrorMessage.
        var unknown = await _groups.GetGroupByIdAsync(long.MaxValue, Token);
        Assert.False(unknown.Success);
        Assert.Equal(404, unknown.StatusCode);
        Assert.Equal($"Group {long.MaxValue} not found", unknown.ErrorMessage);

        var (id, _) = await CreateGroupAsync();
        // An empty token must fail the server's Bearer check, and the 401 body text is again
        // passed through as ErrorMessage.
        var withoutToken = await _groups.GetGroupByIdAsync(id, "");
        Assert.False(withoutToken.Success);
        Assert.Equal(401, withoutToken.StatusCode);
        Assert.Equal("Bearer token required", withoutToken.ErrorMessage);
    }

    [Fact]
    public async Task ClientSideFailure_GivesStatus500()
    {
        // Port 1 on loopback is expected to refuse the connection; the client should then report
        // status 500 with a message rather than throw.
        var groups = StandInFixture.CreateServices(new Dictionary<string, string?>
        {
            ["RealTimeNotificationApi:BaseUrl"] = "http://127.0.0.1:1/"
        }).GetRequiredService<IGroupsApiClient>();

        var result = await groups.GetGroupByIdAsync(1, Token);

        Assert.False(result.Success);
        Assert.Equal(500, result.StatusCode);
        Assert.NotEmpty(result.ErrorMessage!);
    }

    [Fact]
    public async Task GetGroupMembersAsync_NullBodyOnSuccess_GivesEmptyList()
    {
        // register runs after the library's own registration, so this adds a primary handler to
        // the client named RealTimeNotificationApiClient, the default name. The base URL is never
        // contacted because the handler answers every request.
        var groups = StandInFixture.CreateServices(new Dictionary<string, string?>
            {
                ["RealTimeNotificationApi:BaseUrl"] = "http://members.test/"
            },
            register: services => services.AddHttpClient("RealTimeNotificationApiClient")
                .ConfigurePrimaryHttpMessageHandler(() => new NullBodyHandler())).GetRequiredService<IGroupsApiClient>();

        var members = await groups.GetGroupMembersAsync(1, Token);

        Assert.True(members.Success);
        // A 200 answer whose body is JSON null must give Success with an empty list, not null
        // Data.
        Assert.Empty(members.Data!);
    }

    /// <summary>
    /// Answers every request with 200 and the body "null", whatever the path or method.
    /// </summary>
    private class NullBodyHandler : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("null") });
    }
}
