/*
 * Job extends Activity with an income per day, and Character keeps private profile fields from
 * which it assembles a one-line text description.
 */
using UnityEngine;

namespace CharacterGeneration
{
	public class Job:Activity
	{
		public int IncomePerDay;
	}
	public class Character
	{
		private string name;
		private Job[] Jobs;
		private Activity[] Hobbies;
		private int age;
		private MindSet MindSet;
		private Sex Sex;
		private Race Race;
		private Color EyeColor;
		private float Height;
		private hairType HairType;
		private Color HairsColor;
		private BodyType BodyType;
		private ClothingStyle ClothingStyle;
		private object ObjectNeeded;
		
		public string GetDescrtiptionString
		{
			get
			{
				// Reads Jobs[0] and Hobbies[0], so both arrays must exist and hold at least one
				// entry or this throws.
				return this.name+" is a "+this.MindSet.ToString()+" "+this.age.ToString()+"years old "+this.BodyType.ToString()+" "+ this.Jobs[0].name+" thatlike to "+this.Hobbies[0].name+"for fun.";
			}
		}

		public string AskForObject
		{
			get
			{
				return string.Empty;
			}
		}
		void GiveObject(object obj)
		{
			// Matches only on exact runtime type, so an instance of a subclass of the needed type
			// does not match.
			if(obj.GetType()==ObjectNeeded.GetType())
			{
			}
		}
	}
}
