/*
 * Returns a permission check result; HasPermision falls back to false and ErrorMessage to null.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication
{
    public class PermisionResult
    {
        public bool HasPermision { get; set; }
        public string ErrorMessage { get; set; }
    }
}
