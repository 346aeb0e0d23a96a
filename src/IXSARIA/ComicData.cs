/*
 * Content payload whose items are comic entries carrying a comic URL.
 */
using System.Collections.Generic;

namespace IXSARIA
{
    public class ComicData : ContentData
    {
        public List<ComicItemData> items;
    }
}
