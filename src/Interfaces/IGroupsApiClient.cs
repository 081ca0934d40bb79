using GalbeLor.RealTimeNotification.BaseModels.Common;
using GalbeLor.RealTimeNotification.BaseModels.Request;
using GalbeLor.RealTimeNotification.BaseModels.Response;

namespace GalbeLor.RealTimeNotification.Connect.Interfaces;

/// <summary>
/// Every method reports HTTP and transport failures through ApiResponse.Success and StatusCode, not
/// through exceptions. A status of 500 can mean a real server error or a failure on the client
/// side.
/// </summary>
public interface IGroupsApiClient
{
    /// <summary>
    /// Yeni bir grup oluşturur
    /// </summary>
    /// <param name="request">Oluşturulacak grup bilgileri</param>
    /// <param name="authToken">JWT Bearer Token</param>
    /// <param name="cancellationToken">İptal token'ı</param>
    /// <returns>Oluşturulan grubun ID'si</returns>
    Task<ApiResponse<BaseIdReturnModel>> CreateGroupAsync(
        CreateGroupRequestModel request, 
        string authToken, 
        CancellationToken cancellationToken = default);

    /// <summary>
    /// ID'ye göre grup bilgilerini getirir
    /// </summary>
    /// <param name="id">Grup ID'si</param>
    /// <param name="authToken">JWT Bearer Token</param>
    /// <param name="cancellationToken">İptal token'ı</param>
    /// <returns>Grup bilgileri</returns>
    Task<ApiResponse<GroupsInfoModel>> GetGroupByIdAsync(
        long id, 
        string authToken, 
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Grup ID'sine göre grup üyelerini getirir
    /// </summary>
    /// <param name="id">Grup ID'si</param>
    /// <param name="authToken">JWT Bearer Token</param>
    /// <param name="cancellationToken">İptal token'ı</param>
    /// <returns>Grup üyeleri listesi</returns>
    Task<ApiResponse<List<GroupMembersInfoModel>>> GetGroupMembersAsync(
        long id, 
        string authToken, 
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Grup bilgilerini günceller
    /// </summary>
    /// <param name="request">Güncellenecek grup bilgileri</param>
    /// <param name="authToken">JWT Bearer Token</param>
    /// <param name="cancellationToken">İptal token'ı</param>
    /// <returns>Güncellenen grubun ID'si</returns>
    Task<ApiResponse<BaseIdReturnModel>> UpdateGroupAsync(
        UpdateGroupRequestModel request, 
        string authToken, 
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Grup bilgilerini ve üyelerini birlikte günceller
    /// </summary>
    /// <param name="request">Güncellenecek grup ve üye bilgileri</param>
    /// <param name="authToken">JWT Bearer Token</param>
    /// <param name="cancellationToken">İptal token'ı</param>
    /// <returns>Güncellenen grubun ID'si</returns>
    Task<ApiResponse<BaseIdReturnModel>> UpdateGroupWithMembersAsync(
        UpdateGroupWithMembersRequestModel request, 
        string authToken, 
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Grubu siler
    /// </summary>
    /// <param name="id">Silinecek grubun ID'si</param>
    /// <param name="authToken">JWT Bearer Token</param>
    /// <param name="cancellationToken">İptal token'ı</param>
    /// <returns>Silinen grubun ID'si</returns>
    Task<ApiResponse<BaseIdReturnModel>> DeleteGroupAsync(
        long id, 
        string authToken, 
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gruba birden fazla kullanıcı ekler
    /// </summary>
    /// <param name="groupId">Grup ID'si</param>
    /// <param name="userList">Eklenecek kullanıcı listesi</param>
    /// <param name="authToken">JWT Bearer Token</param>
    /// <param name="cancellationToken">İptal token'ı</param>
    /// <returns>İşlem sonucu</returns>
    Task<ApiResponse<BaseIdReturnModel>> AddUsersToGroupAsync(
        long groupId, 
        List<CreateGroupUserListRequestModel> userList, 
        string authToken, 
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gruptan birden fazla kullanıcıyı çıkartır
    /// </summary>
    /// <param name="groupId">Grup ID'si</param>
    /// <param name="userList">Çıkartılacak kullanıcı listesi</param>
    /// <param name="authToken">JWT Bearer Token</param>
    /// <param name="cancellationToken">İptal token'ı</param>
    /// <returns>İşlem sonucu</returns>
    Task<ApiResponse<BaseIdReturnModel>> RemoveUsersFromGroupAsync(
        long groupId, 
        List<RemoveUserGroupRequestModel> userList, 
        string authToken, 
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Grup kodu ile gruptan kullanıcı çıkartır
    /// </summary>
    /// <param name="groupCode">Grup kodu</param>
    /// <param name="userList">Çıkartılacak kullanıcı listesi</param>
    /// <param name="authToken">JWT Bearer Token</param>
    /// <param name="cancellationToken">İptal token'ı</param>
    /// <returns>İşlem sonucu</returns>
    Task<ApiResponse<BaseIdReturnModel>> RemoveUsersFromGroupByCodeAsync(
        string groupCode, 
        List<RemoveUserGroupRequestModel> userList, 
        string authToken, 
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Grup kodu ile gruba kullanıcı ekler
    /// </summary>
    /// <param name="groupCode">Grup kodu</param>
    /// <param name="userList">Eklenecek kullanıcı listesi</param>
    /// <param name="authToken">JWT Bearer Token</param>
    /// <param name="cancellationToken">İptal token'ı</param>
    /// <returns>İşlem sonucu</returns>
    Task<ApiResponse<BaseIdReturnModel>> AddUsersToGroupByCodeAsync(
        string groupCode, 
        List<CreateGroupUserListRequestModel> userList, 
        string authToken, 
        CancellationToken cancellationToken = default);
}
