/*
 * Declares serializable data holders and two MonoBehaviour components that expose lists, none with
 * behavior of their own, so Unity can show and save their public fields.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DestroyItReady
{
    [System.Serializable]
    public class DamageEffect
    {
        public int TriggeredAt;
        public Vector3 Offset;
        public Vector3 Rotation;
        public GameObject Effect;

        public bool HasStarted;
        public bool UseDependency;
        public Tag TagDependency;
    }

    [System.Serializable]
    public class DamageLevel
    {
        public int maxHitPoints;
        public int minHitPoints;
        public int healthPercent;
        public bool hasError;
        public int visibleDamageLevel;
    }

    /// <summary>
    /// Pairs a source material with a replacement material.
    /// </summary>
    [System.Serializable]
    public class MaterialMapping
    {
        public Material SourceMaterial;
        public Material ReplacementMaterial;
    }

    /// <summary>
    /// Lets a GameObject carry a list of HitEffect entries as a component.
    /// </summary>
    public class HitEffects : MonoBehaviour
    {
        public List<HitEffect> effects;
    }

    [System.Serializable]
    public class HitEffect
    {
        public HitBy hitBy;
        public GameObject effect;
    }

    /// <summary>
    /// Lets a GameObject carry a list of Tag values as a component.
    /// </summary>
    public class TagIt : MonoBehaviour
    {
        public List<Tag> tags;
    }
}
