/*
 * Asset describing a level environment: building skins with their offset and spacing, sky box and
 * sideway references, and a boss icon that BossIcon reads from its reference on each access.
 */
using UnityEngine;
using System;
using Framework;
using Framework.Core;

namespace GridBasedRunner
{
    [CreateAssetMenu()]
    public class Environement : ScriptableObject
    {
        public Vector3 BuildingOffset;
        public SkinnedGameObject Buildings;
        public float BuildingSpacing;
        public GameObjectRef SkyBoxRef;
        public GameObjectRef SidewayRef;
        public TextureReference BossIconRef = new TextureReference();
        public Texture2D BossIcon
        {
            get { return BossIconRef.Object; }
        }
    }
}
