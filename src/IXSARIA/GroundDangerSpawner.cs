/*
 * Spawner subtype that adds nothing and keeps the base spawning.
 */
using UnityEngine;

namespace IXSARIA
{
    public class GroundDangerSpawner : Spawner
    {

    }
}
