using System.Collections.Generic;
using UnityEngine;

namespace GridBasedRunner
{
	/// <summary>
	/// Level generator: lays sections (a module with its pattern) end to end along the track.
	/// Patterns are drawn from the chapter's pattern pool around the difficulty of the distance
	/// already spawned; each section starts where the previous one ends and is linked to it.
	/// </summary>
	public static class LevGen
	{
		/// <summary>
		/// A struct, so that Spawn(null) means a pattern to draw.
		/// </summary>
		public struct Section
		{
			public Module Module;
			public Pattern Pattern;
		}

		public static List<Module> Modules = new List<Module>();
		public static float TotalSpawnedDistance;
		public static int SpawnedNum;
		public static float DifficultyRange = 0.05f;

		static Chapter chapter;
		static Mission mission;

		public static void SetOptions(Chapter currentChapter, Mission currentMission)
		{
			chapter = currentChapter;
			mission = currentMission;
		}

		public static void ResetAll()
		{
			Modules.Clear();
			TotalSpawnedDistance = 0;
			SpawnedNum = 0;
		}

		/// <summary>
		/// Spawns a section for the pattern prefab given, or for one drawn from the pool when null.
		/// The module is the pattern's ModuleOverride, else one of the module pool.
		/// </summary>
		public static void Spawn(Pattern patternPrefab)
		{
			if (patternPrefab == null)
			{
				patternPrefab = DrawPattern();
			}
			if (patternPrefab == null)
			{
				return;
			}

			Module modulePrefab = patternPrefab.ModuleOverride;
			if (modulePrefab == null)
			{
				List<Module> modules = chapter.LevelData.ModulePool.Modules;
				modulePrefab = modules[Random.Range(0, modules.Count)];
			}

			Section section = new Section();
			section.Module = Object.Instantiate(modulePrefab.gameObject).GetComponent<Module>();
			section.Pattern = Object.Instantiate(patternPrefab.gameObject).GetComponent<Pattern>();
			Spawn(section);
		}

		/// <summary>
		/// Places the section's module at the end of the last one, links them, puts the pattern on
		/// the module and its items in their cells.
		/// </summary>
		public static void Spawn(Section section)
		{
			Module module = section.Module;
			Pattern pattern = section.Pattern;
			Module last = Modules.Count > 0 ? Modules[Modules.Count - 1] : null;

			module.transform.position = last != null ? last.EndPosition : Vector3.zero;
			module.Pattern = pattern;
			module.Previous = last;
			module.AbsoluteDistanceAtStart = TotalSpawnedDistance;
			module.SpawnedIndex = SpawnedNum;
			if (last != null)
			{
				last.Next = module;
			}

			pattern.Module = module;
			pattern.transform.parent = module.transform;
			pattern.transform.localPosition = Vector3.zero;
			pattern.transform.localRotation = Quaternion.identity;
			pattern.MoveToSplineCoordinates();

			TotalSpawnedDistance += module.ModuleLength;
			SpawnedNum++;
			Modules.Add(module);

			RunnerGameManager.AllObjects.Add(module.gameObject);
		}

		/// <summary>
		/// A pattern whose difficulty lies within DifficultyRange of the difficulty at the spawned
		/// distance, else the closest one.
		/// </summary>
		static Pattern DrawPattern()
		{
			List<Pattern> patterns = chapter.LevelData.PatternPool.Patterns;
			if (patterns == null || patterns.Count == 0)
			{
				return null;
			}

			float difficulty = CurrentDifficulty();
			List<Pattern> candidates = new List<Pattern>();
			Pattern closest = patterns[0];
			for (int i = 0; i < patterns.Count; i++)
			{
				float gap = Mathf.Abs(patterns[i].Difficulty - difficulty);
				if (gap <= DifficultyRange)
				{
					candidates.Add(patterns[i]);
				}
				if (gap < Mathf.Abs(closest.Difficulty - difficulty))
				{
					closest = patterns[i];
				}
			}

			return candidates.Count > 0 ? candidates[Random.Range(0, candidates.Count)] : closest;
		}

		/// <summary>
		/// From DifficultyStart at the start of the mission to DifficultyEnd at its distance, along
		/// the chapter's curve when it has one.
		/// </summary>
		static float CurrentDifficulty()
		{
			float progress = 0;
			if (mission != null && mission.DistanceToTravel > 0)
			{
				progress = Mathf.Clamp01(TotalSpawnedDistance / mission.DistanceToTravel);
			}
			if (chapter.Difficulty != null && chapter.Difficulty.Value != null && chapter.Difficulty.Value.length > 0)
			{
				progress = chapter.Difficulty.Value.Evaluate(progress);
			}
			return Mathf.Lerp(chapter.DifficultyStart, chapter.DifficultyEnd, progress);
		}
	}
}
