/*
 * An edit-mode tool that lays pattern pieces out on a Spline and draws the editing grid. While not
 * playing, each Update moves every child of PatternRoot that has a SplineCoordinate into its cell:
 * Distance picks the row along the spline, and Height and Binormal pick the cell across it.
 * OnRenderObject uses GL immediate mode to draw the cross-section grid at row CursorZ, a line
 * across each row and a translucent quad on the cursor cell. It also stores that cell's centre and
 * frame in public fields. In play mode the component removes itself.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;
using Framework.Pathing;
using Framework.Serialization.JSon;

namespace GridBasedRunner {
[ExecuteInEditMode]
public class SplinePatternEditor : MonoBehaviour {

	public Spline spline;
	[ContextMenuItem ("CreatePatternPrefab", "CreatePatternPrefab")] 
	public Transform PatternRoot;
	public int CursorZ;
	public int CursorX;
	public int CursorY;
	public Pattern Pattern;
	
	public List<GameObject> Prefabs = new List<GameObject>();
	public static Material lineMaterial;

	//Debug
	public Vector3 _3dCursor;
	public Quaternion _3dCursorRotation;
	
	//Utilities
	public Vector3 CameraPivot;
	public List<int> SelectedRows;

	void Start () {
		// Falls back to a Spline on the same GameObject when none is assigned.
		if (spline == null) {
			spline = GetComponent<Spline>();
		}
	}
    void Update() {
		if (!Application.isPlaying) {
			PlaceSplineCoordinates();
		}
		else {
			// The component destroys itself in play mode, so it does work only in the editor.
			Destroy(this);
		}
	}


	//Place pattern
	public void PlaceSplineCoordinates ()
	{
		if (PatternRoot == null) {
			return;
		}
		if (Pattern == null) {
			return;
		}
		for (int i = 0; i < PatternRoot.childCount; i++) {
			var current = PatternRoot.GetChild(i);
			var coordinate = current.GetComponent<SplineCoordinate>();
			if (coordinate == null) {
				continue;
			}
			// Distance is counted in rows; multiplying by GridSizeDepth turns it into a distance
			// along the spline.
			Vector3 newPos = spline.GetPosition(coordinate.Distance * Pattern.GridSizeDepth);
			Quaternion newRot = spline.GetOrientation(coordinate.Distance * Pattern.GridSizeDepth);
			Vector3 currentTan = spline.GetTangeant(coordinate.Distance * Pattern.GridSizeDepth);
			Matrix4x4 newMat = Matrix4x4.TRS(newPos, newRot, Vector3.one);
			Vector3 newRight = new Vector3(newMat.m00, newMat.m10, newMat.m20);
			
			Vector3 newNormal = newRight.normalized;
			Vector3 newUp = Vector3.Cross(currentTan, newRight).normalized;
			Vector3 newForward = currentTan.normalized;
			
			// Rebuilds normal and forward from up so the three axes are orthogonal even when the
			// spline's right axis is not perpendicular to the tangent.
			newNormal = Vector3.Cross(newUp, newForward).normalized;
			newForward = Vector3.Cross(newNormal, newUp).normalized;

			// Binormal counts from the left edge, so subtracting Width/2 centres the pattern on
			// the spline. For example, Width 4, Binormal 1 and GridSizeWidth 2 give an offset of
			// -2 along normal.
			current.position = newPos + coordinate.Height * newUp * Pattern.GridSizeHeight + (coordinate.Binormal - Pattern.Width/2) * newNormal * Pattern.GridSizeWidth;
			current.rotation = Quaternion.LookRotation(newForward, newUp);
		}
	}

	/// <summary>
	/// Built once and shared by all instances. HideAndDontSave keeps it out of saved scenes, and
	/// alpha blending with culling and depth writes off makes the overlay translucent and visible
	/// from both sides.
	/// </summary>
	static void CreateLineMaterial() {
    	if (lineMaterial) {
    		return;
    	}
    	Shader shader = Shader.Find("Unlit/OverlayLinesEditor");
    	lineMaterial = new Material( shader );
    	lineMaterial.renderQueue = 9999;
    	lineMaterial.hideFlags = HideFlags.HideAndDontSave;
    	lineMaterial.SetInt( "_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha );
    	lineMaterial.SetInt( "_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha );
    	lineMaterial.SetInt( "_Cull", (int)UnityEngine.Rendering.CullMode.Off );
    	lineMaterial.SetInt( "_ZWrite", 0 );
	}


	//Use old immediate mode to render a grid
	public void OnRenderObject() {
		if (Pattern == null) {
			return;
		}
		CreateLineMaterial();
		lineMaterial.SetPass (0);
		GL.PushMatrix();
		GL.Begin (GL.LINES);
        
		Vector3 pos = spline.GetPosition(CursorZ * Pattern.GridSizeDepth);
		Quaternion rot = spline.GetOrientation(CursorZ * Pattern.GridSizeDepth);

		Matrix4x4 mat = Matrix4x4.TRS(pos, rot, Vector3.one);
		Vector3 currentTan = spline.GetTangeant(CursorZ * Pattern.GridSizeDepth);

		Vector3 right = new Vector3(mat.m00, mat.m10, mat.m20);
		
		Vector3 normal = right.normalized;
		Vector3 up = Vector3.Cross(currentTan, right).normalized;
		Vector3 forward = currentTan.normalized;
		
		normal = Vector3.Cross(up, forward).normalized;
		forward = Vector3.Cross(normal, up).normalized;
		
		// Clears depth but not colour, so the grid draws on top of the scene geometry already
		// rendered.
		GL.Clear(true, false, Color.cyan);

		_3dCursorRotation = Quaternion.LookRotation(forward, up);
		GL.Color( new Color(1, 1, 0, 0.8F) );
 		// Draws Height + 1 lines, one per cell boundary, each spanning Width * GridSizeWidth
 		// centred on the spline.
 		for (int i = 0; i < Pattern.Height + 1; i++) {
 			Vector3 startLinePosition = pos;
 			startLinePosition += up * i * Pattern.GridSizeHeight;
 			startLinePosition -= (normal * Pattern.Width * Pattern.GridSizeWidth/2);
 			GL.Vertex3(startLinePosition.x, startLinePosition.y, startLinePosition.z);
 			startLinePosition += normal * Pattern.Width * 2 * Pattern.GridSizeWidth / 2;
 			GL.Vertex3(startLinePosition.x, startLinePosition.y, startLinePosition.z);
 		}
 		for (int i = 0; i < Pattern.Width + 1; i++) {
 			Vector3 startLinePosition = pos - Pattern.Width * Pattern.GridSizeWidth * normal / 2;
 			startLinePosition += i * normal * Pattern.GridSizeWidth;
 			GL.Vertex3(startLinePosition.x, startLinePosition.y, startLinePosition.z);
 			startLinePosition += up * Pattern.GridSizeHeight * Pattern.Height;
 			GL.Vertex3(startLinePosition.x, startLinePosition.y, startLinePosition.z);
 		}
 		//Rows
 		if(Pattern.GridSizeDepth > 0.1)
		for (int i = 0; i < (int)(spline.TotalLength/Pattern.GridSizeDepth); i++) {
 			if (SelectedRows.Contains(i)) {
	 			GL.Color( new Color(0, 1, 0, 0.8F) );
 			} else {
	 			GL.Color( new Color(0, 0, 1, 0.8F) );
			}
 			Matrix4x4 Linemat = spline.GetMatrix(i * Pattern.GridSizeDepth);
 			Vector3 startLinePosition = Linemat.TranslationPart();
 			// Each row line is one GridSizeWidth long and centred on the spline.
 			startLinePosition -= Linemat.X_Part() * Pattern.GridSizeWidth/2;
 			GL.Vertex3( startLinePosition.x, startLinePosition.y, startLinePosition.z);
 			startLinePosition += Linemat.X_Part() * Pattern.GridSizeWidth * 2 / 2;
 			GL.Vertex3( startLinePosition.x, startLinePosition.y, startLinePosition.z);
 		}
 		GL.End();


		 		GL.Begin( GL.QUADS );
 		GL.Color (new Color(1, 0, 0, 0.25f));
 		// Moves to the grid's left edge, saved as CameraPivot, then CursorX cells along normal and
 		// CursorY cells up. With CursorX 1, CursorY 2 and unit sizes, the quad's corner sits 1
 		// across and 2 up from the edge, and _3dCursor sits half a cell further each way, at the
 		// cell centre.
 		pos = pos - normal * Pattern.Width/2 * Pattern.GridSizeWidth;
 		CameraPivot = pos;
 		pos += normal * CursorX * Pattern.GridSizeWidth;
 		pos += up * CursorY * Pattern.GridSizeHeight;
 		_3dCursor = pos + up * Pattern.GridSizeHeight/2;
 		_3dCursor += normal * Pattern.GridSizeWidth/2;
 		GL.Vertex3(pos.x, pos.y, pos.z);
 		pos += up * Pattern.GridSizeHeight;
 		GL.Vertex3(pos.x, pos.y, pos.z);
 		pos += normal * Pattern.GridSizeWidth;
 		GL.Vertex3(pos.x, pos.y, pos.z);
 		pos -= up * Pattern.GridSizeHeight;
 		GL.Vertex3(pos.x, pos.y, pos.z);
 		GL.End();

		GL.PopMatrix();

    }


    public void CreatePatternPrefab() {

	}

	public void CreateModulePrefab() {
	}
 
 	public void LoadPatternPrefab(GameObject LoadedPattern) { 
	}
 	
 	public void LoadModulePrefab(GameObject LoadedModule) { 
	}
 	
 	


}

}
