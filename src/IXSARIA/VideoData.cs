/*
 * Content payload whose items are video entries.
 */
using System.Collections.Generic;

namespace IXSARIA
{
    public class VideoData : ContentData
    {
        public List<VideoItemData> items;
    }
}
