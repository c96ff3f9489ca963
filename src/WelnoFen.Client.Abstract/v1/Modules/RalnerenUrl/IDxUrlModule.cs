/*
 * Create, read, update and delete operations for DxUrl records keyed by a string entity id, plus a
 * total count returned as a long.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WelnoFen.Data.Domain.Modules.RalnerenUrl;

namespace WelnoFen.Client.Abstract.v1.Modules.RalnerenUrl
{
    public interface IDxUrlModule
    {
        Task<long> GetTotalCountAsync(CancellationToken cancellationToken = default);

        Task<DxUrl> GetByIdAsync(string entityId, CancellationToken cancellationToken = default);

        /// <summary>
        /// The filter is optional and defaults to null, so callers may call this with no arguments.
        /// </summary>
        Task<List<DxUrl>> GetAsync(DxUrlSearchFilter filter = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Post returns the saved DxUrl, while PutSaveAsync takes the entity id separately and
        /// returns no value.
        /// </summary>
        Task<DxUrl> PostSaveAsync(DxUrl dxUrl, CancellationToken cancellationToken = default);

        Task PutSaveAsync(string entityId, DxUrl dxUrl, CancellationToken cancellationToken = default);

        Task DeleteAsync(string id, CancellationToken cancellationToken = default);
    }
}
