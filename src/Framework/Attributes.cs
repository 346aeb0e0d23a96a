/*
 * Declares attributes that mark classes, fields, properties and methods with display settings for
 * a custom inspector: grouping, background colours, angle snapping, prefab defaults and editors
 * chosen by name. The attributes mostly store values. ConstructorAttribute and
 * CreateDerivedAttribute also hold delegates, which they call through Invoke, and they turn any
 * exception into a null result. Several are empty markers whose presence alone carries the
 * meaning.
 */
#pragma warning disable 0618
#pragma warning disable 0067
#pragma warning disable 0169

using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Framework
{
    #region Classes
    /// <summary>
    /// Inherited is true, so a class marked with it passes the setting on to its subclasses.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, Inherited = true)]
    public class AdvancedInspectorAttribute : Attribute
    {
        bool inspectDefaultItems;
        bool showScript = true;
        /// <summary>
        /// No constructor sets this, so it changes only through the property, for example as a
        /// named argument, and otherwise stays true.
        /// </summary>
        bool expandable = true;

        public AdvancedInspectorAttribute() { }
        public AdvancedInspectorAttribute(bool inspectDefaultItems)
        {
            this.inspectDefaultItems = inspectDefaultItems;
        }

        /// <summary>
        /// Unlike the one-argument form, this also sets showScript, which otherwise defaults to
        /// true.
        /// </summary>
        public AdvancedInspectorAttribute(bool inspectDefaultItems, bool showScript)
        {
            this.showScript = showScript;
            this.inspectDefaultItems = inspectDefaultItems;
        }

        public bool InspectDefaultItems
        {
            get { return inspectDefaultItems; }
            set { inspectDefaultItems = value; }
        }

        public bool ShowScript
        {
            get { return showScript; }
            set { showScript = value; }
        }

        public bool Expandable
        {
            get { return expandable; }
            set { expandable = value; }
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class AllowSceneObjectAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class AngleAttribute : Attribute, IListAttribute
    {
        /// <summary>
        /// Stays -1 when the parameterless constructor is used.
        /// </summary>
        float snap = -1.0f;

        public AngleAttribute() { }
        public AngleAttribute(float snap)
        {
            this.snap = snap;
        }

        public float Snap
        {
            get { return snap; }
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Struct)]
    public class BackgroundAttribute : Attribute
    {
        /// <summary>
        /// Fixes alpha at 1, so Background(1, 0, 0) gives opaque red.
        /// </summary>
        public BackgroundAttribute(float r, float g, float b)
            : this(r, g, b, 1f)
        {
        }

        Color color = Color.clear;

        public BackgroundAttribute(float r, float g, float b, float a)
        {
            color = new Color(r, g, b, a);
        }

        public Color Color
        {
            get { return color; }
            set { color = value; }
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class BypassAttribute : Attribute, IListAttribute { }

    /// <summary>
    /// Holds either a method name or a delegate; only delegates are called by Invoke, so an
    /// attribute built from a name returns null until Delegates is filled.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ConstructorAttribute : Attribute, IRuntimeAttribute<object>
    {
        string methodName = string.Empty;
        List<Delegate> delegates = new List<Delegate>();

        public ConstructorAttribute(string methodName)
        {
            this.methodName = methodName;
        }

        /// <summary>
        /// A delegate is not a valid attribute argument, so this form can only be reached by
        /// constructing the attribute in code.
        /// </summary>
        public ConstructorAttribute(Delegate method)
        {
            delegates.Add(method);
        }

        public string MethodName
        {
            get { return methodName; }
        }

        /// <summary>
        /// The signature expected of the delegates placed in Delegates: no parameters, returning an
        /// object.
        /// </summary>
        public Type Template
        {
            get { return typeof(ConstructorDelegate); }
        }

        public List<Delegate> Delegates
        {
            get { return delegates; }
            set { delegates = value; }
        }

        /// <summary>
        /// Returns null for an empty list or an index past the end. A negative index makes the
        /// lookup throw, and the catch turns that into a logged error and null. DynamicInvoke wraps
        /// what the target throws in a TargetInvocationException, so the inner exception's message
        /// is logged instead.
        /// </summary>
        public object Invoke(int index)
        {
            if (delegates.Count == 0 || index >= delegates.Count)
                return null;
            try
            {
                return delegates[index].DynamicInvoke();
            }
            catch (Exception ex)
            {
                if (ex is TargetInvocationException)
                    ex = ((TargetInvocationException)ex).InnerException;
                Debug.LogError(string.Format("Invoking a method from a constructor failed. The exception was \"{0}\".", ex.Message));
                return null;
            }
        }

        public delegate object ConstructorDelegate();
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CreateDerivedAttribute : Attribute, IRuntimeAttribute<string[]>, IListAttribute
    {
        string[] filter = new string[0];
        string methodName = string.Empty;
        List<Delegate> delegates = new List<Delegate>();

        public CreateDerivedAttribute() { }

        public string[] Filter
        {
            get { return filter; }
            set { filter = value; }
        }

        public string MethodName
        {
            get { return methodName; }
            set { methodName = value; }
        }

        public Type Template
        {
            get { return typeof(InspectDelegate); }
        }

        public List<Delegate> Delegates
        {
            get { return delegates; }
            set { delegates = value; }
        }

        /// <summary>
        /// Explicit filters win; with none, the first delegate supplies them, and with no delegates
        /// the result is null.
        /// </summary>
        public string[] GetFilters()
        {
            if (filter != null && filter.Length > 0)
                return filter;
            else
                return Invoke(0);
        }


        /// <summary>
        /// Follows the same rules as ConstructorAttribute.Invoke, except that a failure, including
        /// a result that is not a string array, returns null without logging.
        /// </summary>
        public string[] Invoke(int index)
        {
            if (delegates.Count == 0 || index >= delegates.Count)
                return null;
            try
            {
                return (string[])delegates[index].DynamicInvoke();
            }
            catch (Exception ex)
            {
                if (ex is TargetInvocationException)
                    ex = ((TargetInvocationException)ex).InnerException;
                return null;
            }
        }

        public delegate string[] InspectDelegate();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateDerivedFilter : Attribute
    {
        string filterName;

        public CreateDerivedFilter() { }

        public string FilterName
        {
            get { return filterName; }
            set { filterName = value; }
        }
    }

    /// <summary>
    /// AllowMultiple is false, so a field takes at most one default prefab path.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class DefaultPrefabAttribute : Attribute
    {
        string prefabPath;

        public DefaultPrefabAttribute(string prefabPath)
        {
            this.prefabPath = prefabPath;
        }

        public string PrefabPath
        {
            get { return prefabPath; }
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DisplayAsParentAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DontAllowSceneObjectAttribute : Attribute, IListAttribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class FieldEditorAttribute : Attribute, IListAttribute
    {
        string type = string.Empty;

        /// <summary>
        /// The editor is named by a string, which is stored without any check.
        /// </summary>
        public FieldEditorAttribute(string type)
        {
            this.type = type;
        }

        public string Type
        {
            get { return type; }
        }
    }

    /// <summary>
    /// Every constructor ends in the seven-argument one. Forms without colour arguments pass all
    /// zeros, giving a fully transparent colour. Forms with r, g and b fix alpha at 1:
    /// Group("Stats", 0.5f, 0.5f, 1f), for example, gives an empty style, priority 0 and colour
    /// (0.5, 0.5, 1, 1).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class GroupAttribute : Attribute
    {
        int priority;

        public GroupAttribute(string name) : this(name, string.Empty, 0) { }
        public GroupAttribute(string name, int priority) : this(name, string.Empty, priority) { }

        public GroupAttribute(string name, string style)
            : this(name, style, 0)
        {
        }
        public GroupAttribute(string name, float r, float g, float b)
            : this(name, string.Empty, 0, r, g, b, 1f)
        {
        }
        public GroupAttribute(string name, string style, int priority)
            : this(name, style, priority, 0f, 0f, 0f, 0f)
        {
        }


        public GroupAttribute(string name, string style, float r, float g, float b)
            : this(name, style, 0, r, g, b, 1f)
        {
        }
        public GroupAttribute(string name, string style, int priority, float r, float g, float b)
            : this(name, style, priority, r, g, b, 1f)
        {
        }

        string name = string.Empty;
        string style = string.Empty;
        /// <summary>
        /// Not set by any constructor, so it stays true unless assigned through the property.
        /// </summary>
        bool expandable = true;
        Color color = Color.clear;

        public GroupAttribute(string name, string style, int priority, float r, float g, float b, float a)
        {
            this.name = name;
            this.style = style;
            this.priority = priority;
            color = new Color(r, g, b, a);
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
            }
        }

        public string Style
        {
            get { return style; }
            set { style = value; }
        }
        public int Priority
        {
            get { return priority; }
            set { priority = value; }
        }
        public bool Expandable
        {
            get { return expandable; }
            set { expandable = value; }
        }

        public Color Color
        {
            get { return color; }
            set { color = value; }
        }
    }
    #endregion Classes


    /// <summary>
    /// A marker with no members that can be applied to classes only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class IgnoreBase : Attribute { }
}
