/*
 * One actor row in a Sequence. It wraps a LogicActor, passing on Enable and Instance, and keeps a
 * track count that reads as 1 while the row is collapsed. Renaming the actor makes the owning
 * sequence raise Updated.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework.Core;
using Framework.Logic;
using Framework.UI;


namespace Framework.Sequence {
[AdvancedInspector]
public class SequenceActor : ComponentMonoBehaviour {

	public const float HEIGHT = 18f, 
					   LENGTH = 128f; 

	string name = null;

	[Inspect]
	public new string Name {
		get {
			return name;
		}
		set {
			name = value;
			// This needs sequence to be set, which Sequence.CreateActor does.
			sequence.Repaint();
		}
	}

	[SerializeField]
	public Sequence sequence;

	
	[CreateDerived, Inspect]
	public LogicActor actor;
	
	[SerializeField]
	List<SequenceClip> actions = new List<SequenceClip>();

	[SerializeField]
	internal int trackCount = 1;
	
	public int TrackCount {
		get {
			if (!open) {
				return 1;
			}
			return trackCount;
		}
		set {
			trackCount = Mathf.Clamp(value, 1, int.MaxValue);
		}
	}
	
	public bool open = true;

	public void Enable() {
		actor.Enable();
	}

	public GameObject Instance {
		get {
			return actor.Instance;
		}
		set {
			actor.Instance = value;
		}
	}
	
}

}
