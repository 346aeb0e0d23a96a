using System;
using Framework.Audio;
using Framework.Core;
using Framework.Localization;
using UnityEngine;

namespace IXSARIA
{
	/// <summary>
	/// What a chapter takes from its villain: icon, description, level music and the newspaper
	/// pages of the story.
	/// </summary>
	[CreateAssetMenu(fileName = "VillainData", menuName = "GamePlay/VillainData")]
	public class VillainData : ScriptableObject
	{
		[Serializable]
		public class NewspaperDictionary : UDictionary<NewspaperData.NewspaperItems, NewspaperData>
		{
		}

		public TextureReference ChapterIcon = new TextureReference();
		public TextID ChapterDescription;
		public AudioTag LevelMusic;
		public NewspaperDictionary NewspaperData = new NewspaperDictionary();
	}
}
