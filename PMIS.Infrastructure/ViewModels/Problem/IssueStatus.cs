/*
 * Lookup entry for an issue status with ID and Name, plus a RaiseDate that defaults to
 * DateTime.MinValue when unset.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.Problem
{
    public class IssueStatus
    {
        #region Properties

        public int ID { get; set; }

        public string Name { get; set; }

        public DateTime RaiseDate { get; set; }

        #endregion Properties
    }
}
