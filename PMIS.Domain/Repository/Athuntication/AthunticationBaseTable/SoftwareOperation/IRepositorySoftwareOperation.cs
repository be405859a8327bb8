/*
 * Declares read access to software operations, either as an IQueryable of view models or as one
 * view model fetched by integer ID.
 */
using PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareOperation;
using System.Linq;

namespace PMIS.Domain.Repository.Athuntication.AthunticationBaseTable.SoftwareOperation
{
    public interface IRepositorySoftwareOperation
    {
        IQueryable<Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareOperation.SoftwareOperation> GetAll();

        Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.SoftwareOperation.SoftwareOperation Get(int ID);
    }
}
