/*
 * Turns an object graph into line-based text and rebuilds it. The object constructors walk the
 * graph from the root values, record each plain object once and cache each type's fields. ToString
 * writes the type names, a blank line, and then one block per object: an R or C line with the
 * type's index, one name:value line per field, and a closing blank line. An object that is
 * referenced is written as O plus its block position. Decode creates every object first and sets
 * fields only afterwards, so a reference may point forward or backward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;

namespace Framework.Serialization.CTOF {

/// <summary>
/// Cheap Text Object Format.
/// </summary>
public class CTOF {

	/// <summary>
	/// A field assignment held back until every object in the stream exists.
	/// </summary>
	private struct Binding {

		public string value;
		public FieldInfo field;

		public Binding(string value, FieldInfo field) {
			this.value = value;
			this.field = field;
		}

	}

	/// <summary>
	/// Fields count as equal when they have the same name and the same declaring type name. This
	/// lets GetFields keep only one copy of a field that it finds on a type and again on its base
	/// type.
	/// </summary>
	private class FieldComparer : IEqualityComparer<FieldInfo> {
		public bool Equals(FieldInfo x, FieldInfo y) {
			if (object.ReferenceEquals(x, y)) {
				return true;
			}
			if (this.GetHashCode(x) != this.GetHashCode(y)) {
				return false;
			}
			if (x.Name != y.Name) {
				return false;
			}
			return true;
		}
		public int GetHashCode(FieldInfo obj) {
			return obj.Name.GetHashCode() ^ obj.DeclaringType.Name.GetHashCode();
		}
	}

	/// <summary>
	/// Markers of the format: O comes before an object index and N means null. R and C start a root
	/// or child block. ':' splits a field name from its value and '.' joins namespace and type
	/// name. Brackets, ';' and ',' frame arrays, dictionaries and their items.
	/// </summary>
	private const char Object      = 'O',
	                   Null        = 'N',
	                   RootObject  = 'R',
					   ChildObject = 'C',
	                   Property    = ':',
	                   LineBreak   = '\n',
	                   NameBreak   = '.',
	                   String      = '"',
	                   ArrayOpen   = '[',
	                   ArrayClose  = ']',
	                   ArrayDimension = ';',
	                   DictionaryOpen = '{',
	                   DictionaryClose = '}',
	                   ItemEnumeration = ',';

	private Stream stream = null;

	private Dictionary<Type, FieldInfo[]> types = new Dictionary<Type, FieldInfo[]>();
	/// <summary>
	/// Objects found by Unwrap; the order they have when ToString runs becomes the object indices.
	/// </summary>
	private HashSet<object> unwrapped = new HashSet<object>();

	/// <summary>
	/// The index-to-object table used in both directions. ToString fills it from unwrapped before
	/// writing. Decode fills it in read order before resolving O references.
	/// </summary>
	private object[] sortedValues = null;
	private IList<object> root = null;
	public IList<object> Root {
		get {
			return root;
		}
	}


	public CTOF(object value) {
		
		root = new List<object> {value};
		Unwrap(root);
	}

	public CTOF(IList<object> values) {
		
		root = values;
		Unwrap(root);
	}

	public CTOF(string data) {
		stream = new MemoryStream(Encoding.UTF8.GetBytes(data));
		Decode();
	}

	public CTOF(Stream stream) {
		this.stream = stream;
		Decode();
	}


	/// <summary>
	/// Walks values depth-first. Collections are walked but not recorded, so only plain objects get
	/// an index. A string is walked as its chars, which are primitive, so a string is never
	/// recorded. An object is recorded before its fields are visited, so a cycle that leads back to
	/// it stops at the Contains check.
	/// </summary>
	private void Unwrap(IEnumerable wrapped) {

		foreach(object obj in wrapped){

			object value = obj;

			// Ignore objects already processed.
			if (value == null || unwrapped.Contains(value)) {
				continue;
			}

			Type type = value.GetType();

			// Primitives are never serialized by reference
			if (type.IsPrimitive) {
				continue;
			}

			// We are about to process a dictionary, take care of key/values
			if (typeof(IDictionary).IsAssignableFrom(type)) {
				
				var dictionary = value as IDictionary;
				Unwrap(dictionary.Keys);
				Unwrap(dictionary.Values);
			} 
			// We are about to process an array/collection, no references to itself.
			else if (typeof(IEnumerable).IsAssignableFrom(type)) {
				Unwrap(value as IEnumerable);
			}
			// This object might contain serializable fields, process it if not already possessed.
			else {
				unwrapped.Add(value);
				FieldInfo[] fields;
				if (!types.TryGetValue(type, out fields)) {
					fields = GetFields(type);
					types.Add(type, fields);
				}
				Unwrap(fields.Select(x => x.GetValue(value)).ToArray());
			}
		}
	}




	
	/// <summary>
	/// Reads type names up to the first empty line, then object blocks. An object's bindings are
	/// stored only when its closing empty line is read, and ToString always writes that line.
	/// </summary>
	private void Decode() {

		if (stream == null) {
			return;
		}

		List<Type> typeList = new List<Type>();
		List<Binding> bindings = new List<Binding>();
		Dictionary<object, List<Binding>> childBindings = new Dictionary<object, List<Binding>>();

		// Current type read.
		Type currentType = null;
		// Current type's fields.
		FieldInfo[] currentTypeFields = null;

		// List of every non-unique objects.
		List<object> valueList = new List<object>();
		root = new List<object>();
		// Current value
		object currentValue = null;




		bool loadTypes = true;
		using (StreamReader reader = new StreamReader(stream)) {
			while (!reader.EndOfStream) {
				string line = reader.ReadLine();
				// Load a list of namespaced types
				if (loadTypes) {
					if (line.Length == 0) {
						loadTypes = false;
					}
					// Find the type itself.
					else {
						Type type = GetType (line);
						// An unknown type keeps its place, so the indices after it still match.
						typeList.Add(type);
						if (type == null) {
							continue;
						}
						types.Add(type, GetFields(type));
					}
				} else {
					if (line.Length == 0) {
						if (currentValue != null) {
							childBindings.Add(currentValue, bindings);
						}
						// End of object's data, switch and get ready for a new one.
						currentType = null;
						continue;
					}
					// Current type is missing, we're waiting for a new one.
					if (currentType == null) {

						// an object should start with index of the type
						if (line[0] != ChildObject && line[0] != RootObject ) {
							throw new SerializationException("Object is not root or child.");
						}

						int idx = -1;
						bool child = line[0] == ChildObject;
						try {
							// For example, C3 gives index 3 into the type list from the header.
							idx = Convert.ToInt32(line.Substring(1));
						}
						catch (Exception e){
							throw new SerializationException("Fail to convert a type index. First line of an object should be its type.", e);
						}

						// Resolve type.
						if (idx == -1 || idx >= typeList.Count) {
							continue;
						}
						currentType = typeList[idx];
						if (currentType == null) {
							continue;
						}
						currentTypeFields = types[currentType];

						try {
							bindings = new List<Binding>();
							// The type needs a public parameterless constructor. Objects join
							// valueList in read order, so the n-th block is what O followed by n
							// refers to.
							currentValue = Activator.CreateInstance (currentType);
							valueList.Add(currentValue);
							if (!child) {
								root.Add(currentValue);
							}
						} catch (Exception e) {
							throw new SerializationException("Fail to create a serialized type.", e);
						}
						
					}
					else if (currentValue != null) {
						// Properties (like variables)
						string[] sub = line.Split(new char[]{Property}, 2);
						if (sub.Length != 2) {
							continue;
						}
						// Fields are matched by name only; if several fields share a name, the
						// first one wins.
						FieldInfo field = currentTypeFields.FirstOrDefault(x => x.Name == sub[0]);

						if (field == null) {
							continue;
						}
						bindings.Add(new Binding(sub[1], field));
					}
				}
			}
		}
		
		sortedValues = valueList.ToArray();
		
		// This runs after the whole stream has been read, so an O index may name a block that
		// appears later in the text.
		foreach (KeyValuePair<object, List<Binding>> childBinding in childBindings) {
			for (int i = 0; i < childBinding.Value.Count; i++) {
				Binding binding = childBinding.Value[i];
				binding.field.SetValue(childBinding.Key, StringToValue(binding.value, binding.field.FieldType));
			}
		}
	}

	public override string ToString() {

		StringBuilder builder = new StringBuilder();

		// A type's position in this array is both its place in the header and the index written
		// after R or C.
		Type[] typeEnumeration = types.Keys.ToArray();
		for (int i = 0; i < typeEnumeration.Length; i++) {
			// Get type's namespaced name
			Type type = typeEnumeration[i];
			builder.Append(type.Namespace);
			builder.Append(NameBreak);
			builder.Append(type.Name);
			builder.Append(LineBreak);
		}
		// Skip a line to indicate types are all declared here.
		builder.Append(LineBreak);

		// Convert an HashSet to an array for more cheap enumeration
		// and access.
		sortedValues = unwrapped.ToArray();

		for (int i = 0; i < sortedValues.Length; i++) {
			object current = sortedValues[i];
			Type type = current.GetType();
			int typeIdx = Array.IndexOf(typeEnumeration, type);
			if (typeIdx == -1) {
				continue;
			}

			FieldInfo[] fields = types[type];
			
			// If the value is contained in the root group, it's considered a
			// root object, otherwise, it's a child.
			builder.Append(root.Contains(current) ? RootObject : ChildObject);
			builder.Append(typeIdx);
			builder.Append(LineBreak);

			// ISerializable types are written from their GetObjectData entries instead of their
			// fields.
			if (typeof(ISerializable).IsAssignableFrom(type)) {
				var serializable = current as ISerializable;
				SerializationInfo info = new SerializationInfo(type, new FormatterConverter());
				serializable.GetObjectData(info, new StreamingContext());
				SerializationInfoEnumerator enumerator = info.GetEnumerator();
				while(enumerator.MoveNext()) {
					SerializationEntry entry = enumerator.Current;
					builder.Append(entry.Name);
					builder.Append(Property);
					builder.Append(ValueToString(entry.Value));
					builder.Append(LineBreak);
				}
			}
			else {
				for (int a = 0; a < fields.Length; a++) {
					// Get field name.
					FieldInfo field = fields[a];
					builder.Append(field.Name);
					builder.Append(Property);
					// Get field value.
					builder.Append(ValueToString(field.GetValue(current)));
					builder.Append(LineBreak);
				}
			}
			// Skip line.
			builder.Append(LineBreak);
		}

		return builder.ToString();

	}

	
	private string ValueToString(object value) {

		if (value == null) {
			return new string(Null, 1);
		}

		if (value is string) {
			// Line breaks and backslashes are escaped, so the value stays on its line.
			return String + ((string)value).Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n") + String;
		}

		Type type = value.GetType();
		if (type.IsPrimitive) {
			// For example, 42 becomes 42, and Convert.ChangeType reads it back into the field's
			// type.
			return value.ToString();
		}

		StringBuilder builder = new StringBuilder();

		if (type.IsArray) {
			builder.Append(ArrayOpen);
			Array array = value as Array;
			int dimension = array.Rank;
			int[] indices = new int[dimension];
			bool[] end = new bool[dimension];
			
			StringBuilder valueBuilder = new StringBuilder();
			ArrayIteration(valueBuilder, array, 0, dimension, indices, end);
			builder.Append(valueBuilder.ToString());
			builder.Append(ArrayClose);
		}
		else if (typeof(IDictionary).IsAssignableFrom(type)) {
			// Written as key:value pairs separated by ',', with keys and values encoded
			// recursively.
			builder.Append(DictionaryOpen);
			IDictionary src = value as IDictionary;
			IDictionaryEnumerator enumerator = src.GetEnumerator();
			bool moved = enumerator.MoveNext();
			while (moved) {
				DictionaryEntry entry = enumerator.Entry;
				builder.Append(ValueToString(entry.Key));
				builder.Append(Property);
				builder.Append(ValueToString(entry.Value));
				moved = enumerator.MoveNext();
				if (moved) {
					builder.Append(ItemEnumeration);
				}
			}
			builder.Append(DictionaryClose);
		}
		else if (typeof(IEnumerable).IsAssignableFrom(type)) {
			// Other collections, such as List<T>, are written like one-dimensional arrays.
			builder.Append(ArrayOpen);
			IEnumerator enumerator = (value as IEnumerable).GetEnumerator();
			bool moved = enumerator.MoveNext();
			while (moved) {
				builder.Append(ValueToString(enumerator.Current));
				moved = enumerator.MoveNext();
				if (moved) {
					builder.Append(ItemEnumeration);
				}
			}
			builder.Append(ArrayClose);
		}
		else {
			// Any other object is written as O plus its position in sortedValues. An object
			// missing from that table produces an empty string, which StringToValue reads as null.
			int idx = Array.IndexOf(sortedValues, value);
			if (idx != -1) {
				builder.Append (Object);
				builder.Append (idx);
			}
		}

		return builder.ToString();

	}

	
	private object StringToValue(string data, Type type) {
		
		if (data.Length == 0 || data[0] == Null) {
			return null;
		}
		
		if (data[0] == String) {
			// Drops the surrounding quotes and undoes the escaping from ValueToString: backslash-n
			// becomes a line break again and a doubled backslash becomes one.
			return System.Text.RegularExpressions.Regex.Unescape(data.Substring(1, data.Length - 2));
		}

		
		if (data[0] == ArrayOpen) {
		}
		else if (data[0] == DictionaryOpen){
		}
		else if (data[0] == Object) {
			int idx = -1;
			// Object reference, resolve the object now it's supposed to be deserialized.
			try {
				idx = Convert.ToInt32 (data.Substring(1));
			}
			catch (Exception e) {
				throw new SerializationException(string.Format("Fail to read an object index at \"{0}\".", data), e);
			}
			if (idx == -1 || idx >= sortedValues.Length) {
				throw new SerializationException("Object index is out of range.");
			}
			return sortedValues[idx];
		}
		else {
			// Bare text is accepted only for primitive field types.
			if (!type.IsPrimitive) {
				throw new SerializationException("A primitive property is assigned to non-primitive type.");
			}
			try {
				return Convert.ChangeType (data, type);
			}
			catch (Exception e) {
				throw new SerializationException(string.Format("Failed to convert data \"{0}\" to type {1}.", data, type.Name), e);
			}
		}
		

		return null;
	}

	
	/// <summary>
	/// Recurses one dimension per call, with indices holding the current position. Items in the
	/// innermost dimension are separated by ','. When a row ends, ';' is added unless every
	/// dimension is at its upper bound. For {{1,2},{3,4}} this writes 1 , 2, then ';' because
	/// end[0] is still false, then 3 , 4 with nothing after, which gives [1,2;3,4].
	/// </summary>
	private void ArrayIteration(StringBuilder builder, Array array, int current, int dimension, int[] indices, bool[] end) {

		int lower = array.GetLowerBound(current);
		int upper = array.GetUpperBound(current);
		for (int i = lower; i <= upper; i++) {
			indices[current] = i;
			end[current] = i == upper;

			if (current == dimension - 1) {
				builder.Append(ValueToString(array.GetValue(indices.ToArray())));
				// Not end of dimension, add separator.
				if (i < upper) {
					builder.Append (ItemEnumeration);
				}
				// End of current dimension.
				else {
					bool dimensionEnd = true;
					for (int a = 0; a < end.Length; a++) {
						if (!end [a]) {
							dimensionEnd = false;
						}
					}
					if (!dimensionEnd) {
						builder.Append (ArrayDimension);
					}
				}
			}
			else {
				ArrayIteration(builder, array, current +1, dimension, indices, end);
			}

		}
	}

	
	
	/// <summary>
	/// Returns the type's own public and non-public instance fields, plus the non-public instance
	/// fields of each base type up to object, merged through FieldComparer. A primitive has no
	/// fields.
	/// </summary>
	private static FieldInfo[] GetFields(Type type, bool recursive = false) {

		if (type.IsPrimitive) {
			return new FieldInfo[0];
		}
		
		List<FieldInfo> fields;
		if (recursive) {
			// Using Private won't recieve inherited fields.
			// Using FlattenHierarchy won't receive serializable inherited fields.
			fields = type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic).ToList();
		}
		else {
			// Using Private won't recieve inherited fields.
			// Using FlattenHierarchy won't receive serializable inherited fields.
			fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy).ToList();
		}

		if(type.BaseType != null && type.BaseType != typeof(object)) {
			fields = fields.Union(GetFields(type.BaseType, true), new FieldComparer()).ToList();
		}
		return fields.ToArray();
	}

	/// <summary>
	/// Scans every loaded assembly and returns the first type whose Namespace, '.' and Name match,
	/// or null if none does. A type with no namespace is written by ToString as .Name and matches
	/// here in the same way.
	/// </summary>
	private static Type GetType(string namespaced) {
		foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
			foreach (Type type in assembly.GetTypes()) {
				if (type.Namespace + NameBreak + type.Name == namespaced) {
					return type;
				}
			}
		}
		return null;
	}

	
}

}
