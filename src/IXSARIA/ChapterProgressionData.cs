/*
 * Holds one chapter's ID, completion and lock flags, and the progression data of its missions.
 */
using UnityEngine;
using Framework;
using System.Collections.Generic;

namespace IXSARIA
{
    public class ChapterProgressionData
    {
        public string ID;
        public bool IsComplete;
        public bool IsLocked;
        public List<MissionProgressionData> missions = new List<MissionProgressionData>();
       
    }
}
