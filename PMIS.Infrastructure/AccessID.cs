/*
 * Permission IDs by name for creating, editing and deleting manuals.
 */
namespace PMIS.Infrastructure
{
    public enum AccessID
    {
        CreateManual = 18,
        EditManual = 19,
        DeleteManual = 20
    }
}
