/*
 * Logic condition that compares one variable's container against a right-hand value, using the
 * chosen comparison operator. Reference picks where that value comes from: in Variable mode it is
 * another variable's container, otherwise it is the inline Container. IsVariable and IsRefVariable
 * decide which inspector fields are shown, and Play runs the comparison each time it is called.
 */
using UnityEngine;

using DebugView;

using Framework.Variable;

namespace Framework.Logic
{
	/// <summary>
	/// Compare variable condition.
	/// </summary>
	[AdvancedInspector, AddComponentMenu(""), Descriptor(Name = "Compare Variable")]
	public class CompareVariableCondition : LogicCondition
	{
		[SerializeField]	private Framework.Variable.VariableBehaviour variable;
		[SerializeField]	private VariableCompare condition;

		[SerializeField]	private VariableReference reference;
		[SerializeField]	private Framework.Variable.VariableBehaviour comparaison;
		/// <summary>
		/// Created up front so literal mode has a value to compare against even before anything is
		/// assigned in the inspector.
		/// </summary>
		[SerializeField]	private VariableContainer container = new Framework.Variable.VariableContainer();

		[Inspect]
		public Framework.Variable.VariableBehaviour Variable 
		{ 
			get
			{
				return variable;
			}
			set
			{
				variable = value;
			}
		}

		[Restrict("RestrictCondition")]
		[Inspect("IsVariable")]
		public VariableCompare Condition 
		{ 
			get
			{
				return condition;
			}
			set
			{
				condition = value;
			}
		}

		public bool IsVariable() { return this.variable != null; }

		[Inspect]
		public VariableReference Reference 
		{ 
			get
			{
				return reference;
			}
			set
			{
				reference = value;
			}
		}

		[Inspect("IsRefVariable")]
		public VariableBehaviour Comparaison 
		{ 
			get
			{
				return comparaison;
			}
			set
			{
				comparaison = value;
			}
		}

		public bool IsRefVariable() { return reference == VariableReference.Variable; }

		[Inspect("IsRefVariable", false), DisplayAsParent]
		public VariableContainer Container 
		{ 
			get
			{
				return container;
			}
			set
			{
				container = value;
			}
		}

		/// <summary>
		/// Play this instance.
		/// </summary>
		public override bool Play()
		{
			// False with no variable, or in variable mode with no comparison variable, so an unset
			// condition never passes.
			if (this.variable == null || (reference == VariableReference.Variable && comparaison == null)) return false;

			// The left operand is the subject variable's container in both branches; only the
			// right operand changes with the reference mode.
			if (reference == VariableReference.Variable)
				return VariableContainer.Compare(variable.Container, comparaison.Container, condition);
			else
				return VariableContainer.Compare(variable.Container, container, condition);
		}
	}
}
