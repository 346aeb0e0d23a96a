/*
 * Spawner that waits for the base spawn coroutine to finish, then passes its description and icon
 * to the FtueActionDone component on the spawned instance.
 */
using UnityEngine;
using System.Collections;
using GridBasedRunner;
using Framework.Localization;

namespace IXSARIA
{
    public class FtueActionDoneSpawner : Spawner
    {
        public TextID desc;
        public Texture icon;

        protected override IEnumerator SpawnElement(EVillain type, bool destroySpawner = true)
        {
            yield return base.SpawnElement(type, destroySpawner);

            instanceTarget.GetComponent<FtueActionDone>().SetInfo(desc, icon);
        }
    }
}
