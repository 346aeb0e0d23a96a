/*
 * Base of the content payloads, holding type, product, tags, date range and language as strings.
 */
namespace IXSARIA
{
    public class ContentData
    {
        public string contentType;

        public string product;

        public string tags;

        public string startDate;

        public string endDate;

        public string language; //fr or en
    }
}
