/*
 * Content payload whose items are news entries.
 */
using System.Collections.Generic;

namespace IXSARIA
{
    public class NewsData : ContentData
    {
        public List<NewsItemData> items;


    }
}
