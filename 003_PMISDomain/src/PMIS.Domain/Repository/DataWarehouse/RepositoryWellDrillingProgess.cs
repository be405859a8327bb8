using Microsoft.EntityFrameworkCore;
using PMIS.Domain.Entities.Drill;
using PMIS.Domain.Entities.DrillBase;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Infrastructure;
using PMIS.Infrastructure.ViewModels.DataWarehouse;
using System;

namespace PMIS.Domain.Repository.DataWarehouse
{
    public class RepositoryWellDrillingProgess : IRepositoryWellDrillingProgess
    {

        protected readonly PMISDBContext Context;
        public RepositoryWellDrillingProgess(PMISDBContext context)
        {
            Context = context;
        }

        public string InsertWellDrillingActualProgress(Guid ProjectGUID,int ProjectReportID,Guid UserGUID)
        {
            return "";
        }
    }

    public class TempDrillActual
    {
        public int ID { get; set; }
        public int WellID { get; set; }
        public int ReportNO { get; set; }
        public int ProjectReportID { get; set; }
        public decimal DrilledDepth { get; set; }
        public decimal NTPValue { get; set; }
        public int UserTypeVersion { get; set; }
    }
}
