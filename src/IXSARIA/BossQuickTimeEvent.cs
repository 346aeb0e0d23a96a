using System.Collections;
using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// The quick-time event of a boss fight: shows targets one after the other until TargetCount
	/// good ones have come, with bad ones among them at BadTargetChance. A tapped good target takes
	/// HitDamage from the boss, a tapped bad one gives it back. The fight is won when the hit that
	/// takes the boss's last life lands, lost when the good targets run out first.
	/// </summary>
	public class BossQuickTimeEvent : MonoBehaviour
	{
		public static BossQuickTimeEvent Instance;
		public static bool InQTE;

		public Animator thisAnimator;
		public QuickTimeEventButton TargetPrefab;
		public RectTransform TargetsArea;
		public int TargetCount = 5;
		[Range(0, 1)]
		public float BadTargetChance = 0.2f;
		public float HitDamage = 1;
		public float TimeBetweenTargets = 0.3f;

		int goodTargetsShown;
		float startLife;
		bool finished;
		QuickTimeEventButton target;

		void Awake()
		{
			Instance = this;
		}

		void Start()
		{
			InQTE = true;
			startLife = Boss.CurrentBoss.Life;
			StartCoroutine(ShowTarget(0));
		}

		public void ButtonPressed(bool isBad)
		{
			Boss boss = Boss.CurrentBoss;
			if (boss == null || finished)
				return;

			boss.Life = isBad ? Mathf.Min(startLife, boss.Life + HitDamage) : boss.Life - HitDamage;
			if (boss.Life <= 0)
				Finish(true);
		}

		/// <summary>
		/// A target closes (tapped or timed out) before its tap reaches ButtonPressed, so what
		/// follows is settled after the pause between targets.
		/// </summary>
		public void TargetClosed()
		{
			if (!finished)
				StartCoroutine(ShowTarget(TimeBetweenTargets));
		}

		/// <summary>
		/// After the delay the closed target leaves the screen; then the next target comes, or the
		/// fight is lost when no good target is left.
		/// </summary>
		IEnumerator ShowTarget(float delay)
		{
			yield return new WaitForSeconds(delay);

			if (target != null)
				Destroy(target.gameObject);
			if (finished)
				yield break;
			if (goodTargetsShown >= TargetCount)
			{
				Finish(false);
				yield break;
			}

			target = Instantiate(TargetPrefab);
			Transform area = TargetsArea != null ? (Transform)TargetsArea : transform;
			target.transform.SetParent(area, false);
			target.isBad = Random.value < BadTargetChance;
			if (!target.isBad)
				goodTargetsShown++;

			if (TargetsArea != null)
			{
				Rect rect = TargetsArea.rect;
				target.transform.localPosition = new Vector3(Random.Range(rect.xMin, rect.xMax), Random.Range(rect.yMin, rect.yMax), 0);
			}
		}

		void Finish(bool won)
		{
			finished = true;
			InQTE = false;
			if (target != null)
				Destroy(target.gameObject);
			BossFight.Instance.EndFight(won);
		}

		void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
				InQTE = false;
			}
		}
	}
}
