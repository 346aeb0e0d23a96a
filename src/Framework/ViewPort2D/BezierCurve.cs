/*
 * ScriptableObject asset holding a chain of Bezier segments and turning them into sampled point
 * lists for drawing. The constructor seeds two default segments. Points samples each segment in
 * list order, and PointsClosed does the same and then appends the first segment's samples again.
 * Both getters refill one shared private buffer and return an array copy of it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using gs = UnityEngine.Serialization.FormerlySerializedAsAttribute;


namespace Framework.ViewPort2D
{
	[Serializable]
    [CreateAssetMenu(fileName = "BezierCurve", menuName = "Shapes/BezierCurve", order = 1)]
    public class BezierCurve : ScriptableObject, View2dDragable, View2dDrawable, View2dSelectable
	{
        [SerializeField]
        public bool ShowDirection;
        [SerializeField]
		public bool Closed;

		private bool AltDown;
		private bool ShiftDown;
        [SerializeField]
        public bool drawHandles = true;

        [SerializeField]
		public List<Bezier> BezierList = new List<Bezier>();
        [SerializeField]
		public int Resolution = 16;
        
		
		List<Vector3> pointsList = new List<Vector3>();

        #region construct
		
        public BezierCurve()
		{
			if (BezierList.Count > 0)
			{
				return;
			}
			Resolution = 16;
			// Segment 0 runs from (0,-10,0) through handles (10,-10,0) and (10,-20,0) to
			// (0,-20,0); segment 1 repeats the shape bulging left, from (0,-20,0) to (0,-30,0).
			Bezier bp0 = new Bezier();
			bp0.p0.Vector = Vector3.down*10;
			bp0.hp0.Vector = bp0.p0.Vector+Vector3.right*10;
			bp0.hp1.Vector = bp0.hp0.Vector+Vector3.down*10;
			bp0.p1.Vector = bp0.hp1.Vector+Vector3.left*10;
			BezierList.Add(bp0);

			Bezier bp1 = new Bezier();
			bp1.p0.Vector = Vector3.down*20;
			bp1.hp0.Vector = bp1.p0.Vector+Vector3.left*10;;
			bp1.hp1.Vector = bp1.hp0.Vector+Vector3.down*10;
			bp1.p1.Vector = bp1.hp1.Vector+Vector3.right*10;
			BezierList.Add(bp1);
			// hp1 was assigned before p1, so its difference was taken against p1's initial zero
			// vector; recomputing now gives (-10,0,0) for bp0's handles and (10,0,0) for bp1's.
			bp0.recomputeDiff();
			bp1.recomputeDiff();
		}
        #endregion






            /// <summary>
            /// Reads BezierList[0], so it needs at least one segment and throws on an empty list;
            /// with Resolution 16 and two segments it returns 48 points.
            /// </summary>
            public Vector3[] PointsClosed
			{
			get
			{
				pointsList.Clear();
				for (int i = 0; i < BezierList.Count; i++)
				{
					Vector3 p0 = BezierList[i].p0.Vector;
					Vector3 p1 = BezierList[i].hp0.Vector;
					Vector3 p2 = BezierList[i].hp1.Vector;
					Vector3 p3 = BezierList[i].p1.Vector;
					// Each handle's z is replaced by its own endpoint's z, so a handle's stored
					// depth never bends the curve.
					p1.z = p0.z;
					p2.z = p3.z;

					for (int j = 0; j < Resolution; j++)
					{
						// For Resolution 16, t runs 0, 1/16 up to 15/16; t = 1 is never sampled,
						// so each segment adds its start point but not its end point.
						float t = (float)j / (float)Resolution;
						Vector3 p = BezierList[i].BezierPoint(t, p0, p1, p2, p3);
						pointsList.Add(p);
					}

				}
				Vector3 bp0 = BezierList[0].p0.Vector;
				Vector3 bp1 = BezierList[0].hp0.Vector;
				Vector3 bp2 = BezierList[0].hp1.Vector;
				Vector3 bp3 = BezierList[0].p1.Vector;
				bp1.z = bp0.z;
				bp2.z = bp3.z;

				for (int j = 0; j < Resolution; j++)
				{
					float t = (float)j / (float)Resolution;
					Vector3 p = BezierList[0].BezierPoint(t, bp0, bp1, bp2, bp3);
					pointsList.Add(p);
				}


				return pointsList.ToArray();
			}
		}









        /// <summary>
        /// Two default segments at Resolution 16 give 32 points; an empty list gives an empty
        /// array.
        /// </summary>
        public Vector3[] Points
        {
            get{

				pointsList.Clear();
				for (int i = 0; i < BezierList.Count; i++)
				{
					Vector3 p0 = BezierList[i].p0.Vector;
					Vector3 p1 = BezierList[i].hp0.Vector;
					Vector3 p2 = BezierList[i].hp1.Vector;
					Vector3 p3 = BezierList[i].p1.Vector;
					p1.z = p0.z;
					p2.z = p3.z;
					for (int j = 0; j < Resolution; j++)
					{
						float t = (float)j / (float)Resolution;
						Vector3 p = BezierList[i].BezierPoint(t, p0, p1, p2, p3);
						pointsList.Add(p);
					}
				}
				return pointsList.ToArray();
			}
        }
	}
}
