/*
 * Exposes software forms as an IQueryable of view models, so filters and ordering added by callers
 * compose before execution.
 */
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareForm;
using System.Linq;

namespace PMIS.Domain.Repository.Athuntication.AthunticationBaseTable.SoftwareForm
{
    public interface IRepositorySoftwareForm
    {
        IQueryable<Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareForm.SoftwareForm> GetAll();
    }
}
