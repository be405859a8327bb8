/*
 * One baseline of a work package: its number, price, and start and finish, each date held as a
 * nullable DateTime plus a separate string. Every value-type field except ID and WorkPackageGUID
 * is nullable.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class WorkPackageBaseline
    {
        #region Properties

        public int ID { get; set; }

        public Guid WorkPackageGUID { get; set; }

        public int? WpBaselineNo { get; set; }

        public decimal? WpPrice { get; set; }

        public DateTime? WpBaselineStart { get; set; }

        public string WpBaselineShamsiStart { get; set; }

        public DateTime? WpBaselineFinish { get; set; }


        public string WpBaselineShamsiFinish { get; set; }


        #endregion Properties
    }
}
