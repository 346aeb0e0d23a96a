/*
 * Serializable data for one LogicAction placed on an actor, with an index, a start and a length.
 */
using System;
using UnityEngine;


namespace Framework.Sequence {
[Serializable]
[AdvancedInspector]
public abstract class SequenceClip {

	[Inspect, DisplayAsParent]
	public Logic.LogicAction action;

	public SequenceActor actor;

	public int index;

	public float start;
	public float length;

}

}
