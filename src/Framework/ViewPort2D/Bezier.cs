/*
 * Data for one cubic Bézier segment: two endpoints, two control handles and the evaluation
 * formula. Each handle holds a reference to its endpoint and, whenever its Vector property is
 * assigned, records in HandleDiff the endpoint minus the handle position. recomputeDiff reassigns
 * both handles to refresh those differences after the endpoints have moved.
 */
using UnityEngine;
using System;
using gs = UnityEngine.Serialization.FormerlySerializedAsAttribute;
namespace Framework.ViewPort2D
{
	[Serializable]
	public class BezierHandle
	{
        [SerializeField]
		public Vector3 vector;     // if you rename the fields or the class, you need to expressly specify the field value
        [SerializeField]
		private BezierPoint PointBase;
        [SerializeField]
		public Vector3 HandleDiff;
        [SerializeField]
		public bool Selected;

        /// <summary>
        /// HandleDiff is measured from this endpoint.
        /// </summary>
        public BezierHandle(BezierPoint bezierPointBase)
        {
            PointBase = bezierPointBase;
        }
        public Vector3 Vector
        {
            get { return vector; }
            set
            {
                vector = value;
                HandleDiff = PointBase.Vector - vector;
            }
        }
	}
	[Serializable]
	public class BezierPoint
	{
        [SerializeField]
		public Vector3 Vector;
        [SerializeField]
		public bool Selected;
	}

	[Serializable]
	public class Bezier
	{
        [SerializeField]
		public BezierHandle hp0;
        [SerializeField]
		public BezierHandle hp1;
        [SerializeField]
        public BezierPoint p0 = new BezierPoint();
        [SerializeField]
		public BezierPoint p1 = new BezierPoint();
		public Bezier()
		{
			// Pairs hp0 with p0 and hp1 with p1, so each handle's difference is taken from its own
			// end of the segment.
			hp0 = new BezierHandle(p0);
            hp1 = new BezierHandle(p1);
		}
        public void recomputeDiff()
		{
            hp0.Vector = hp0.Vector; // apply setter
            hp1.Vector = hp1.Vector; // apply setter
		}
		/// <summary>
		/// Cubic Bernstein form: t = 0 returns p0, t = 1 returns p3, and t = 0.5 weights the four
		/// points 1/8, 3/8, 3/8, 1/8. The parameters shadow the p0 and p1 fields, so callers pass
		/// every position explicitly.
		/// </summary>
		public Vector3 BezierPoint (float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
		{
	        float u = 1 - t;
	        float tt = t * t;
	        float uu = u * u;
	        float uuu = uu * u;
	        float ttt = tt * t;

	        Vector3 p = uuu * p0; //first term
	        p += 3 * uu * t * p1; //second term
	        p += 3 * u * tt * p2; //third term
	        p += ttt * p3; //fourth term


	        return p;
	    }
	}
}
