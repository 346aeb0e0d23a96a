/*
 * Holds effect definitions for player events and GPI destruction as assignable fields on a manager
 * derived from the generic Manager base, with no logic of its own.
 */
using Framework.FX;
using UnityEngine;

namespace Framework.Core
{
    public class FXManager : Manager<FXManager>
    {
        public FXDefinition playerPowerCellCollectFX;
        public FXDefinition playerTokenCollectFX;
        public FXDefinition playerBigTokenCollectFX;
        public FXDefinition playerHitFX;
        public FXDefinition playerHitElectricFX;
        public FXDefinition playerJumpFx;
        public FXDefinition playerEndRun;
        public FXDefinition DestroyGPI;
    }
}
