using UnityEngine;
using System;
using Framework;
using IXSARIA;
using GridBasedRunner;

namespace IXSARIA
{
    /// <summary>
    /// Gallery entry for one video; path is shown read-only in the inspector.
    /// </summary>
    [Serializable]
    [CreateAssetMenu]
    public class VideoSampleData : ScriptableObject
    {
        public string title;
        /// <summary>
        /// The texture to display on the video in the gallery.
        /// </summary>
        public Texture thumbnail;

        public string desc;

        [ReadOnly]
        [SerializeField]
        public string path;
    }
}
