/*
 * Spawner that runs the base spawn with the spawner kept alive, whatever destroySpawner was
 * passed, then hands action type, title, description and icon to the spawned FtueActionInfo.
 */
using UnityEngine;
using System.Collections;
using GridBasedRunner;
using Framework.Localization;

namespace IXSARIA
{
    public class FtueActionInfoSpawner : Spawner
    {
        public EFtueActionType actionType;
        public TextID title;
        public TextID desc;
        public Texture icon;

        protected override IEnumerator SpawnElement(EVillain type, bool destroySpawner = true)
        {
            yield return base.SpawnElement(type, false);

            instanceTarget.GetComponent<FtueActionInfo>().SetInfo(actionType, title, desc, icon);
        }
    }
}
