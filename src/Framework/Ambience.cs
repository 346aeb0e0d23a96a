/*
 * Asset holding a lighting preset: ambient colour and level, sun colour, intensity and shadow
 * settings, an optional fog setup, and references to a boss environment and a boss actor prefab.
 * The two boss properties read Object from their reference on each access.
 */
using System;
using UnityEngine;
using Framework.Core;

namespace Framework
{
    [CreateAssetMenu]
    public class Ambience : ScriptableObject
    {
        public Color AmbientColor;
        public float AmbientLevel;

        public Color SunColor;
        public float SunIntensity;
        public float SunShadowIntensity;
        public LightShadows LightShadows;
        public bool UseFog;

        public Color FogColor;
        public float FogDensity;
        public float fogStartDistance;
        public float fogEndDistance;
        public FogMode FogMode;

        public GameObjectRef BossEnvironementRef = new GameObjectRef();
        public GameObject BossEnvironement { get { return BossEnvironementRef.Object; } }

        public GameObjectRef BossActorPrefabRef = new GameObjectRef();
        public GameObject BossActorPrefab { get { return BossActorPrefabRef.Object; } }
    }
}
