/*
 * Describes one user account with an int ID, a nullable GUID and a string UserID, plus name,
 * contact, type, password and token fields. The isActive and PasswordExpire flags are plain bools,
 * so both fall back to false when a source leaves them unset.
 */
using System;

namespace PMIS.Infrastructure.ViewModels.Athuntication.User
{
    public class User
    {
        public int ID { get; set; }
        public Guid? GUID { get; set; }
        public string UserID { get; set; }
        public string Name { get; set; }
        public string Family { get; set; }
        public int UserTypeID { get; set; }
        public string UserTypeName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Mobile { get; set; }
        public string Password { get; set; }
        public bool isActive { get; set; }
        public bool PasswordExpire { get; set; }
        public string token { get; set; }
    }
}
