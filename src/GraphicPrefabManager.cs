/*
 * A singleton holding an inspector-serialized list of records, each pairing a placed prefab
 * instance with its source prefab, parent and position, plus an Edit flag. There is no logic here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GraphicPrefabManager : Singleton<GraphicPrefabManager>
{
    [Serializable]
    public class GraphicPrefabsHolder
    {
        public GameObject PrefabInstance;
        /// <summary>
        /// The fields below are marked InspectorReadOnly; only PrefabInstance is left without it.
        /// </summary>
        [InspectorReadOnly]
        public Transform Parent;
        [InspectorReadOnly]
        public GameObject Prefab;
        [InspectorReadOnly]
        public Vector3 Position;
    }

    public List<GraphicPrefabsHolder> GraphicPrefabInstances = new List<GraphicPrefabsHolder>();
    public bool Edit { get; set; }
}
