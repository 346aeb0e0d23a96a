using System.Collections.Generic;
using Framework.Serialization.CTOF;
using Framework.Serialization.JSon;
using IXSARIA;
using Xunit;

namespace Game.Tests.Core
{
	public class SerializationTests : EngineTest
	{
		/// <summary>J9: a game data class goes to JSON and back through JSonManager.</summary>
		[Fact]
		public void JSonManagerRoundTripsGameData()
		{
			ChapterProgressionData chapter = new ChapterProgressionData { ID = "c2", IsLocked = true };
			chapter.missions.Add(new MissionProgressionData { ID = "m4", Attemps = 3, IsCompleted = true });

			ChapterProgressionData back = JSonManager.ToObject<ChapterProgressionData>(JSonManager.ToJSon(chapter));

			Assert.Equal("c2", back.ID);
			Assert.True(back.IsLocked);
			Assert.Equal(3, back.missions[0].Attemps);
			Assert.True(back.missions[0].IsCompleted);
		}

		/// <summary>J9: an object's fields go to CTOF text and back, a string with a line break and a backslash too.</summary>
		[Fact]
		public void CtofRoundTripsAnObject()
		{
			MissionProgressionData mission = new MissionProgressionData { ID = "m7\nsecond \\n line", Attemps = 2, IsLocked = true };

			string text = new CTOF(mission).ToString();
			MissionProgressionData back = (MissionProgressionData)new CTOF(text).Root[0];

			Assert.Equal("m7\nsecond \\n line", back.ID);
			Assert.Equal(2, back.Attemps);
			Assert.True(back.IsLocked);
			Assert.False(back.IsCompleted);
		}

		/// <summary>J9: a type that no longer resolves keeps its place in the type list, so the objects after it keep their types.</summary>
		[Fact]
		public void CtofTypeThatNoLongerResolvesKeepsTheOtherTypesInPlace()
		{
			string text = "Gone.OldData\nIXSARIA.MissionProgressionData\nIXSARIA.ChapterProgressionData\n\nR1\nID:\"m7\"\n\n";

			MissionProgressionData back = Assert.IsType<MissionProgressionData>(new CTOF(text).Root[0]);
			Assert.Equal("m7", back.ID);
		}
	}
}
