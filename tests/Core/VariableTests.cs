using Framework.Core;
using Framework.Logic;
using Framework.Variable;
using UnityEngine;
using Xunit;

namespace Game.Tests.Core
{
	public class VariableTests : EngineTest
	{
		private readonly OptionManager options;
		private readonly VariableBehaviour variable;

		public VariableTests()
		{
			GameObject go = Object.Instantiate(Resources.Load<GameObject>("Core/Variables"));
			options = go.GetComponent<OptionManager>();
			variable = go.GetComponent<VariableBehaviour>();
			Frames(1);
		}

		/// <summary>J17: the variable follows the bound member, and a value written to it is pushed into the member.</summary>
		[Fact]
		public void VariableFollowsAndDrivesTheBoundMember()
		{
			Assert.Equal(2f, variable.Value);
			options.MusicVolume = 0.5f;
			Frames(1);
			Assert.Equal(0.5f, variable.Value);

			variable.Value = 0.25f;

			Assert.Equal(0.25f, options.MusicVolume);
		}

		/// <summary>J17: a Modify Variable block applies its operation to the bound variable, and a Compare Variable block tests it.</summary>
		[Theory]
		[InlineData(VariableAction.Set, 3f, 3f)]
		[InlineData(VariableAction.AdditionTo, 3f, 5f)]
		[InlineData(VariableAction.SubstractionTo, 3f, -1f)]
		[InlineData(VariableAction.MultiplicationTo, 3f, 6f)]
		[InlineData(VariableAction.DivisionTo, 4f, 0.5f)]
		public void ModifyAndCompareVariableBlocks(VariableAction operation, float operand, float expected)
		{
			ModifyVariableAction modify = variable.gameObject.AddComponent<ModifyVariableAction>();
			modify.Target = variable;
			modify.Action = operation;
			modify.Reference1 = VariableReference.Value;
			modify.Container1 = new VariableContainer(VariableType.Float, operand);
			CompareVariableCondition compare = variable.gameObject.AddComponent<CompareVariableCondition>();
			compare.Variable = variable;
			compare.Condition = VariableCompare.Equal;
			compare.Container = new VariableContainer(VariableType.Float, expected);

			Assert.False(compare.Play());
			Assert.True(modify.Play());

			Assert.Equal(expected, options.MusicVolume);
			Assert.True(compare.Play());
			compare.Condition = VariableCompare.Greater;
			Assert.False(compare.Play());
		}

		/// <summary>Adding to a string variable appends; an integer operand is converted to the target's type.</summary>
		[Fact]
		public void ModifyConvertsTheOperandToTheTargetType()
		{
			VariableContainer text = new VariableContainer(VariableType.String, "lap ");
			VariableContainer number = new VariableContainer(VariableType.Integer, 3);
			VariableContainer single = new VariableContainer(VariableType.Float, 1.5f);

			Assert.Equal("lap 3", VariableContainer.Modify(text, number, VariableAction.AdditionTo).Value);
			Assert.Equal(4.5f, VariableContainer.Modify(single, number, VariableAction.AdditionTo).Value);
			Assert.Equal(4, VariableContainer.Modify(number, single, VariableAction.AdditionTo).Value);
		}

		/// <summary>A Compare Variable block set to compare with a variable it has not been given stays false.</summary>
		[Fact]
		public void CompareWithNoComparisonVariableIsFalse()
		{
			CompareVariableCondition compare = variable.gameObject.AddComponent<CompareVariableCondition>();
			compare.Variable = variable;
			compare.Reference = VariableReference.Variable;

			Assert.False(compare.Play());
		}

		/// <summary>A GUI slider given a variable that is no Float draws disabled and leaves its value alone.</summary>
		[Fact]
		public void GuiSliderLeavesAVariableOfAnotherTypeAlone()
		{
			VariableBehaviour title = new GameObject("Title").AddComponent<VariableBehaviour>();
			title.Container = new VariableContainer(VariableType.String, "loud");
			GUISliderAction slider = title.gameObject.AddComponent<GUISliderAction>();
			slider.variableValue = title;
			slider.maxValue = 1;

			slider.Draw();

			Assert.Equal("loud", title.Value);
		}

		/// <summary>A variable whose bound component is replaced by one without the member stops driving it.</summary>
		[Fact]
		public void VariableRebindsWhenItsComponentIsReplaced()
		{
			variable.componentBinding = variable.transform;
			Frames(1);

			variable.Value = 0.25f;

			Assert.Equal(2f, options.MusicVolume);
		}
	}
}
