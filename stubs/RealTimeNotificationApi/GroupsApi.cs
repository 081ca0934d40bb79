// Stands in for the back end's Groups routes, keeping groups and members in memory.
using GalbeLor.RealTimeNotification.BaseModels.Common;
using GalbeLor.RealTimeNotification.BaseModels.Request;
using GalbeLor.RealTimeNotification.BaseModels.Response;

namespace RealTimeNotificationApi;

public static class GroupsApi
{
    public static WebApplication Create(string[] args)
    {
        var app = WebApplication.CreateBuilder(args).Build();
        var groups = new List<GroupsInfoModel>();
        var members = new List<GroupMembersInfoModel>();
        long lastId = 0;

        IResult Locked(Func<GroupsInfoModel?> find, string notFound, Func<GroupsInfoModel, object> action)
        {
            lock (groups)
            {
                var group = find();
                return group == null
                    ? Results.Text(notFound, statusCode: StatusCodes.Status404NotFound)
                    : Results.Ok(action(group));
            }
        }
        IResult ById(long id, Func<GroupsInfoModel, object> action) =>
            Locked(() => groups.Find(g => g.Id == id), $"Group {id} not found", action);
        IResult ByCode(string code, Func<GroupsInfoModel, object> action) =>
            Locked(() => groups.Find(g => g.Code == code), $"Group {code} not found", action);
        BaseIdReturnModel AddMembers(GroupsInfoModel group, IEnumerable<long> userIds)
        {
            foreach (var userId in userIds)
            {
                if (!members.Exists(m => m.GroupId == group.Id && m.UserId == userId))
                    members.Add(new GroupMembersInfoModel { GroupId = group.Id, UserId = userId });
            }
            return new BaseIdReturnModel { Id = group.Id };
        }
        BaseIdReturnModel RemoveMembers(GroupsInfoModel group, IEnumerable<long> userIds)
        {
            var removed = userIds.ToHashSet();
            members.RemoveAll(m => m.GroupId == group.Id && removed.Contains(m.UserId));
            return new BaseIdReturnModel { Id = group.Id };
        }

        var routes = app.MapGroup("api/v1/GalbeLor.RealTimeNotification/Groups");
        routes.AddEndpointFilter(async (context, next) =>
        {
            var header = context.HttpContext.Request.Headers.Authorization.ToString();
            return header.StartsWith("Bearer ") && header[7..].Trim().Length > 0
                ? await next(context)
                : Results.Text("Bearer token required", statusCode: StatusCodes.Status401Unauthorized);
        });

        routes.MapPost("Create", (CreateGroupRequestModel request) =>
        {
            lock (groups)
            {
                var group = new GroupsInfoModel { Id = ++lastId, GroupGuid = Guid.NewGuid(), Code = request.Code, Name = request.Name };
                groups.Add(group);
                return Results.Ok(AddMembers(group, request.UserList.Select(u => u.UserId)));
            }
        });
        routes.MapGet("GetById/{id:long}", (long id) => ById(id, g => g));
        routes.MapGet("GetMembersByGroupId/{id:long}", (long id) =>
            ById(id, g => members.FindAll(m => m.GroupId == g.Id)));
        routes.MapPost("Update", (UpdateGroupRequestModel request) => ById(request.Id, g =>
        {
            g.Name = request.Name;
            return new BaseIdReturnModel { Id = g.Id };
        }));
        routes.MapPost("UpdateWithMembers", (UpdateGroupWithMembersRequestModel request) => ById(request.Id, g =>
        {
            g.Name = request.Name;
            members.RemoveAll(m => m.GroupId == g.Id);
            return AddMembers(g, request.UserList.Select(u => u.UserId));
        }));
        routes.MapGet("Delete/{id:long}", (long id) => ById(id, g =>
        {
            groups.Remove(g);
            members.RemoveAll(m => m.GroupId == g.Id);
            return new BaseIdReturnModel { Id = g.Id };
        }));
        routes.MapPost("AddUserGroup/{groupId:long}", (long groupId, List<CreateGroupUserListRequestModel> userList) =>
            ById(groupId, g => AddMembers(g, userList.Select(u => u.UserId))));
        routes.MapPost("RemoveUserGroup/{groupId:long}", (long groupId, List<RemoveUserGroupRequestModel> userList) =>
            ById(groupId, g => RemoveMembers(g, userList.Select(u => u.UserId))));
        routes.MapPost("AddUserGroupByGroupCode/{groupCode}", (string groupCode, List<CreateGroupUserListRequestModel> userList) =>
            ByCode(groupCode, g => AddMembers(g, userList.Select(u => u.UserId))));
        routes.MapPost("RemoveUserGroupCode/{groupCode}", (string groupCode, List<RemoveUserGroupRequestModel> userList) =>
            ByCode(groupCode, g => RemoveMembers(g, userList.Select(u => u.UserId))));

        return app;
    }
}
