/*
 * Describes a rig with its type and owner, each as both an ID and a name; HorsePower is a string,
 * not a number.
 */
namespace PMIS.Infrastructure.ViewModels.DrillBase
{
    public partial class Rig
    {
        public int ID { set; get; }
        public int RigTypeID { set; get; }
        public string RigTypeName { set; get; }
        public int RigOwnerID { set; get; }
        public string RigOwnerName { set; get; }
        public string Name { set; get; }
        public string HorsePower { set; get; }
    }
}
