/*
 * Minimal work package item for a selection list: a nullable GUID and a display Name.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class WorkPackageForCombo
    {
        public Guid? GUID { get; set; }
        public string Name { get; set; }
    }
}
