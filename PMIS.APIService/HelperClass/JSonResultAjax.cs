/*
 * Generic JSON reply envelopes: one pairs a payload with a total count, such as a page of rows and
 * the unpaged row count, and the other holds the payload alone.
 */
namespace PMIS.APIService.HelperClass
{
    public class JSonResultAjax<T1, T2>
    {
        public JSonResultAjax(T1 data, T2 totalCount)
        {
            Data = data;
            TotalCount = totalCount;
        }

        public T1 Data { get; set; }
        public T2 TotalCount { get; set; }
    }

    public class JSonResultAjax<T1>
    {
        public JSonResultAjax(T1 data)
        {
            Data = data;
        }

        public T1 Data { get; set; }
    }
}
