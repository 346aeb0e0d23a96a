/*
 * An abstract RunnerGPI subclass that adds no members of its own.
 */
using UnityEngine;
using Framework.Core;

namespace IXSARIA
{
    using GridBasedRunner;

    public abstract class SkinnedGPI : RunnerGPI
    {
    }
}
