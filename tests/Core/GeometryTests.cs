using System.Collections.Generic;
using Framework.Camera;
using Framework.Pathing;
using Framework.ProceduralGeneration;
using Framework.ProceduralGeneration.Modifiers;
using Framework.ViewPort2D;
using UnityEngine;
using Xunit;

namespace Game.Tests.Core
{
	public class GeometryTests : EngineTest
	{
		private static Mesh Triangle()
		{
			Mesh mesh = new Mesh();
			mesh.vertices = new[] { new Vector3(0, 0, 1), new Vector3(2, 2, 0), new Vector3(0, 1, 0) };
			mesh.triangles = new[] { 0, 1, 2 };
			mesh.uv = new Vector2[3];
			return mesh;
		}

		private static void Near(Vector3 expected, Vector3 actual)
		{
			Assert.True((expected - actual).magnitude < 1e-4f, "expected " + expected + " got " + actual);
		}

		/// <summary>J15: the stack runs its enabled modifiers in order on the base mesh: Bend turns each vertex by Angle x its height, then Twist by Angle x Distance x |coordinate|.</summary>
		[Fact]
		public void ModifierStackBendsThenTwistsTheMesh()
		{
			GameObject go = new GameObject("stack");
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			ModifierStack stack = go.AddComponent<ModifierStack>();
			Bend bend = go.AddComponent<Bend>();
			bend.Angle = 45;
			bend.Axis = Axis.Z;
			Twist twist = go.AddComponent<Twist>();
			twist.Angle = 30;
			twist.Distance = 1;
			twist.Axis = Axis.Y;
			twist.Enable = true;
			stack.BaseMesh = Triangle();
			stack.Modifiers = new List<Modifier> { bend, twist };

			stack.ComputeStack();

			Vector3[] result = go.GetComponent<MeshFilter>().sharedMesh.vertices;
			Vector3 bent = Quaternion.Euler(0, 0, 90) * new Vector3(2, 2, 0);
			Near(new Vector3(0, 0, 1), result[0]);
			Near(Quaternion.Euler(0, 30 * Mathf.Abs(bent.y), 0) * bent, result[1]);
			Vector3 bent2 = Quaternion.Euler(0, 0, 45) * new Vector3(0, 1, 0);
			Near(Quaternion.Euler(0, 30 * Mathf.Abs(bent2.y), 0) * bent2, result[2]);
		}

		/// <summary>J15: Duplicate appends Count copies at Offset x (i + 1), each copy's triangles pointing at its own vertices, with the original's uvs.</summary>
		[Fact]
		public void DuplicateCopiesPointAtTheirOwnVertices()
		{
			Duplicate duplicate = new GameObject("duplicate").AddComponent<Duplicate>();
			duplicate.Count = 2;
			duplicate.Offset = new Vector3(5, 0, 0);
			ModifiableMesh mesh = new ModifiableMesh();
			mesh.AquireMesh(Triangle());

			duplicate.Modify(ref mesh);

			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 }, mesh.IndexBuffer);
			Near(new Vector3(5, 0, 1), mesh.VertexBuffer[3]);
			Near(new Vector3(10, 1, 0), mesh.VertexBuffer[8]);
			Assert.NotNull(mesh.ToMesh());
		}

		/// <summary>J15: Scatter and Symmetry give their copies the original's uvs, so the mesh is built.</summary>
		[Fact]
		public void ScatterAndSymmetryCopiesKeepAUvPerVertex()
		{
			Scatter scatter = new GameObject("scatter").AddComponent<Scatter>();
			scatter.Count = 2;
			scatter.DistributionMesh = Triangle();
			Symmetry symmetry = new GameObject("symmetry").AddComponent<Symmetry>();
			symmetry.axis = Axis.X;
			ModifiableMesh scattered = new ModifiableMesh();
			scattered.AquireMesh(Triangle());
			ModifiableMesh mirrored = new ModifiableMesh();
			mirrored.AquireMesh(Triangle());

			scatter.Modify(ref scattered);
			symmetry.Modify(ref mirrored);

			Assert.Equal(9, scattered.ToMesh().vertexCount);
			Near(new Vector3(-2, 2, 0), mirrored.ToMesh().vertices[4]);
		}

		/// <summary>J15: the mesh array of a mesh without vertex colours holds Count copies, copy i moved by OffSet x i.</summary>
		[Fact]
		public void MeshArrayOfAMeshWithoutColoursBuildsEveryCopy()
		{
			GameObject go = new GameObject("array");
			go.AddComponent<MeshFilter>();
			MeshModifierArray array = go.AddComponent<MeshModifierArray>();
			array.InputMesh = Triangle();
			array.InputMesh.normals = new Vector3[3];
			array.Count = 3;
			array.OffSet = new Vector3(0, 0, 1);

			Frames(1);

			Mesh built = go.GetComponent<MeshFilter>().sharedMesh;
			Assert.Equal(9, built.vertexCount);
			Near(new Vector3(2, 2, 2), built.vertices[7]);
		}

		/// <summary>J15: a scatter component generates again from the same prefabs, one combined child per run.</summary>
		[Fact]
		public void ScatterComponentGeneratesAgainFromTheSamePrefabs()
		{
			GameObject ground = new GameObject("Ground");
			Mesh surface = Triangle();
			surface.normals = new[] { Vector3.up, Vector3.up, Vector3.up };
			surface.tangents = new[] { new Vector4(1, 0, 0, 1), new Vector4(1, 0, 0, 1), new Vector4(1, 0, 0, 1) };
			ground.AddComponent<MeshFilter>().sharedMesh = surface;
			ScatterComponenet scatter = ground.AddComponent<ScatterComponenet>();
			scatter.GenerateOnStart = false;
			scatter.objects.Add(new GameObject("Rock"));

			scatter.Generate(2, ground.GetComponent<MeshFilter>());
			scatter.Generate(2, ground.GetComponent<MeshFilter>());
			Frames(1);

			Assert.Equal(2, ground.transform.childCount);
			Assert.Equal("CombinedScatter_Ground", ground.transform.GetChild(1).name);
		}

		/// <summary>J15: an L-system spawner places its targets at targetPos from its own position.</summary>
		[Fact]
		public void LsysSpawnerPlacesItsTargetsFromItsOwnPosition()
		{
			LsysSpawner spawner = new GameObject("Spawner").AddComponent<LsysSpawner>();
			spawner.transform.position = new Vector3(10, 0, 0);
			spawner.target = new[] { new LsysTarget { prefabs = new GameObject("Branch"), targetPos = new Vector3(0, 1, 0), targetScale = Vector3.one } };
			List<LsysSpawned> spawned = new List<LsysSpawned>();

			spawner.Spawn(ref spawned);

			Near(new Vector3(10, 1, 0), spawned[0].transform.position);
		}

		/// <summary>J15: children sharing a material are merged into one mesh under CombinerRoot and hidden.</summary>
		[Fact]
		public void MeshCombinerMergesChildrenPerMaterial()
		{
			Material material = new Material { name = "rock" };
			GameObject target = new GameObject("target");
			MeshRenderer[] parts = new MeshRenderer[2];
			for (int i = 0; i < 2; i++)
			{
				GameObject part = new GameObject("part" + i);
				part.transform.parent = target.transform;
				part.transform.localPosition = new Vector3(3 * i, 0, 0);
				part.AddComponent<MeshFilter>().sharedMesh = Triangle();
				parts[i] = part.AddComponent<MeshRenderer>();
				parts[i].sharedMaterial = material;
			}

			Transform root = MeshCombiner.CombineChildren(target.transform);

			Mesh combined = root.Find("Combined_rock").GetComponent<MeshFilter>().sharedMesh;
			Assert.Equal(6, combined.vertexCount);
			Near(new Vector3(5, 2, 0), combined.vertices[4]);
			Assert.False(parts[0].enabled || parts[1].enabled);
		}

		/// <summary>J15: a loft whose cap stalls in ear clipping (a clockwise rectangle profile, each side also sampled at its middle) keeps the cap triangles it made and still builds its mesh.</summary>
		[Fact]
		public void LoftsWithAStalledCapStillBuildTheirMesh()
		{
			Spline path = new GameObject("path").AddComponent<Spline>();
			path.Nodes.Add(new Spline.Node { Position = Vector3.zero });
			path.Nodes.Add(new Spline.Node { Position = new Vector3(0, 0, 10) });
			BezierCurve profile = ScriptableObject.CreateInstance<BezierCurve>();
			profile.Resolution = 2;
			profile.BezierList.Clear();
			Vector3[] corners = { new Vector3(0, 0, 0), new Vector3(0, 2, 0), new Vector3(4, 2, 0), new Vector3(4, 0, 0) };
			for (int i = 0; i < corners.Length; i++)
			{
				Bezier side = new Bezier();
				side.p0.Vector = corners[i];
				side.p1.Vector = corners[(i + 1) % corners.Length];
				side.hp0.Vector = side.p0.Vector;
				side.hp1.Vector = side.p1.Vector;
				profile.BezierList.Add(side);
			}
			Loft loft = new GameObject("loft").AddComponent<Loft>();
			loft.Spline = path;
			loft.Curve = profile;
			loft.segs = 2;
			ModifiableMesh mesh = new ModifiableMesh();
			LoftComponent component = new GameObject("loftComponent").AddComponent<LoftComponent>();
			component.Spline = path;
			component.Curve = profile;
			component.segs = 2;
			component.VSize = 1;
			component.UseCap = true;
			component.mf = component.gameObject.AddComponent<MeshFilter>();

			loft.Modify(ref mesh);
			component.Modify();

			Assert.NotNull(mesh.ToMesh());
			Assert.NotNull(component.mf.sharedMesh);
		}

		/// <summary>J16: curve segments are sampled Resolution times each from t = 0, in Bernstein form; PointsClosed repeats the first segment.</summary>
		[Fact]
		public void BezierCurveSamplesItsSegments()
		{
			BezierCurve curve = ScriptableObject.CreateInstance<BezierCurve>();
			curve.Resolution = 4;
			Bezier first = curve.BezierList[0];

			Vector3[] points = curve.Points;

			Assert.Equal(8, points.Length);
			Near(first.p0.Vector, points[0]);
			Vector3 p1 = first.hp0.Vector, p2 = first.hp1.Vector;
			p1.z = first.p0.Vector.z;
			p2.z = first.p1.Vector.z;
			Near(first.p0.Vector / 8 + p1 * 3 / 8 + p2 * 3 / 8 + first.p1.Vector / 8, points[2]);
			Assert.Equal(12, curve.PointsClosed.Length);
			Near(curve.BezierList[1].p0.Vector, points[4]);
		}
	}
}
