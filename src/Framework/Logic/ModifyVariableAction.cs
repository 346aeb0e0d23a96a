/*
 * Applies an assignment or arithmetic operation to a target variable when Play runs. Operands come
 * either from other variables or from values stored on the component. The inspector callbacks
 * limit the offered operations by the target's type and show a second operand only for the
 * two-operand actions. Play picks the first operand, then either combines the target with it (Set
 * and the ...To actions) or combines two operands. In both cases the container returned by
 * VariableContainer.Modify becomes the target's container.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Framework.Variable;

namespace Framework.Logic
{
    [AdvancedInspector]
    [Descriptor(Name = "Modify Variable")]
    [AddComponentMenu("")]
    public class ModifyVariableAction : LogicAction
    {
        [SerializeField]
        private VariableBehaviour target;

        /// <summary>
        /// Chosen from the list that RestrictAction builds, which depends on the target's type.
        /// </summary>
        [SerializeField]
        private VariableAction action;

        [SerializeField]
        private VariableReference reference1;
        [SerializeField]
        private VariableBehaviour source1;
        [SerializeField]
        private VariableContainer container1;

        [SerializeField]
        private VariableReference reference2;
        [SerializeField]
        private VariableBehaviour source2;
        [SerializeField]
        private VariableContainer container2 = new VariableContainer();

        [Inspect]
        public VariableBehaviour Target
        {
            get { return this.target; }
            set { this.target = value; }
        }

        [Inspect("IsTarget")]
        [Restrict("RestrictAction")]
        public VariableAction Action
        {
            get { return this.action; }
            set { this.action = value; }
        }

        public bool IsTarget() { return (this.target != null); }
        /// <summary>
        /// Lists the actions valid for the target's type. With no target the list is empty. Set is
        /// always added. Addition and AdditionTo are added for every type except Bool, Bounds and
        /// Rect. The other arithmetic forms are added only when the type is also not String. For
        /// example, a String target gets Set, Addition and AdditionTo, while a Bool target gets
        /// only Set.
        /// </summary>
        public IList RestrictAction()
        {
            List<object> list = new List<object>();
            if (this.target == null)
                return list;

            list.Add(VariableAction.Set);

            if (this.target.Type != VariableType.Bool &&
                this.target.Type != VariableType.Bounds &&
                this.target.Type != VariableType.Rect)
            {
                list.Add(VariableAction.Addition);
                list.Add(VariableAction.AdditionTo);

                if (this.target.Type != VariableType.String)
                {
                    list.Add(VariableAction.Division);
                    list.Add(VariableAction.DivisionTo);
                    list.Add(VariableAction.Multiplication);
                    list.Add(VariableAction.MultiplicationTo);
                    list.Add(VariableAction.Substraction);
                    list.Add(VariableAction.SubstractionTo);
                }
            }
            return list;
        }


        [Inspect]
        public VariableReference Reference1
        {
            get { return this.reference1; }
            set { this.reference1 = value; }
        }

        [Inspect("IsRefVariable")]
        public VariableBehaviour Source1
        {
            get { return this.source1; }
            set { this.source1 = value; }
        }
        /// <summary>
        /// True when the first operand comes from a variable. Otherwise the inspector shows
        /// Container1 inline as a value.
        /// </summary>
        public bool IsRefVariable() { return (this.reference1 == VariableReference.Variable); }


        [Inspect("IsRefVariable", false)]
        [DisplayAsParent]
        public VariableContainer Container1
        {
            get { return this.container1; }
            set { this.container1 = value; }
        }

        [Inspect("ShowSecondReference")]
        public VariableReference Reference2
        {
            get { return this.reference2; }
            set { this.reference2 = value; }
        }
        /// <summary>
        /// Only Addition, Division, Multiplication and Substraction combine two operands without
        /// the target. Set and the ...To forms pass the target's own container as the first
        /// operand, so they need no second one.
        /// </summary>
        public bool ShowSecondReference()
        {
            if (this.action == VariableAction.Addition ||
                this.action == VariableAction.Division ||
                this.action == VariableAction.Multiplication ||
                this.action == VariableAction.Substraction)
                return true;
            return false;
        }

        [Inspect("ShowSecondVariable")]
        public VariableBehaviour Source2
        {
            get { return this.source2; }
            set { this.source2 = value; }
        }
        /// <summary>
        /// Shows Source2 only when a second operand is needed and it comes from a variable.
        /// </summary>
        public bool ShowSecondVariable()
        {
            if (!this.ShowSecondReference())
                return false;

            return (this.reference2 == VariableReference.Variable);
        }

        [Inspect("ShowSecondContainer")]
        [DisplayAsParent]
        public VariableContainer Container2
        {
            get { return this.container2; }
            set { this.container2 = value; }
        }
        /// <summary>
        /// Shows Container2 only when a second operand is needed and it is a stored value.
        /// </summary>
        public bool ShowSecondContainer()
        {
            if (!this.ShowSecondReference())
                return false;

            return (this.reference2 == VariableReference.Value);
        }

        #region Logic Action

        /// <summary>
        /// Gives a warning only when both the target and the first source variable are set and
        /// their types differ. It returns a warning, not an error.
        /// </summary>
        public HelpAttribute Help()
        {
            if (this.source1 == null || this.target == null)
                return null;

            if (this.source1.Type != this.target.Type)
            {
                return new HelpAttribute(HelpType.Warning, "The target variable and the source variable are not from the same type. Be sure their type can be implicitly cast from one to another.");
            }
            return null;
        }

        public override bool Play()
        {
            // Play returns false and changes nothing when there is no target, or when a variable
            // operand is chosen but not set.
            if (this.target == null)
                return false;

            VariableContainer container = null;
            if (this.reference1 == VariableReference.Variable)
            {
                if (this.source1 == null)
                    return false;

                container = source1.Container;
            }
            else
            {
                container = this.container1; 
            }

            // AdditionTo calls Modify with (target, operand1), while Addition calls it with
            // (operand1, operand2). In both cases the result replaces the target's container.
            if (this.action == VariableAction.AdditionTo ||
                this.action == VariableAction.DivisionTo ||
                this.action == VariableAction.MultiplicationTo ||
                this.action == VariableAction.SubstractionTo ||
                this.action == VariableAction.Set)
            {
                target.Container = VariableContainer.Modify(target.Container, container, action);
            }
            else
            {

                // This local hides the container2 field. It holds the second operand, taken from
                // source2 or from that field.
                VariableContainer container2 = null;
                if (this.reference2 == VariableReference.Variable)
                {
                    if (this.source2 == null)
                        return false;

                    container2 = source2.Container;
                }
                else
                {
                    container2 = this.container2;
                }

                target.Container = VariableContainer.Modify(container, container2, action);
            }


            // Play reaches true only after the target has been given a result. Every early exit
            // returns false.
            return true;
        }

        #endregion
    }
}
