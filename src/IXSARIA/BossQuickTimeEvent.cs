using System.Collections;
using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// The quick-time event of a boss fight: shows TargetCount targets one after the other. A
	/// tapped good target takes HitDamage from the boss, a tapped bad one gives it back. The fight
	/// is won when the boss has no life left, lost when the targets run out first.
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

		int targetsShown;
		float startLife;
		bool finished;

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
			if (boss == null)
				return;

			boss.Life = isBad ? Mathf.Min(startLife, boss.Life + HitDamage) : boss.Life - HitDamage;
		}

		public void TargetClosed()
		{
			if (finished)
				return;

			if (Boss.CurrentBoss == null || Boss.CurrentBoss.Life <= 0)
				Finish(true);
			else if (targetsShown >= TargetCount)
				Finish(false);
			else
				StartCoroutine(ShowTarget(TimeBetweenTargets));
		}

		IEnumerator ShowTarget(float delay)
		{
			yield return new WaitForSeconds(delay);

			targetsShown++;
			QuickTimeEventButton target = Instantiate(TargetPrefab);
			Transform area = TargetsArea != null ? (Transform)TargetsArea : transform;
			target.transform.SetParent(area, false);
			target.isBad = Random.value < BadTargetChance;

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
