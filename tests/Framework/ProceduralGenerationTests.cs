using System.Collections.Generic;
using Framework.Camera;
using Framework.ProceduralGeneration;
using Framework.ProceduralGeneration.Modifiers;
using UnityEngine;
using Xunit;

namespace Game.Tests.Rig
{
	public class ProceduralGenerationTests : EngineTest
	{
		/// <summary>A unit quad in the XY plane with uvs and normals, and no vertex colours.</summary>
		private static Mesh Quad()
		{
			var mesh = new Mesh();
			mesh.vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 1, 0) };
			mesh.triangles = new[] { 0, 2, 1, 0, 3, 2 };
			mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
			mesh.normals = new[] { Vector3.back, Vector3.back, Vector3.back, Vector3.back };
			return mesh;
		}

		private static Mesh Apply(Modifier modifier)
		{
			var modifiable = new ModifiableMesh();
			modifiable.AquireMesh(Quad());
			modifier.Modify(ref modifiable);
			return modifiable.ToMesh();
		}

		[Fact]
		public void Duplicate_AppendsCopiesWithUvs_TheFirstOneOffsetAway()
		{
			Mesh mesh = Apply(new Duplicate { Count = 1, Offset = new Vector3(2, 0, 0) });

			Assert.NotNull(mesh);
			Assert.Equal(new Vector3(2, 0, 0), mesh.vertices[4]);
			Assert.Equal(new Vector2(1, 1), mesh.uv[6]);
		}

		[Fact]
		public void ScatterAndSymmetry_GiveTheirCopiesUvs_SoTheMeshIsBuilt()
		{
			Mesh scattered = Apply(new Scatter { Count = 2, DistributionMesh = Quad() });
			Mesh mirrored = Apply(new Symmetry { axis = Axis.X });

			Assert.NotNull(scattered);
			Assert.Equal(12, scattered.vertexCount);
			Assert.NotNull(mirrored);
			Assert.Equal(new Vector3(-1, 1, 0), mirrored.vertices[6]);
		}

		[Fact]
		public void MeshArray_OfAMeshWithoutColours_BuildsEveryCopy()
		{
			var go = new GameObject("Array");
			go.AddComponent<MeshFilter>();
			MeshModifierArray array = go.AddComponent<MeshModifierArray>();
			array.InputMesh = Quad();
			array.Count = 3;
			array.OffSet = new Vector3(0, 0, 1);

			Frames(1);

			Mesh built = go.GetComponent<MeshFilter>().sharedMesh;
			Assert.Equal(12, built.vertexCount);
			Assert.Equal(new Vector3(1, 1, 2), built.vertices[10]);
		}

		[Fact]
		public void ScatterComponent_GeneratesAgainFromTheSamePrefabs()
		{
			var surface = new GameObject("Ground");
			Mesh quad = Quad();
			quad.tangents = new[] { new Vector4(1, 0, 0, 1), new Vector4(1, 0, 0, 1), new Vector4(1, 0, 0, 1), new Vector4(1, 0, 0, 1) };
			surface.AddComponent<MeshFilter>().sharedMesh = quad;
			ScatterComponenet scatter = surface.AddComponent<ScatterComponenet>();
			scatter.GenerateOnStart = false;
			scatter.objects.Add(new GameObject("Rock"));

			scatter.Generate(2, surface.GetComponent<MeshFilter>());
			scatter.Generate(2, surface.GetComponent<MeshFilter>());
			Frames(1);

			Assert.Equal(2, surface.transform.childCount);
			Assert.Equal("CombinedScatter_Ground", surface.transform.GetChild(1).name);
		}

		[Fact]
		public void LsysSpawner_PlacesItsTargetsFromItsOwnPosition()
		{
			var spawner = new GameObject("Spawner").AddComponent<LsysSpawner>();
			spawner.transform.position = new Vector3(10, 0, 0);
			spawner.target = new[] { new LsysTarget { prefabs = new GameObject("Branch"), targetPos = new Vector3(0, 1, 0), targetScale = Vector3.one } };
			var spawned = new List<LsysSpawned>();

			spawner.Spawn(ref spawned);

			Assert.Equal(new Vector3(10, 1, 0), spawned[0].transform.position);
		}
	}
}
