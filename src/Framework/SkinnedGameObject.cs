/*
 * Asset holding a list of object references used as alternative skins.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework.Core;

namespace Framework
{
    [CreateAssetMenu]
    public class SkinnedGameObject : ScriptableObject
    {
        public List<GameObjectRef> SkinsRef;
    }
}
