/*
 * Carries login credentials plus the integer SoftwareID the login is for.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.User
{
    public class Login
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public int SoftwareID { get; set; }
    }
}
