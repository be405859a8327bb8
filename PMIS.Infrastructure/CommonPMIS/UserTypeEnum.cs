/*
 * User type IDs by name: administrator, executor, contractor and MC.
 */
namespace PMIS.CommonPMIS
{
    public enum UserTypeEnum
    {
        Admin = 1,
        Executor = 3,
        Contractor = 4,
        MC = 5
    }
}
