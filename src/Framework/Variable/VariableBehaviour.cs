/*
 * Keeps a VariableContainer's value in step with one public property or field of a component,
 * chosen by name in the inspector. The inspector restriction methods offer the bound GameObject's
 * components, then only the writable, non-obsolete members whose type matches the container's
 * VariableType. Bind turns the chosen name into cached reflection info. Update copies the member's
 * value into the container each frame, and UpdateBinding, hooked to the container's
 * OnValueChanged, writes the container's value back into the member. The component also runs in
 * edit mode, so the binding works outside play mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Framework.Variable
{
	[ExecuteInEditMode]
	[AdvancedInspector]
	public class VariableBehaviour : MonoBehaviour
	{
		[SerializeField]
		private VariableContainer container;

		[Inspect]
		public GameObject gameObjectBinding;

		[Inspect]
		[Restrict("RestrictComponent")]
		[ReadOnly("IsComponentReadOnly")]
		public Component componentBinding;

		[SerializeField]
		private string propertyBinding = " ";

		public VariableContainer Container
		{
			get
			{
				return container;
			}
			set
			{
				// Hooks the new container so later changes reach the bound member, then pushes its
				// current value at once.
				container = value;
				container.OnValueChanged += UpdateBinding;

				UpdateBinding();
			}
		}

		[Inspect]
		public VariableType Type
		{
			get
			{
				// Type and Value forward to the container, so they need it to be non-null.
				return container.type;
			}
			set
			{
				container.type = value;
			}
		}

		[RuntimeResolve]
		[Inspect]
		public object Value
		{
			get
			{
				return container.Value;
			}
			set
			{
				container.Value = value;
			}
		}

		public bool IsComponentReadOnly()
		{
			// A component can be picked only after a GameObject is set, because its choices come
			// from that GameObject.
			return gameObjectBinding == null;
		}

		public IList RestrictComponent()
		{
			List<object> components = new List<object>();
			if (gameObjectBinding == null)
			{
				return components;
			}

			// The leading null entry lets the inspector clear the component choice.
			components.Add(null);
			components.AddRange(gameObjectBinding.GetComponents<Component>());

			return components;
		}

		[Restrict("RestrictProperty")]
		[Inspect]
		[ReadOnly("IsPropertyReadOnly")]
		public string PropertyBinding
		{
			get
			{
				return this.propertyBinding;
			}
			set
			{
				// Bind runs only when the name really changes, so assigning the same name does not
				// repeat the lookup.
				if (this.propertyBinding != value)
				{
					this.propertyBinding = value;
					Bind();
				}
			}
		}

		public bool IsPropertyReadOnly()
		{
			return gameObjectBinding == null;
		}

		public IList RestrictProperty()
		{
			List<object> properties = new List<object>();
			if (gameObjectBinding == null || componentBinding == null)
			{
				return properties;
			}

			// The space sentinel comes first so "no member" is always a choice.
			properties.Add(" ");
			foreach (PropertyInfo propertyInfo in componentBinding.GetType().GetProperties(BindingFlags.Instance |
			                                                                               BindingFlags.Public | BindingFlags.FlattenHierarchy))
			{
				// Read-only properties are skipped because UpdateBinding writes the container's
				// value into the member.
				if (!propertyInfo.CanWrite)
				{
					continue;
				}
					
				if (propertyInfo.GetCustomAttributes(typeof(ObsoleteAttribute), true).Length > 0)
				{
					continue;
				}

				// Only exact type matches are listed. For example, with type Vector3 on a
				// Transform, position is offered but a float property is not.
				switch (container.type)
				{
					case VariableType.Bool:
						if (propertyInfo.PropertyType == typeof(bool))
							properties.Add(propertyInfo.Name);
						break;

					case VariableType.Integer:
						if (propertyInfo.PropertyType == typeof(int))
							properties.Add(propertyInfo.Name);
						break;

					case VariableType.Float:
						if (propertyInfo.PropertyType == typeof(float))
							properties.Add(propertyInfo.Name);
						break;

					case VariableType.String:
						if (propertyInfo.PropertyType == typeof(string))
							properties.Add(propertyInfo.Name);
						break;

					case VariableType.Vector2:
						if (propertyInfo.PropertyType == typeof(Vector2))
							properties.Add(propertyInfo.Name);
						break;

					case VariableType.Vector3:
						if (propertyInfo.PropertyType == typeof(Vector3))
							properties.Add(propertyInfo.Name);
						break;

					case VariableType.Vector4:
						if (propertyInfo.PropertyType == typeof(Vector4))
							properties.Add(propertyInfo.Name);
						break;

					case VariableType.Color:
						if (propertyInfo.PropertyType == typeof(Color))
							properties.Add(propertyInfo.Name);
						break;

					case VariableType.Rect:
						if (propertyInfo.PropertyType == typeof(Rect))
							properties.Add(propertyInfo.Name);
						break;

					case VariableType.Bounds:
						if (propertyInfo.PropertyType == typeof(Bounds))
							properties.Add(propertyInfo.Name);
						break;
				}
			}

			// Fields go through the same type filter as properties, but without the CanWrite
			// check.
			foreach (FieldInfo fieldInfo in componentBinding.GetType().GetFields(BindingFlags.Instance |
			                                                                     BindingFlags.Public | BindingFlags.FlattenHierarchy))
			{
				if (fieldInfo.GetCustomAttributes(typeof(ObsoleteAttribute), true).Length > 0)
				{
					continue;
				}

				switch (container.type)
				{
					case VariableType.Bool:
						if (fieldInfo.FieldType == typeof(bool))
							properties.Add(fieldInfo.Name);
						break;

					case VariableType.Integer:
						if (fieldInfo.FieldType == typeof(int))
							properties.Add(fieldInfo.Name);
						break;

					case VariableType.Float:
						if (fieldInfo.FieldType == typeof(float))
							properties.Add(fieldInfo.Name);
						break;

					case VariableType.String:
						if (fieldInfo.FieldType == typeof(string))
							properties.Add(fieldInfo.Name);
						break;

					case VariableType.Vector2:
						if (fieldInfo.FieldType == typeof(Vector2))
							properties.Add(fieldInfo.Name);
						break;

					case VariableType.Vector3:
						if (fieldInfo.FieldType == typeof(Vector3))
							properties.Add(fieldInfo.Name);
						break;

					case VariableType.Vector4:
						if (fieldInfo.FieldType == typeof(Vector4))
							properties.Add(fieldInfo.Name);
						break;

					case VariableType.Color:
						if (fieldInfo.FieldType == typeof(Color))
							properties.Add(fieldInfo.Name);
						break;

					case VariableType.Rect:
						if (fieldInfo.FieldType == typeof(Rect))
							properties.Add(fieldInfo.Name);
						break;

					case VariableType.Bounds:
						if (fieldInfo.FieldType == typeof(Bounds))
							properties.Add(fieldInfo.Name);
						break;
				}
			}

			return properties;
		}

		/// <summary>
		/// After Bind, at most one of these is set, because the field is looked up only when no
		/// property has the name.
		/// </summary>
		private PropertyInfo propertyInfo;
		private FieldInfo fieldInfo;

		private void Awake()
		{
			Bind();
		}

		private void Bind()
		{
			// The container is hooked before the early returns. When nothing is bound,
			// UpdateBinding simply returns.
			container.OnValueChanged += UpdateBinding;
			propertyInfo = null;
			fieldInfo = null;

			if (gameObjectBinding == null)
			{
				return;
			}

			if (componentBinding == null)
			{
				return;
			}

			// The sentinel name leaves both caches null, which turns off both copy directions.
			if (propertyBinding == " ")
			{
				return;
			}

			propertyInfo =
				componentBinding.GetType().GetProperty(propertyBinding,
                                                  BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy);

			// A property takes precedence over a public field with the same name.
			if (propertyInfo == null)
			{
				fieldInfo =
					componentBinding.GetType().GetField(propertyBinding,
				                                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy);
			}
		}

		private void Update()
		{
			// A component picked after the member was bound is bound anew.
			if ((propertyInfo != null && !propertyInfo.DeclaringType.IsInstanceOfType(componentBinding)) ||
				(fieldInfo != null && !fieldInfo.DeclaringType.IsInstanceOfType(componentBinding)))
			{
				// IsInstanceOfType is false for a null component too, so clearing the component
				// also empties the cache here.
				Bind();
			}

			if (propertyInfo == null && fieldInfo == null)
			{
				return;
			}

			if (propertyInfo != null)
			{
				// The empty index array reads the property as a non-indexed property.
				container.Value = propertyInfo.GetValue(componentBinding, new object[] {});
			}
			else if (fieldInfo != null)
			{
				container.Value = fieldInfo.GetValue(componentBinding);
			}
		}

		private void UpdateBinding()
		{
			// No member resolved, so there is nothing to write the container's value into.
			if (propertyInfo == null && fieldInfo == null)
			{
				return;
			}

			if (propertyInfo != null)
			{
				propertyInfo.SetValue(componentBinding, container.Value, new object[] {});
			}
			else if (fieldInfo != null)
			{
				fieldInfo.SetValue(componentBinding, container.Value);
			}
		}
	}
}
