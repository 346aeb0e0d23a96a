using System;
using System.Collections.Generic;
using Framework;
using Framework.Core;
using Framework.Localization;
using IXSARIA;
using UnityEngine;

namespace GridBasedRunner
{
	/// <summary>
	/// A team member: its costumes, abilities and powers (assets), and its state in a run. The
	/// active hero is the runner's CurrentHero; the runner ticks it each physics step, which ticks
	/// its skills and its costume.
	/// </summary>
	[CreateAssetMenu(fileName = "Hero", menuName = "GamePlay/Hero", order = 2)]
	public class Hero : ScriptableObject
	{
		public event SenderEventHandler OnDie;
		public event GenericEventHandler OnSkillDone;

		public string heroName;
		[SerializeField]
		TextID heroNameTextID;
		[SerializeField]
		SerializableGuid id;

		public TextureReference uiIcon = new TextureReference();
		public TextureReference heroToken = new TextureReference();
		public TextureReference emptyHeroToken = new TextureReference();
		public TextureReference HudIconAlive = new TextureReference();
		public TextureReference HudIconDead = new TextureReference();

		public List<Costume> Costumes = new List<Costume>();
		public List<Ability> Abilitys = new List<Ability>();
		/// <summary>
		/// The first entry is the hero power (unless the costume overrides it).
		/// </summary>
		public List<Power> Powers = new List<Power>();
		/// <summary>
		/// Used when a flight ends, to bring the hero back onto the track.
		/// </summary>
		public Power ActivatePower;
		public Power leagueFuryPower;

		[SerializeField]
		Costume currentCostume;
		[SerializeField]
		Ability currentAbility;

		[NonSerialized]
		public List<Skill> ActiveSkillList = new List<Skill>();

		[NonSerialized]
		bool isAlive = true;

		public TextID HeroNameTextID
		{
			get { return heroNameTextID; }
		}

		public SerializableGuid Id
		{
			get
			{
				if (id == Guid.Empty)
				{
					id = Guid.NewGuid();
				}
				return id;
			}
		}

		public Costume CurrentCostume
		{
			get
			{
				if (currentCostume == null && Costumes.Count > 0)
				{
					currentCostume = Costumes[0];
				}
				return currentCostume;
			}
			set
			{
				currentCostume = value;
			}
		}

		public Ability CurrentAbility
		{
			get { return currentAbility; }
			set { currentAbility = value; }
		}

		public Power CurrentPower
		{
			get
			{
				if (CurrentCostume != null && CurrentCostume.HeroPowerOverride != null)
				{
					return CurrentCostume.HeroPowerOverride;
				}
				return Powers.Count > 0 ? Powers[0] : null;
			}
		}

		public bool IsAlive
		{
			get { return isAlive; }
			set { isAlive = value; }
		}

		public bool HasPowerActive
		{
			get
			{
				if (leagueFuryPower != null && leagueFuryPower.IsInUse)
				{
					return true;
				}
				if (CurrentPower != null && CurrentPower.IsInUse)
				{
					return true;
				}
				for (int i = 0; i < Powers.Count; i++)
				{
					if (Powers[i] != null && Powers[i].IsInUse)
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// The hero is locked until its first costume is unlocked.
		/// </summary>
		public bool IsLocked
		{
			get { return Costumes.Count == 0 || Costumes[0].IsLocked; }
		}

		public bool IsPermanentlyUnlocked
		{
			get { return Costumes.Count > 0 && Costumes[0].IsPermanentlyUnlocked; }
		}

		/// <summary>
		/// Costumes the hero's emblems do not pay for yet.
		/// </summary>
		public int LockedCostumes
		{
			get
			{
				int emblems = Manager<UserManager>.Instance.GetEmblemAmount(this);
				int count = 0;
				for (int i = 0; i < Costumes.Count; i++)
				{
					if (Costumes[i].RequiredEmblems > emblems)
					{
						count++;
					}
				}
				return count;
			}
		}

		/// <summary>
		/// Emblems needed (in total) for the next locked costume; 0 when none is left.
		/// </summary>
		public int RequiredEmblem
		{
			get
			{
				Costume next = GetNextLockedCostume();
				return next != null ? next.RequiredEmblems : 0;
			}
		}

		public Costume GetNextLockedCostume()
		{
			int emblems = Manager<UserManager>.Instance.GetEmblemAmount(this);
			for (int i = 0; i < Costumes.Count; i++)
			{
				if (Costumes[i].RequiredEmblems > emblems)
				{
					return Costumes[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Makes this hero the runner's hero: the previous hero's costume visual is left behind,
		/// this hero's costume visual is put under the runner.
		/// </summary>
		public void Activate()
		{
			Runner runner = Runner.Instance;
			if (runner == null)
			{
				return;
			}

			Hero previous = runner.CurrentHero;
			if (previous != null && previous != this && previous.CurrentCostume != null)
			{
				previous.CurrentCostume.OnAnimatorStateEnded -= runner.AnimStateEnded;
				previous.CurrentCostume.Deactivate();
			}

			runner.CurrentHero = this;

			if (CurrentCostume != null)
			{
				CurrentCostume.OnAnimatorStateEnded -= runner.AnimStateEnded;
				CurrentCostume.OnAnimatorStateEnded += runner.AnimStateEnded;
				CurrentCostume.Activate();
			}
		}

		/// <summary>
		/// Uses the current ability when it is unlocked, not in use and its cooldown is full.
		/// </summary>
		public bool UseAbility()
		{
			Ability ability = CurrentAbility;
			if (ability == null || ability.IsInUse || ability.IsLocked)
			{
				return false;
			}
			if (ability.Cooldown != null && ability.Cooldown.PercentReady < 1f)
			{
				return false;
			}

			StartSkill(ability);
			RunnerGameManager.Instance.AbilityUsed();
			return true;
		}

		/// <summary>
		/// Uses the hero power. The HUD checks the team gauge itself and passes ignoreCooldown.
		/// </summary>
		public void UsePower(bool ignoreCooldown)
		{
			Power power = CurrentPower;
			if (power == null || power.IsInUse)
			{
				return;
			}
			if (!ignoreCooldown && power.Cooldown != null && power.Cooldown.PercentReady < 1f)
			{
				return;
			}

			StartSkill(power);
			RunnerGameManager.Instance.PowerUsed();
		}

		public void UseLeagueFury()
		{
			if (leagueFuryPower == null || leagueFuryPower.IsInUse)
			{
				return;
			}

			StartSkill(leagueFuryPower);
		}

		public void GetHit(BlockingType blockingType)
		{
			if (CurrentCostume != null)
			{
				CurrentCostume.OnHit();
			}

			DeactivatePowers();
			IsAlive = false;

			if (OnDie != null)
			{
				OnDie(this);
			}
		}

		public void Revive()
		{
			IsAlive = true;
			RunnerGameManager.Instance.ReviveUsed();

			if (Runner.Instance != null && Runner.Instance.CurrentHero == this && CurrentCostume != null)
			{
				CurrentCostume.PlayIdle();
			}
		}

		/// <summary>
		/// Ends every skill and empties its cooldown, for a new run.
		/// </summary>
		public void ResetSkills()
		{
			foreach (Skill skill in Skills())
			{
				if (skill.IsInUse)
				{
					skill.Deactivate();
				}
				if (skill.Cooldown != null)
				{
					skill.ResetCooldown();
				}
			}
			ActiveSkillList.Clear();
		}

		public void DeactivatePowers()
		{
			foreach (Skill skill in Skills())
			{
				if (skill is Power && skill.IsInUse && skill != leagueFuryPower)
				{
					skill.Deactivate();
				}
			}
		}

		/// <summary>
		/// Ticks every skill (cooldowns refill, durations run out) and the costume's animator watch.
		/// </summary>
		public void Update()
		{
			foreach (Skill skill in Skills())
			{
				skill.Update();
			}

			ActiveSkillList.RemoveAll(s => s == null || !s.IsInUse);

			if (CurrentCostume != null)
			{
				CurrentCostume.Update();
			}
		}

		public void Dispose()
		{
			if (CurrentCostume != null && Runner.Instance != null)
			{
				CurrentCostume.OnAnimatorStateEnded -= Runner.Instance.AnimStateEnded;
			}
			ActiveSkillList.Clear();
		}

		void StartSkill(Skill skill)
		{
			skill.OnSkillDone -= SkillDone;
			skill.OnSkillDone += SkillDone;
			skill.Use();

			if (!ActiveSkillList.Contains(skill))
			{
				ActiveSkillList.Add(skill);
			}
		}

		void SkillDone(object skill)
		{
			(skill as Skill).OnSkillDone -= SkillDone;
			ActiveSkillList.Remove(skill as Skill);

			if (OnSkillDone != null)
			{
				OnSkillDone();
			}
		}

		List<Skill> Skills()
		{
			List<Skill> skills = new List<Skill>();
			AddSkill(skills, CurrentAbility);
			for (int i = 0; i < Powers.Count; i++)
			{
				AddSkill(skills, Powers[i]);
			}
			AddSkill(skills, CurrentPower);
			AddSkill(skills, ActivatePower);
			AddSkill(skills, leagueFuryPower);
			return skills;
		}

		static void AddSkill(List<Skill> skills, Skill skill)
		{
			if (skill != null && !skills.Contains(skill))
			{
				skills.Add(skill);
			}
		}
	}
}
