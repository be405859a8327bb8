/*
 * Maps MilestoneSubCategory, the middle level of the milestone hierarchy. Each row belongs to one
 * MilestoneCategory and groups MilestoneType rows, which the constructor starts empty.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.BaseTable
{
    [Table("MilestoneSubCategory")]
    public class MilestoneSubCategory
    {
        public MilestoneSubCategory()
        {
            MilestoneTypes = new HashSet<MilestoneType>();
        }


        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("MilestoneSubCategoryID")]
        public int ID { get; set; }
        /// <summary>
        /// Non-nullable foreign key, so every subcategory must belong to a category.
        /// </summary>
        public int MilestoneCategoryID { get; set; }
        [StringLength(250)]
        [Column("MilestoneSubCategoryName")]
        public string Name { get; set; }
        /// <summary>
        /// The column name is spelled exactly as the attribute gives it and differs from the
        /// property name. Changing that string breaks the mapping to the existing column.
        /// </summary>
        [Column("MilestoneSunCategoryDisabled")]
        public bool MilestoneSubCategoryDisabled { get; set; }

        public virtual MilestoneCategory MilestoneCategory { get; set; }
        public virtual ICollection<MilestoneType> MilestoneTypes { get; set; }
    }
}
