using System;
using UnityEngine;

namespace GridBasedRunner
{
    [Serializable]
    public class SplineCoordinate : MonoBehaviour
    {
        public Pattern pattern;
        public int Distance, Binormal, Height;

        public IntVector3 IntVector3
        {
            get
            {
                // The order is reordered: Binormal goes first, Distance second and Height third.
                return new IntVector3(Binormal, Distance, Height);
            }
        }
    }
}
