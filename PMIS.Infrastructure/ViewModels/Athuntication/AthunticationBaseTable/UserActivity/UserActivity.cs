/*
 * Records one user activity entry. gDate holds a DateTime while sDate and sTime are separate
 * strings, and isSuccess falls back to false.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.UserActivity
{
    public class UserActivity
    {
        public string Description { get; set; }
        public string IPAddress { get; set; }
        public DateTime gDate { get; set; }
        public string sDate { get; set; }
        public string sTime { get; set; }
        public bool isSuccess { get; set; }
    }
}
