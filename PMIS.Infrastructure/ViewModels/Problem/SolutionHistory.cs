/*
 * Records one entry in a solution's history for a report number, with its status, user, completion
 * date and a description.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.Problem
{
    public partial class SolutionHistory
    {
        public int ID { get; set; }
        public Guid? GUID { get; set; }
        public Guid SolutionGUID { get; set; }
        public int ReportNO { get; set; }
        public string EffectiveReportShamsiDate { get; set; }
        public int SolutionStatusID { get; set; }
        public string SolutionStatusName { get; set; }
        public Guid UserGUID { get; set; }
        public string UserName { get; set; }
        public string UserTypeName { get; set; }
        /// <summary>
        /// Non-nullable, so an unset completion date is DateTime.MinValue; its string form is kept
        /// in a separate field.
        /// </summary>
        public DateTime CompletionDate { get; set; }
        public string CompletionShamsiDate { get; set; }
        public bool isForecast { get; set; }
        public string Description { get; set; }
    }
}
