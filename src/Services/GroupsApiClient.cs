/*
 * Calls the remote groups REST API for creating, reading, updating and deleting groups and their
 * members. Each public method only picks an HTTP verb, a relative endpoint, an optional body and
 * two log texts, then hands them to ExecuteApiCallAsync. That helper adds the caller's bearer
 * token, sends through the injected HttpClient and turns every outcome into an ApiResponse instead
 * of throwing, so callers must check Success and StatusCode.
 */
using System.Net.Http;
using Microsoft.Extensions.Logging;
using GalbeLor.RealTimeNotification.BaseModels.Common;
using GalbeLor.RealTimeNotification.BaseModels.Request;
using GalbeLor.RealTimeNotification.BaseModels.Response;
using GalbeLor.RealTimeNotification.Connect.Interfaces;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;

namespace GalbeLor.RealTimeNotification.Connect.Services
{
    public class GroupsApiClient : IGroupsApiClient
    {
        private readonly HttpClient _httpClient;
        private readonly ILogger<GroupsApiClient> _logger;

        /// <summary>
        /// The HttpClient comes from the typed-client registration, so its base address and timeout
        /// are already set; this class doesn't dispose it.
        /// </summary>
        public GroupsApiClient(HttpClient httpClient, ILogger<GroupsApiClient> logger)
        {
            _httpClient = httpClient;
            _logger = logger;
        }

        /// <summary>
        /// The log texts are built here, before the helper's try block, so a null request throws
        /// NullReferenceException to the caller instead of becoming a failed ApiResponse; the same
        /// holds for the request or userList arguments of the other methods.
        /// </summary>
        public async Task<ApiResponse<BaseIdReturnModel>> CreateGroupAsync(CreateGroupRequestModel request, string authToken, CancellationToken cancellationToken = default)
        {
            return await ExecuteApiCallAsync<BaseIdReturnModel>(
                HttpMethod.Post,
                "api/v1/GalbeLor.RealTimeNotification/Groups/Create",
                authToken,
                request,
                $"Creating group with code: {request.Code}",
                $"Error creating group with code: {request.Code}",
                cancellationToken);
        }

        /// <summary>
        /// Reads send no body, so no Content is attached and the id travels only in the path.
        /// </summary>
        public async Task<ApiResponse<GroupsInfoModel>> GetGroupByIdAsync(long id, string authToken, CancellationToken cancellationToken = default)
        {
            return await ExecuteApiCallAsync<GroupsInfoModel>(
                HttpMethod.Get,
                $"api/v1/GalbeLor.RealTimeNotification/Groups/GetById/{id}",
                authToken,
                null,
                $"Getting group by ID: {id}",
                $"Error getting group by ID: {id}",
                cancellationToken);
        }

        public async Task<ApiResponse<List<GroupMembersInfoModel>>> GetGroupMembersAsync(long id, string authToken, CancellationToken cancellationToken = default)
        {
            var result = await ExecuteApiCallAsync<List<GroupMembersInfoModel>>(
                HttpMethod.Get,
                $"api/v1/GalbeLor.RealTimeNotification/Groups/GetMembersByGroupId/{id}",
                authToken,
                null,
                $"Getting group members for group ID: {id}",
                $"Error getting group members for group ID: {id}",
                cancellationToken);

            // Har zaman Data property'sinin dolu olmasını sağla
            if (result.Success && result.Data == null)
            {
                // A successful body of JSON null deserializes to null; replacing it with an empty
                // list lets callers enumerate Data once Success is true. Failed calls are left as
                // they are.
                result.Data = new List<GroupMembersInfoModel>();
            }

            return result;
        }

        public async Task<ApiResponse<BaseIdReturnModel>> UpdateGroupAsync(UpdateGroupRequestModel request, string authToken, CancellationToken cancellationToken = default)
        {
            return await ExecuteApiCallAsync<BaseIdReturnModel>(
                HttpMethod.Post,
                "api/v1/GalbeLor.RealTimeNotification/Groups/Update",
                authToken,
                request,
                $"Updating group with ID: {request.Id}",
                $"Error updating group with ID: {request.Id}",
                cancellationToken);
        }

        public async Task<ApiResponse<BaseIdReturnModel>> UpdateGroupWithMembersAsync(UpdateGroupWithMembersRequestModel request, string authToken, CancellationToken cancellationToken = default)
        {
            return await ExecuteApiCallAsync<BaseIdReturnModel>(
                HttpMethod.Post,
                "api/v1/GalbeLor.RealTimeNotification/Groups/UpdateWithMembers",
                authToken,
                request,
                $"Updating group with members for group ID: {request.Id}",
                $"Error updating group with members for group ID: {request.Id}",
                cancellationToken);
        }

        /// <summary>
        /// Deletion is sent as a GET with the id in the path and no body.
        /// </summary>
        public async Task<ApiResponse<BaseIdReturnModel>> DeleteGroupAsync(long id, string authToken, CancellationToken cancellationToken = default)
        {
            return await ExecuteApiCallAsync<BaseIdReturnModel>(
                HttpMethod.Get,
                $"api/v1/GalbeLor.RealTimeNotification/Groups/Delete/{id}",
                authToken,
                null,
                $"Deleting group with ID: {id}",
                $"Error deleting group with ID: {id}",
                cancellationToken);
        }

        /// <summary>
        /// The list is sent as the JSON array body and groupId goes in the path; its Count appears
        /// only in the log text.
        /// </summary>
        public async Task<ApiResponse<BaseIdReturnModel>> AddUsersToGroupAsync(long groupId, List<CreateGroupUserListRequestModel> userList, string authToken, CancellationToken cancellationToken = default)
        {
            return await ExecuteApiCallAsync<BaseIdReturnModel>(
                HttpMethod.Post,
                $"api/v1/GalbeLor.RealTimeNotification/Groups/AddUserGroup/{groupId}",
                authToken,
                userList,
                $"Adding {userList.Count} users to group ID: {groupId}",
                $"Error adding users to group ID: {groupId}",
                cancellationToken);
        }

        public async Task<ApiResponse<BaseIdReturnModel>> RemoveUsersFromGroupAsync(long groupId, List<RemoveUserGroupRequestModel> userList, string authToken, CancellationToken cancellationToken = default)
        {
            return await ExecuteApiCallAsync<BaseIdReturnModel>(
                HttpMethod.Post,
                $"api/v1/GalbeLor.RealTimeNotification/Groups/RemoveUserGroup/{groupId}",
                authToken,
                userList,
                $"Removing {userList.Count} users from group ID: {groupId}",
                $"Error removing users from group ID: {groupId}",
                cancellationToken);
        }

        /// <summary>
        /// Mirrors RemoveUsersFromGroupAsync, but the group is identified by its code placed in the
        /// path.
        /// </summary>
        public async Task<ApiResponse<BaseIdReturnModel>> RemoveUsersFromGroupByCodeAsync(string groupCode, List<RemoveUserGroupRequestModel> userList, string authToken, CancellationToken cancellationToken = default)
        {
            return await ExecuteApiCallAsync<BaseIdReturnModel>(
                HttpMethod.Post,
                $"api/v1/GalbeLor.RealTimeNotification/Groups/RemoveUserGroupCode/{groupCode}",
                authToken,
                userList,
                $"Removing {userList.Count} users from group code: {groupCode}",
                $"Error removing users from group code: {groupCode}",
                cancellationToken);
        }

        public async Task<ApiResponse<BaseIdReturnModel>> AddUsersToGroupByCodeAsync(string groupCode, List<CreateGroupUserListRequestModel> userList, string authToken, CancellationToken cancellationToken = default)
        {
            return await ExecuteApiCallAsync<BaseIdReturnModel>(
                HttpMethod.Post,
                $"api/v1/GalbeLor.RealTimeNotification/Groups/AddUserGroupByGroupCode/{groupCode}",
                authToken,
                userList,
                $"Adding {userList.Count} users to group code: {groupCode}",
                $"Error adding users to group code: {groupCode}",
                cancellationToken);
        }

        /// <summary>
        /// Builds one request, sends it and maps the reply. Non-2xx replies return Success false
        /// with the server's status and raw body; any exception, including JSON errors and
        /// cancellation, returns Success false with status 500 and the exception message, so a 500
        /// alone can't tell a server error from a local one.
        /// </summary>
        private async Task<ApiResponse<T>> ExecuteApiCallAsync<T>(
            HttpMethod method,
            string endpoint,
            string authToken,
            object? requestBody,
            string logMessage,
            string errorMessage,
            CancellationToken cancellationToken)
        {
            try
            {
                _logger.LogInformation(logMessage);

                // Disposing the request after the send also disposes any JSON content attached to
                // it.
                using var httpRequest = new HttpRequestMessage(method, endpoint);
                httpRequest.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authToken);

                // JsonContent serializes with web defaults (camelCase names) and sets an
                // application/json content type; null bodies, as on the GET calls, send no
                // content.
                if (requestBody != null)
                    httpRequest.Content = JsonContent.Create(requestBody);

                // A timeout from the configured TimeoutSeconds, a network failure or a cancelled
                // token all throw here and end in the catch block rather than propagating.
                using var response = await _httpClient.SendAsync(httpRequest, cancellationToken);
                // The body is read before checking the status so that a failure reply's text can
                // be returned as ErrorMessage.
                var content = await response.Content.ReadAsStringAsync(cancellationToken);

                if (response.IsSuccessStatusCode)
                {
                    // JsonSerializerOptions.Web matches property names case-insensitively. An
                    // empty or malformed body on a 2xx reply throws JsonException, which the catch
                    // turns into Success false with status 500.
                    var result = JsonSerializer.Deserialize<T>(content, JsonSerializerOptions.Web);
                    _logger.LogDebug("API call successful. Status: {StatusCode}", response.StatusCode);

                    return new ApiResponse<T>
                    {
                        Success = true,
                        Data = result,
                        StatusCode = (int)response.StatusCode
                    };
                }
                else
                {
                    // The raw reply body is logged at warning level and returned unchanged as
                    // ErrorMessage.
                    _logger.LogWarning("API call failed. Status: {StatusCode}, Content: {Content}",
                        response.StatusCode, content);

                    return new ApiResponse<T>
                    {
                        Success = false,
                        ErrorMessage = content ?? "",
                        StatusCode = (int)response.StatusCode
                    };
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, errorMessage);

                return new ApiResponse<T>
                {
                    Success = false,
                ErrorMessage = ex.Message,
                    StatusCode = 500
                };
            }
        }
    }
}
