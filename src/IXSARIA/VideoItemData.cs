/*
 * Content item extended with a video source and video id.
 */
using IXSARIA;
using UnityEngine;

namespace IXSARIA
{
    public class VideoItemData : ContentItemData
    {
        public string src;
        public string videoId;
    }
}
