/*
 * Maps the CriticalTaskType lookup table. Each type is referenced by weekly-report critical tasks,
 * held in WR_CriticalTasks, which the constructor starts empty.
 */
using PMIS.Domain.Entities.WeeklyReport;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.BaseTable
{
    [Table("CriticalTaskType")]
    public class CriticalTaskType
    {
        public CriticalTaskType()
        {
            WR_CriticalTasks = new HashSet<WR_CriticalTask>();
        }

        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        [Column("CriticalTaskTypeID")]
        public int ID { get; set; }
        [StringLength(50)]
        [Column("CriticalTaskTypeName")]
        public string Name { get; set; }
        /// <summary>
        /// Nullable flag, so a type can be enabled, disabled or unset. Code reading it must decide
        /// how to treat null.
        /// </summary>
        public bool? TaskDisabled { get; set; }



        public virtual ICollection<WR_CriticalTask> WR_CriticalTasks { get; set; }


    }
}
