/*
 * Binds grid options from HTTP request headers rather than the query string. Each property reads
 * the header named in its FromHeader attribute, and a missing int header leaves 0.
 */
using Microsoft.AspNetCore.Mvc;

namespace PMIS.APIService.HelperClass
{
    public class HeaderHelper
    {
        [FromHeader(Name = "filter")]
        public string filter { get; set; }

        [FromHeader(Name = "pageSize")]
        public int pageSize { get; set; }

        [FromHeader(Name = "TakeIndex")]
        public int TakeIndex { get; set; }

        [FromHeader(Name = "sortColumnName")]
        public string sortColumnName { get; set; }

        [FromHeader(Name = "sortOrder")]
        public string sortOrder { get; set; }
    }
}
