namespace Framework.Audio
{
    using UnityEngine;

    using System;


    /// <summary>
    /// Audio sub item.
    /// </summary>
    [Serializable]
    [AdvancedInspector]
    public class AudioSubItem
    {


        /// <summary>
        ///  Sub item type
        /// </summary>
        [Inspect]
        public AudioSubItemType subItemType;


        /// <summary>
        /// Gets or sets the probability.
        /// </summary>
        /// <value>
        /// The probability.
        /// </value>
        [Inspect]
        public float probability = 1.0f;


        /// <summary>
        ///  The item is clip?
        /// </summary>
        public bool IsClip()
        {
            // Drives which of the two reference fields the inspector shows, through the IsClip
            // conditions on audioItem and clip.
            return subItemType == AudioSubItemType.Clip;
        }


        /// <summary>
        ///  Gets the item.
        /// </summary>
        /// <value>
        ///  The item.
        /// </value>
        public AudioItem item { get; internal set; }


        /// <summary>
        /// Shown only when IsClip is false, so this is the sound played in place of a clip.
        /// </summary>
        [Inspect("IsClip", false)]
        public AudioItem audioItem;


        /// <summary>
        /// The clip.
        /// </summary>
        [Inspect("IsClip", true)]
        public AudioClip clip;
        

        /// <summary>
        ///  Volume of the item
        /// </summary>
        [Inspect]
        [RangeValue(0f, 1f)]
        public float volume = 1.0f;


        /// <summary>
        ///  Pitch shift
        /// </summary>
        [Inspect]
        public float pitchShift = 0.0f;


        /// <summary>
        ///  Extra pan 2D
        /// </summary>
        [Inspect]
        public float pan2D = 0.0f;


        /// <summary>
        ///  Delay before playing this item.
        /// </summary>
        [Inspect]
        public float delay = 0.0f;


        /// <summary>
        ///  Random pitch
        /// </summary>
        [Inspect]
        public float randomPitch = 0.0f;


        /// <summary>
        ///  Random volume
        /// </summary>
        [Inspect]
        public float randomVolume = 0.0f;

        /// <summary>
        ///  Random delay
        /// </summary>
        [Inspect]
        public float randomDelay = 0.0f;


        /// <summary>
        ///  Clip stop time
        /// </summary>
        [Inspect]
        public float clipStopTime;


        /// <summary>
        ///   Clip start time
        /// </summary>
        [Inspect]
        public float clipStartTime;

        // Extra fade time information
        [Inspect]
        public float fadeIn;

        [Inspect]
        public float fadeOut;


        /// <summary>
        ///   Start playing from a random location on the clip?
        /// </summary>
        [Inspect]
        public bool randomStartPosition;

        public override string ToString()
        {

            // Only the field matching subItemType is read; the other may still hold a leftover
            // value.
            if (subItemType == AudioSubItemType.Clip)
            {

                // A clip entry with no clip assigned still gets a readable label.
                if (clip != null) return "CLIP: " + clip.name;
                else return "CLIP: No Clip.";
            }
            else
            {

                if (audioItem != null) return "ITEM: " + audioItem.name;
                else return "ITEM: No Item.";
            }

        }

    }

}
