/*
 * Maps base.Company, a company tied to one user type and linked to issues, solutions and project
 * memberships. It is also linked to projects in three separate roles. The constructor starts every
 * collection empty, so a new company can be filled before saving.
 */
using PMIS.Domain.Entities.Athuntication.AthunticationBaseTable;
using PMIS.Domain.Entities.ProjectInfo;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PMIS.Domain.Entities.BaseTable
{
    [Table("Company", Schema = "base")]
    public class Company
    {

        public Company()
        {
            Issues = new HashSet<Problem.Issue>();
            Solutions = new HashSet<Problem.Solution>();
            ProjectCompanies = new HashSet<ProjectCompany>();
            ClientCompanies = new HashSet<Project>();
            ContractorCompanies = new HashSet<Project>();
            ManagmentContractorCompanies = new HashSet<Project>();
        }

        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        [Key]
        public int ID { get; set; }
        /// <summary>
        /// Foreign key for the UserType navigation below, paired by the ID-suffix naming
        /// convention. It is a non-nullable int, so every company needs a user type.
        /// </summary>
        public int UserTypeID { get; set; }
        [Required]
        [StringLength(50)]
        public string Name { get; set; }
        public string Abbreviation { get; set; }
        public bool isDisable { get; set; }
        public virtual UserType UserType { get; set; }
        public virtual ICollection<Problem.Issue> Issues { get; set; }
        public virtual ICollection<Problem.Solution> Solutions { get; set; }
        public virtual ICollection<ProjectCompany> ProjectCompanies { get; set; }
        /// <summary>
        /// Project holds three references to Company, so each of these collections names the
        /// Project navigation it mirrors. Without that, the mapper could not tell the three roles
        /// apart.
        /// </summary>
        [InverseProperty("ClientCompany")]
        public virtual ICollection<Project> ClientCompanies { get; set; }
        [InverseProperty("ContractorCompany")]
        public virtual ICollection<Project> ContractorCompanies { get; set; }
        [InverseProperty("ManagmentContractorCompany")]
        public virtual ICollection<Project> ManagmentContractorCompanies { get; set; }
    }
}
