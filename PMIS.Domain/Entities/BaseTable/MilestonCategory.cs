/*
 * Maps the MilestoneCategory table, the top of a category, subcategory and type hierarchy. Each
 * category owns its subcategories, which the constructor starts empty.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.BaseTable
{
    [Table("MilestoneCategory")]
    public class MilestoneCategory
    {
        public MilestoneCategory()
        {
            MilestoneSubCategories = new HashSet<MilestoneSubCategory>();
        }
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("MilestoneCategoryID")]
        public int ID { get; set; }
        [StringLength(150)]
        [Column("MilestoneCategoryName")]
        public string Name { get; set; }
        /// <summary>
        /// Plain bool, so the column is not nullable and a new category starts as false.
        /// </summary>
        public bool MilestoneDisabled { get; set; }
        public virtual ICollection<MilestoneSubCategory> MilestoneSubCategories { get; set; }
    }
}
