/*
 * Lists activity kinds as an enum nested in a class, with explicit values 1 to 6 so the stored
 * integers stay fixed if members are reordered.
 */
namespace PMIS.Infrastructure.ViewModels.Athuntication.AthunticationBaseTable.UserActivityType
{
    public class UserActivityType
    {
        public enum ActivityType
        {
            ورود_موفق = 1,
            ورود_ناموفق = 2,
            خروج_از_سیستم = 3,
            تعریف_دوره = 4,
            تایید_دوره = 5,
            عدم_تایید_دوره = 6
        }
    }
}
