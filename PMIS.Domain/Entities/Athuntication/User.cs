/*
 * Entity Framework entity for the Auth.Users table. It holds a login account's identity,
 * credentials, contact fields and status flags, along with its links to projects, roles,
 * operations, software and the project records tied to the user. The constructor gives every
 * collection navigation an empty HashSet, so code can add related rows to a new, unsaved User
 * without null checks. The scalar UserTypeID pairs with the UserType navigation as its foreign key
 * by naming convention.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using PMIS.Domain.Entities.Gallery;
using PMIS.Domain.Entities.Problem;
using PMIS.Domain.Entities.ProjectInfo;
using PMIS.Domain.Entities.WeeklyReport;

namespace PMIS.Domain.Entities.Athuntication
{
  [Table("Users", Schema = "Auth")]
  public class User
  {
    public User()
    {
      this.ProjectPictures = new HashSet<ProjectPicture>();
      this.UserProjects = new HashSet<UserProject>();
      this.ProjectReplans = new HashSet<ProjectReplan>();
      this.WR_Approveds = new HashSet<WR_Approved>();
      this.Issues = new HashSet<Issue>();
      this.SolutionHistories = new HashSet<SolutionHistory>();
      this.ProjectProgressImagess = new HashSet<ProjectProgressImages>();
      this.UserOperations = new HashSet<UserOperation>();
      this.UserRoles = new HashSet<UserRole>();
      this.UserSoftwares = new HashSet<UserSoftware>();


    }

    /// <summary>
    /// ID is an identity key that the database assigns on insert, so a new User reads 0 until it is
    /// saved. Nothing here assigns GUID, so callers must set it themselves.
    /// </summary>
    [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
    [Key]
    public int ID { get; set; }
    [Column("GUID")]
    public Guid GUID { get; set; }
    /// <summary>
    /// UserID, Name, Family and Password are Required and capped at 50 characters. Validation
    /// rejects null, empty or longer values, and the columns are sized to match.
    /// </summary>
    [Required]
    [StringLength(50)]
    public string UserID { get; set; }
    [Required]
    [StringLength(50)]
    public string Name { get; set; }
    [Required]
    [StringLength(50)]
    public string Family { get; set; }
    [StringLength(100)]
    public string Email { get; set; }
    [StringLength(50)]
    public string Phone { get; set; }
    [StringLength(20)]
    public string Mobile { get; set; }
    [Required]
    [StringLength(50)]
    public string Password { get; set; }
    /// <summary>
    /// isActive and PasswordExpire are plain bools, so both start false on a new instance until
    /// they are set.
    /// </summary>
    public bool isActive { get; set; }
    public int UserTypeID { get; set; }
    public bool PasswordExpire { get; set; }

    /// <summary>
    /// This is the navigation for UserTypeID. Because it is virtual, EF can substitute a
    /// lazy-loading proxy.
    /// </summary>
    public virtual PMIS.Domain.Entities.Athuntication.AthunticationBaseTable.UserType UserType { get; set; }
    public virtual ICollection<ProjectPicture> ProjectPictures { get; set; }
    public virtual ICollection<ProjectReplan> ProjectReplans { get; set; }
    public virtual ICollection<WR_Approved> WR_Approveds { get; set; }
    public virtual ICollection<Issue> Issues { get; set; }
    public virtual ICollection<SolutionHistory> SolutionHistories { get; set; }
    public virtual ICollection<ProjectProgressImages> ProjectProgressImagess { get; set; }

    /// <summary>
    /// These are the join rows that link this user to projects, operations, roles and software,
    /// each carrying its own scope columns.
    /// </summary>
    public virtual ICollection<UserProject> UserProjects { get; set; }
    public virtual ICollection<UserOperation> UserOperations { get; set; }
    public virtual ICollection<UserRole> UserRoles { get; set; }
    public virtual ICollection<UserSoftware> UserSoftwares { get; set; }

  }
}
