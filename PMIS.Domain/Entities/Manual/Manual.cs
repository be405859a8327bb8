/*
 * EF Core entity for table Manual: a document entry with a GUID, name, description, a date kept as
 * text, an optional type ID, the stored file name and path, and a nullable disabled flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.Manual
{
    [Table("Manual")]
    public class Manual
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public string Name { get; set; }
        public string ManualDescription { get; set; }
        public string ManualDate { get; set; }
        public int? ManualTypeID { get; set; }
        public string ManualFileName { get; set; }
        public string ManualFilePath { get; set; }
        public bool? ManualDisabled { get; set; }
    }
}
