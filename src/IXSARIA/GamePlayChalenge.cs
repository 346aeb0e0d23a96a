using UnityEngine;
using Framework;
using GridBasedRunner;

namespace IXSARIA
{
	/// <summary>
	/// A challenge met by playing: each run counts the events of its ChallengeType toward the
	/// objective, and the challenge completes when the count reaches it. Progress carries over
	/// from run to run.
	/// </summary>
	[CreateAssetMenu()]
	public class GamePlayChalenge : Chalenge
	{
		const string OBJECTIVE_REPLACE_TEXT = "[objective]";

		public Challenge.ChallengeType challengeType;

		[SerializeField]
		private int objective = 1;

		[System.NonSerialized]
		private int progress;

		public override int Progress
		{
			get { return progress; }
		}

		public override int Objective
		{
			get { return objective; }
		}

		public override string ReplacedDescription
		{
			get { return Description.ToString().Replace(OBJECTIVE_REPLACE_TEXT, objective.ToString()); }
		}

		public void SetDefaultValues()
		{
			progress = 0;
			IsComplete = false;
		}

		public void SetProgress(int value)
		{
			progress = value;
		}

		/// <summary>
		/// Listens to the new run. Reach counts completed missions, Collect tokens, Defuse defuse
		/// tokens, Target obstacles destroyed and Hoop track items used.
		/// </summary>
		protected override void StartGame()
		{
			StopListening();

			GameManager.Instance.OnCurrentMissionComplete += OnMissionComplete;
			GameManager.Instance.OnRunnerGpiDestroyed += OnGpiDestroyed;
			GameManager.Instance.OnRunnerGpiUsed += OnGpiUsed;
			Runner.Instance.OnCollect += OnCollect;
		}

		public override void End()
		{
			StopListening();
			base.End();
		}

		private void StopListening()
		{
			GameManager.Instance.OnCurrentMissionComplete -= OnMissionComplete;
			GameManager.Instance.OnRunnerGpiDestroyed -= OnGpiDestroyed;
			GameManager.Instance.OnRunnerGpiUsed -= OnGpiUsed;
			if (Runner.Instance != null)
			{
				Runner.Instance.OnCollect -= OnCollect;
			}
		}

		private void OnMissionComplete()
		{
			if (challengeType == Challenge.ChallengeType.Reach)
			{
				AddProgress();
			}
		}

		private void OnCollect(object sender, object collectable)
		{
			if ((challengeType == Challenge.ChallengeType.Collect && collectable is Token)
				|| (challengeType == Challenge.ChallengeType.Defuse && collectable is DefuseMissionToken))
			{
				AddProgress();
			}
		}

		private void OnGpiDestroyed(object sender, object gpi)
		{
			if (challengeType == Challenge.ChallengeType.Target && gpi is Obstacle)
			{
				AddProgress();
			}
		}

		private void OnGpiUsed(object sender, object gpi)
		{
			if (challengeType == Challenge.ChallengeType.Hoop)
			{
				AddProgress();
			}
		}

		private void AddProgress()
		{
			if (IsComplete)
			{
				return;
			}

			progress++;
			if (progress >= objective)
			{
				Complete();
			}
		}
	}
}
