/*
 * Fields shared by every content item: identifiers, type, text, tags, priority, product, a start
 * and end date kept as strings, and thumbnails keyed by string.
 */
using System.Collections.Generic;
using IXSARIA;

namespace IXSARIA
{
    public class ContentItemData
    {
        public int id;
        public string contentType;
        public int contentTypeId;
        public string title;
        public string subtitle;
        public string description;
        public string tags;
        public int priority;
        public int productId;
        public string product;
        public string startDate;
        public string endDate;
        public Dictionary<string, string> thumbnails;
    }
}
