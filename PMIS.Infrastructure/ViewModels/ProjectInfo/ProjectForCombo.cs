/*
 * Minimal project item for a selection list: a nullable GUID key and a display Name.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.ProjectInfo
{
    public class ProjectForCombo
    {
        public Guid? GUID { get; set; }

        public string Name { get; set; }
    }
}
