/*
 * A Missile with no members of its own. Collectable triggers treat its hits as missile hits.
 */
using UnityEngine;

namespace IXSARIA
{
    using GridBasedRunner;

    public class BatarangLevel1 : Missile {
    } 
}
