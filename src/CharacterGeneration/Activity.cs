/*
 * Plain data record: an activity's name plus the objects and characters it involves.
 */
using UnityEngine;

namespace CharacterGeneration
{
	public class Activity
	{
		public string name;
		public object[] RelatedObjects;
		public Character[] RelatedCharacters;
	}
}
