using System.Collections.Generic;
using Framework;
using Framework.UI;
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// Team picker on the Prompt layer. It lists the playable heroes, starting with the current
	/// team selected; a tap on an unlocked hero selects or unselects it, and confirm with a full
	/// team sets the game's team and closes the picker, which then raises OnTeamChanged.
	/// </summary>
	public class HeroSelectionScreen : View
	{
		public static event GenericEventHandler OnTeamChanged;

		[SerializeField]
		private GameObject heroesContainer = null;
		[SerializeField]
		private GameObject heroTemplate = null;
		[SerializeField]
		private UButton confirmButton = null;

		private List<Hero> selectedHeroes = new List<Hero>();
		private List<HeroItem> heroItems = new List<HeroItem>();
		private bool teamChanged;

		public override void Init(IViewInfo viewInfo)
		{
			base.Init(viewInfo);

			selectedHeroes = new List<Hero>(GameManager.Instance.Team);

			List<Hero> heroes = Manager<DataManager>.Instance.PlayableHeroes;
			for (int i = 0; i < heroes.Count; i++)
			{
				Hero hero = heroes[i];
				HeroItem item = Instantiate(heroTemplate).GetComponent<HeroItem>();
				item.transform.SetParent(heroesContainer.transform);
				item.transform.ResetLocalPosition();
				item.transform.ResetLocalScale();
				item.SetHeroData(hero);
				item.SetHeroID(i);
				item.SetHeroName((string)hero.HeroNameTextID);
				item.SetHeroImage((Texture2D)hero.uiIcon);
				item.SetLocked(hero.IsLocked);
				item.SetSelected(selectedHeroes.Contains(hero));
				heroItems.Add(item);

				if (!hero.IsLocked)
				{
					item.GetComponent<UButton>().onClick.AddListener(() => { OnHeroClicked(item); });
				}
			}

			RefreshConfirm();
		}

		public override void Start()
		{
			base.Start();
			GameManager.Instance.AndroidBackButtonPressed += OnClose;
		}

		public override void OnDestroy()
		{
			GameManager.Instance.AndroidBackButtonPressed -= OnClose;

			// Brings back the team screen's models hidden when this screen opened over it, before
			// the new team is announced and its models loaded.
			if (TeamSelectionScreen.Instance != null && TeamSelectionScreen.Instance.IsShown())
			{
				TeamSelectionScreen.Instance.Show3DModels();
			}

			if (teamChanged && OnTeamChanged != null)
			{
				OnTeamChanged();
			}

			base.OnDestroy();
		}

		private void OnHeroClicked(HeroItem item)
		{
			if (selectedHeroes.Contains(item.Hero))
			{
				selectedHeroes.Remove(item.Hero);
			}
			else if (selectedHeroes.Count < GameManager.Instance.Team.Length)
			{
				selectedHeroes.Add(item.Hero);
			}

			item.SetSelected(selectedHeroes.Contains(item.Hero));
			RefreshConfirm();
		}

		private void RefreshConfirm()
		{
			confirmButton.interactable = selectedHeroes.Count == GameManager.Instance.Team.Length;
		}

		public void OnConfirm()
		{
			if (selectedHeroes.Count != GameManager.Instance.Team.Length)
			{
				return;
			}

			GameManager.Instance.Team = selectedHeroes.ToArray();
			teamChanged = true;

			UIManager.CloseView(this);
		}

		public void OnClose()
		{
			UIManager.CloseView(this);
		}
	}
}
