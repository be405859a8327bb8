/*
 * Carries an error as a numeric code paired with its message text.
 */
namespace PMIS.Infrastructure.ViewModels
{
    public class ErrorMessage
    {
        public int Code { get; set; }
        public string Message { get; set; }
    }
}
