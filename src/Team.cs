/*
 * Asset holding a fixed array of three heroes, with an indexer, a length, a membership test and an
 * explicit conversion from a Hero array.
 */
using GridBasedRunner;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class Team : ScriptableObject {

    [SerializeField] Hero[] team = new Hero[3];

    public Team() { }
    /// <summary>
    /// Copies only the first three elements; an array shorter than three throws
    /// IndexOutOfRangeException.
    /// </summary>
    public Team(Hero[] t)
    {
        team[0] = t[0];
        team[1] = t[1];
        team[2] = t[2];
    }

    /// <summary>
    /// Returns the internal array itself, so changes through it change the team.
    /// </summary>
    public Hero[] Heros { get { return team; } }

    public Hero this[int key]
    {
        get { return team[key]; }
        set { team[key] = value; }
    }

    public int Length { get { return team.Length; } }

    public bool Contains(Hero h) 
    {
        // Uses LINQ Contains with default equality, which for heroes compares references.
        return team.Contains(h);
    }

    public static explicit operator Team(Hero[] t)
    {
        return new Team(t);
    }
}
