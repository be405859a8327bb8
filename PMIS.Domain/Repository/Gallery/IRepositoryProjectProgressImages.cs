/*
 * Reads project progress images, either for a project, weekly report and user, or singly by GUID.
 */
using PMIS.Infrastructure.ViewModels.Gallery;
using System;
using System.Linq;

namespace PMIS.Domain.Repository.Gallery
{
    public interface IRepositoryProjectProgressImages
    {
        /// <summary>
        /// Both calls need a URL string as well as the keys, so callers must supply it even when
        /// they fetch one item.
        /// </summary>
        IQueryable<ProjectProgressImages> GetAll(Guid ProjectGUID, Guid WeeklyReportGUID, Guid UserGUID, string URL);
        ProjectProgressImages GetItem(Guid GUID, string URL);
    }
}
