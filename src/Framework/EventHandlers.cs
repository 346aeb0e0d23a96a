/*
 * Delegate shapes for the program's events: one without arguments, one carrying only the sender,
 * and sender-plus-value forms for object, float, int, bool and string.
 */
namespace Framework
{
	public delegate void GenericEventHandler();
	public delegate void SenderEventHandler(object sender);
	public delegate void ObjectEventHandler(object sender, object value);
	public delegate void FloatEventHandler(object sender, float value);
	public delegate void IntEventHandler(object sender, int value);
	public delegate void BoolEventHandler(object sender, bool value);
	public delegate void StringEventHandler(object sender, string value);
}
