/*
 * Instantiates Target at this object's position and rotation in Start when SpawnOnStart is set. If
 * Parent is set, the copy goes under this object's parent instead of the scene root. The spawner
 * itself stays in place.
 */
using UnityEngine;

namespace Framework
{
    public class GameObjectSpawner : MonoBehaviour
    {
        public bool SpawnOnStart;
        public GameObject Target;
        public bool Parent;
        public Mesh ObjectDisplayMesh;
        public Color DisplayMeshColor;

        // Use this for initialization
        void Start()
        {
            if (SpawnOnStart) Spawn();
        }

        private void Spawn()
        {
            GameObject instance = Instantiate(Target, transform.position, transform.rotation) as GameObject;

            if (!Parent)
                return;
            
            instance.transform.parent = transform.parent;
        }
    }
}
