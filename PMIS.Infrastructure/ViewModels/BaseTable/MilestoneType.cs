/*
 * Holds a milestone type under its category and subcategory, each given as ID plus name. Beside
 * the int ID it has a nullable GUID, two name fields, an evidence note string and a non-nullable
 * disabled flag.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.BaseTable
{
    public class MilestoneType
    {
        public int ID { get; set; }
        public Guid? GUID { get; set; }
        public int MilestoneCategoryID { get; set; }
        public string MilestoneCategoryName { get; set; }
        public int MilestoneSubCategoryID { get; set; }
        public string MilestoneSubCategoryName { get; set; }
        public string Name { get; set; }
        public string MilestoneTypeEnglishName { get; set; }
        public string MilestoneEvidenceNote { get; set; }
        public bool MilestoneTypeDisabled { get; set; }
    }
}
