/*
 * Holds a grid position on a spline as Distance, Binormal and Height together with a Pattern, and
 * exposes the three values packed into an IntVector3.
 */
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
                // Grid order: lane (Binormal), height, distance.
                return new IntVector3(Binormal, Height, Distance);
            }
        }
    }
}
