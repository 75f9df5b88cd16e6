/*
 * Inspector-serialized data for scene layers with a parallax factor and for collision object
 * groups.
 */
using UnityEngine;
using System;

[Serializable]
public class SceneLayerDefinition
{
    public GameObject LayerObject;
    public float ParallaxRelation;
}

[Serializable]
public class SceneCollisionDefinition
{
    public GameObject GeneralObjects;
    public GameObject DestructibleObjects;
}
