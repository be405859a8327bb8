/*
 * Enums for the section a comment belongs to and whether the comment has been seen.
 */
namespace PMIS.Infrastructure.ViewModels.WeeklyReport
{
    public enum CommentSectionStatus
    {
        WR_WP = 1,
        WBS = 2
    }

    public enum CommentSeenStatus
    {
        NotSeen = 0,
        Seen = 1
    }
}
