/*
 * List subclass whose + operator returns a new list with a's items followed by b's, leaving both
 * operands unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class XList<T> : List<T>
{
	public XList() { }
	
	public static XList<T> operator + (XList<T> a, XList<T> b)
	{
		XList<T> c = new XList<T>();
		c.AddRange(a);
		c.AddRange(b);
		return c;
	}
}

public class anObject
{
	void test()
	{
		XList<int> a = new XList<int>();
		XList<int> b = new XList<int>();
		
		XList<int> c = a + b;
	}
}
