/*
 * Static wrappers over LitJson's JsonMapper. ToObject<T> and ToData accept comments and
 * single-quoted strings, and ToObject<T> also skips JSON members the target lacks. ToObject(Type)
 * and ToJSon use LitJson's defaults.
 */
using System;
using LitJson;


namespace Framework.Serialization.JSon {
public class JSonManager {

    public static T ToObject<T> (string json) where T: new() {
		return JsonMapper.ToObject<T> (new JsonReader(json){ AllowComments = true, AllowSingleQuotedStrings = true, SkipNonMembers = true });
    }

    public static object ToObject (Type type, string json) {
		return JsonMapper.ToObject(json, type);
    }

	public static JsonData ToData(string json) {
		return JsonMapper.ToObject (new JsonReader(json){ AllowComments = true, AllowSingleQuotedStrings = true});
	}

    public static string ToJSon (object obj) {
		return JsonMapper.ToJson(obj);
    }

}

}
