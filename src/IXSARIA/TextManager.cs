/*
 * Turns the chapter and mission text IDs into display strings by replacing a bracketed placeholder
 * with a number; the other serialized text IDs are just held for other code to read.
 */
using Framework;
using Framework.Core;
using Framework.Localization;
using UnityEngine;

namespace IXSARIA
{
	public class TextManager : Manager<TextManager>
	{		
		#region Variables
	    
		//referenciat the text IDs on localized text
		[SerializeField] public TextID chapterNumberID;
		[SerializeField] public TextID confirmTextID;
		[SerializeField] public TextID leavingAppDesc;
		[SerializeField] public TextID leavingAppTitle;
		[SerializeField] public TextID missionNumberID;
		[SerializeField] public TextID networkUnavailableDesc;
		[SerializeField] public TextID networkUnavailableTitle;
		[SerializeField] public TextID okTextID;
		[SerializeField] public TextID unavailableContentDesc;
		[SerializeField] public TextID unavailableContentTitle;
		#endregion

		#region Functions

		//replaces [chapter] with ID
		public string GetChapterText(int ID)
		{
			// Reads through Manager<TextManager>.Instance rather than this object's field; e.g. a
			// text of "Chapter [chapter]" with 3 becomes "Chapter 3".
			return Manager<TextManager>.Instance.chapterNumberID.ToString().Replace("[chapter]", ID.ToString());
		}
		
		//replaces [mission] with ID
		public string GetMissionText(int ID)
		{
			return Manager<TextManager>.Instance.missionNumberID.ToString().Replace("[mission]", ID.ToString());
		}
		#endregion
	}
}
