/*
 * Defines a challenge asset whose concrete subclasses supply the progress, objective and
 * description text. Start raises OnStart, subscribes StartGame to the game manager's OnStartGame
 * event and marks the challenge active. Complete clears the active flag, sets the complete flag,
 * tells the in-game HUD, raises OnComplete and then calls End. End removes the StartGame
 * subscription and raises OnEnd. Each event passes the challenge itself as both arguments.
 */
using Framework;
using Framework.Localization;
using IXSARIA;
using UnityEngine;

public abstract class Chalenge : ScriptableObject
{
    public TextID Name;

    public Reward Reward;

    public TextID Description;

    public SerializableGuid guid;
    
    public Texture Icon;

    /// <summary>
    /// The events and runtime flags are not serialized, so Unity does not save their values into
    /// the asset and they begin unset on load.
    /// </summary>
    [System.NonSerialized] 
    public ObjectEventHandler OnStart;
    
    [System.NonSerialized] 
    public ObjectEventHandler OnComplete;
    
    [System.NonSerialized] 
    public ObjectEventHandler OnEnd;

    [System.NonSerialized]
    public bool IsComplete = false;

    [System.NonSerialized]
    public bool IsActive = false;
    
    public abstract int Progress { get; }
    
    public abstract int Objective { get; }
    
    public abstract string ReplacedDescription { get; }
    
    public bool SkipChallenge = false;
    
    [Inspect]
    public virtual void Start()
    {
        if (OnStart != null)
        {
            OnStart(this, this);
        }

        GameManager.Instance.OnStartGame += StartGame;

        IsActive = true;
    }

    protected virtual void StartGame()
    {
    }

    public virtual void Complete()
    {
        // Challenge ended succesfully
        IsActive = false;
        IsComplete = true;

        IngameHudScreen.Instance.ChallengeComplete(this);

        if (OnComplete != null)
        {
            OnComplete(this, this);
        }
        
        End();
    }

    public virtual void End()
    {       
        GameManager.Instance.OnStartGame -= StartGame;
        
        if (OnEnd != null)
        {
            OnEnd(this, this);
        }
    }
}
