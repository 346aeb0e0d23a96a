/*
 * Carries either a video URL or an id for VideoPlayer; the constructor fills only the field that
 * isUrl selects, leaving the other empty.
 */
using UnityEngine;
using Framework.UI;

namespace IXSARIA
{
    public class VideoPlayerInfo : IViewInfo
    {
        public string url = string.Empty;
        public string id = string.Empty;
        public bool isUrl = true;

        public VideoPlayerInfo(string urlOrId, bool isUrl)
        {
            this.isUrl = isUrl;
            if (isUrl)
            {
                url = urlOrId;
            }
            else
            {
                id = urlOrId;
            }
        }
    }
}
