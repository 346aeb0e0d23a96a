/*
 * Keeps a timeline of SequenceActor components that live on the same GameObject. The playhead Time
 * is clamped to a Length of at least 0.5. Activating the sequence enables each actor's logic.
 * Adding an actor, changing activation or renaming an actor goes through Repaint, which raises
 * Updated so listeners can redraw. CheckIntegrity gives an empty sequence a default name and one
 * actor.
 */
using UnityEngine;
using Framework.Core;
using Framework.Logic;
using System.Collections.Generic;
using System;


namespace Framework.Sequence {
/// <summary>
/// Sequence object containing Actors who can interact with each others on a timeline.
/// </summary>
[Descriptor (Name = "Sequence")]
[AdvancedInspector]
public class Sequence : MonoBehaviour {

	public event EventHandler Updated;
	
	/// <summary>
	/// It has no SerializeField, so Unity does not save it and the playhead starts at 0 each time
	/// the component loads.
	/// </summary>
	float time = 0;
	[SerializeField]
	bool activated = false;
	[SerializeField]
	List<SequenceActor> actors = new List<SequenceActor>();

	[SerializeField]
	string name = string.Empty;
	[Inspect]
	public new string Name {
		get {
			return name;
		}
		set {
			name = value;
		}
	}

	[SerializeField]
	float length = 10;
	
	public float Length {
		get {
			return length;
		}
		set {
			length = Mathf.Clamp(value, 0.5f, float.MaxValue);
		}
	}

	/// <summary>
	/// Gets or sets the current sequence time.
	/// </summary>
	/// <value>The current time in seconde. Cannot be negative or greater than the length of the sequence, will be clamped if it's the case.</value>
	public float Time {
		get {
			return time;
		}
		set {
			// With Length 10, setting 12 stores 10 and setting -1 stores 0.
			time = Mathf.Clamp(value, 0, length);
		}
	}

	public List<SequenceActor> Actors {
		get {
			return actors;
		}
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="Sequence"/> is enabled.
	/// </summary>
	/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
	[Inspect]
	public bool Activated {
		get {
			return activated;
		}
		set {
			// Only a real change calls Enable or Disable, so setting the current value again
			// raises no Updated.
			if (activated != value) {
				activated = value;
				if(activated) {
					Enable();
				}
				else {
					Disable();
				}
			}
		}
	}

	public int TrackCount {
		get {
			int trackCount = 0;
			for (int i = 0; i < actors.Count; i++) {
				// A collapsed actor adds 1, so this counts the rows that are visible.
				trackCount += actors[i].TrackCount;
			}
			return trackCount;
		}
	}

	public void Repaint() {
		if (Updated != null) {
			Updated(this, null);
		}
	}
	
	private void Enable() {
		activated = true;
		foreach(SequenceActor actor in Actors) {
			actor.Enable();
		}
		Repaint();
	}

	private void Disable() {
		activated = false;
		Repaint();
	}
	
	public void CheckIntegrity() {
		if (name == string.Empty) {
			name = "Unnamed Sequence";
		}
		if(actors.Count == 0) {
			CreateActor();
		}
	}

	/// <summary>
	/// Creates a new actor.
	/// </summary>
	/// <returns>The actor.</returns>
	public SequenceActor CreateActor() {
		// The actor is a component on this same GameObject; it is linked back here through both
		// sequence and Owner before it is listed.
		SequenceActor actor = gameObject.AddComponent<SequenceActor>();
		actor.sequence = this;
		actor.Owner = this;
		actors.Add(actor);
		Repaint();
		return actor;
	}

	public void CreateTrack(SequenceActor actor) {
		// This reads the raw field rather than TrackCount, so a collapsed actor grows from its
		// stored count instead of from 1.
		actor.TrackCount = actor.trackCount + 1;
	}

}

}
